using System.Collections.Generic;
using UnityEngine;
using HyperCasual;

namespace Dralavel.Skin
{
	/// <summary>
	/// Skin shop DB.
	/// </summary>
	[CreateAssetMenu(menuName = "Dralavel/Create ShopTable", fileName = "ShopTable")]
	public class ShopTable : ScriptableObject
	{
		/// <summary>
		/// Item type
		/// </summary>
		[SerializeField]
		public ShopType shopType;

		/// <summary>
		/// OneLine draws each SkinInfo as a single row in the inspector.
		/// </summary>
		[SerializeField]
		[OneLine.OneLine]
		public List<SkinInfo> skinList;

	}
}
