/*
 * Chains volume through a master link: a node reports its master's MasterVolume, or 1 with none,
 * and passes set values up to that master.
 */
using UnityEngine;

namespace ralvato
{
	/// <summary>
	/// サウンドオブジェクト
	/// マスター音量の連動
	/// </summary>
	public class SoundObject : MonoBehaviour
	{
		[HideInInspector]
		public SoundObject master;
		[HideInInspector]
		public int id;

		/// <summary>マスター音量</summary>
		public virtual float MasterVolume
		{
			get { return (master)? master.MasterVolume : 1f; }
			set {

				if (master)
				{
					master.MasterVolume = value;

				};
		   }
		}

		/// <summary>
		/// Links direct children holding a SoundObject, then recurses; other children aren't
		/// walked.
		/// </summary>
		public void Setup()
		{
			foreach (Transform child in transform)
			{
				SoundObject node = child.GetComponent<SoundObject>();
				if (node != null)
				{
					node.master = this;
					node.Setup();
				}
			}
		}
	}
}
