/*
 * Serializable settings for one particle burst: when it happens, how many particles it emits, and
 * a flag recording that it already fired, which reset clears.
 */
using UnityEngine;

namespace zenvitra
{
	//--------------------------------------
	// パーティクルの発生参考値
	//--------------------------------------
	[System.Serializable]
	public class ParticleBursts
	{
		public float time = 0;			// パーティクル発生タイム
		public int particles = 0;		// パーティクル発生量
		[HideInInspector]
		public bool isBursted = false;	// すでに発生させたか
	
		// コンストラクタでのリセット処理
		private ParticleBursts()
		{
			time = 0;
			particles = 0;
			reset();
		}
		
		// 発生フラグのリセット
		public void reset()
		{
			isBursted = false;
		}
	}

}
