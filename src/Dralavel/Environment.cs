/*
 * Asset that gathers a game's look in one place. It holds fonts chosen by system language, the
 * colour schema, and prefabs for the player and stage objects. It also holds obstacle light
 * colours, gauge colours, and the materials for roads, ground, trees and grass. Apart from GetFont
 * and the counts, its members are read-write properties over the serialized fields.
 */
using UnityEngine;
using Dralavel;

namespace Dralavel
{
	[CreateAssetMenu(menuName = "traffic-run/Create Environment", fileName = "Environment")]
	public class Environment : ScriptableObject
	{
		[SerializeField] private Font baseFont;
		[SerializeField] private Font chinaFont;
		[SerializeField] public ColorSchema colorSchema;

		[SerializeField] private GameObject playerModel;

		[SerializeField, Header("---ステージ上のオブジェクト---")]
		private GameObject treeModel;
		[SerializeField] private GameObject trafficSignalModel;
		[SerializeField] private GameObject carModel;
		[SerializeField] private GameObject busModel;
		[SerializeField] private GameObject truckModel;

		[SerializeField, Header("---小道具---")]
		private Color obstacleHeadLightColor;
		[SerializeField] private Color obstacleBackLightColor;

		[SerializeField] private Material playerRoadMat;
		[SerializeField] private Material sideRoadMat;
		[SerializeField] private Material groundColorMat;
		[SerializeField] private Material groundColorMat2;
		[SerializeField] private Material deepGroundMat;
		[SerializeField] private Material additionalLineMat;
		[SerializeField] private Material treeMat;
		[SerializeField] private Material grassMat;

		[SerializeField, Header("---UI---")]
		private Color levelGaugeColor;
		[SerializeField] private Color levelGaugeTextColor;
		
		public Font BaseFont { get { return baseFont; } }

		/// <summary>
		/// True only when a base font is assigned; ChinaFont is not checked here.
		/// </summary>
		public bool HasFont { get { return baseFont != null; } }

		public Font ChinaFont { get { return chinaFont; } }

		public Font GetFont(SystemLanguage lang)
		{
			// Only Simplified Chinese gets chinaFont; every other language, Traditional Chinese
			// included, gets baseFont. The result is null if the chosen field is unassigned.
			if (lang == SystemLanguage.ChineseSimplified)
			{
				return ChinaFont;
			}
			return BaseFont;
		}

		/// <summary>
		/// Gives the same number as ColorSchema.MaxSchemaCount for the assigned schema, which
		/// ColorManager uses to wrap its index.
		/// </summary>
		public int ColorCount { get { return colorSchema.colorList.Count; } }

		/// <summary>
		/// Each property reads and writes its serialized field directly, so a change made through a
		/// setter is seen by every user of this asset instance.
		/// </summary>
		public GameObject PlayerModel { get{ return playerModel; } set{ playerModel = value; } }

		public GameObject TreeModel { get{ return treeModel; } set{ treeModel = value; } }

		public GameObject TrafficSignalModel { get{ return trafficSignalModel; } set{ trafficSignalModel = value; } }

		public GameObject CarModel { get{ return carModel; } set{ carModel = value; } }

		public GameObject BusModel { get{ return busModel; } set{ busModel = value; } }

		public GameObject TruckModel { get{ return truckModel; } set{ truckModel = value; } }


		public Color ObstacleHeadLightColor { get{ return obstacleHeadLightColor; } set{ obstacleHeadLightColor = value; } }

		public Color ObstacleBackLightColor { get{ return obstacleBackLightColor; } set{ obstacleBackLightColor = value; } }

		public Material PlayerRoadMat { get{ return playerRoadMat; } set{ playerRoadMat = value; } }

		public Material SideRoadMat { get{ return sideRoadMat; } set{ sideRoadMat = value; } }

		public Material GroundColorMat { get{ return groundColorMat; } set{ groundColorMat = value; } }

		public Material GroundColorMat2 { get{ return groundColorMat2; } set{ groundColorMat2 = value; } }

		public Material DeepGroundMat { get{ return deepGroundMat; } set{ deepGroundMat = value; } }

		public Material AdditionalLineMat { get{ return additionalLineMat; } set{ additionalLineMat = value; } }

		public Material TreeMat { get{ return treeMat; } set{ treeMat = value; } }

		public Material GrassMat { get{ return grassMat; } set{ grassMat = value; } }

		public Color LevelGaugeColor { get{ return levelGaugeColor; } set{ levelGaugeColor = value; } }

		public Color LevelGaugeTextColor { get{ return levelGaugeTextColor; } set{ levelGaugeTextColor = value; } }
	}
}
