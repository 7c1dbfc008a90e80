using UnityEngine;

namespace Dralavel
{
	/// <summary>
	/// 他のクラスにアクセスするクラスはこれを継承する
	/// </summary>
	public abstract class Observer : MonoBehaviour
	{
		/// <summary>
		/// 引数無し
		/// </summary>
		public virtual void Notify()
		{
		}

		/// <summary>
		/// 引数有り
		/// </summary>
		public virtual void Notify<T>(T param)
		{
		}

		/// <summary>
		/// 引数を2つ持たせたい時はこれを継承
		/// </summary>
		public virtual void Notify<T1, T2>(T1 param1, T2 param2)
		{
		}
	}
}
