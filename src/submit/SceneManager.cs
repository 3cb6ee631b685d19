/*
 * Static entry point for scene changes that forwards each request to one Fade. checkObject caches
 * that Fade, first looking for a "Fade(Clone)" object, else loading and instantiating the prefab
 * from Resources. The Fade is returned so callers can read its state or rate.
 */
using UnityEngine;

//シーンマネージャ;
namespace submit
{
	/// <summary>;
	/// シーン遷移時に必要;
	/// ;
	/// SceneChange(シーン名);
	/// の要領でシーン遷移できます;
	/// </summary>;
	public static class SceneManager
	{
		//シーンをまたがってもデストロイしないオブジェクトを格納するために使う;
		private static Fade mFade = null;

		public static Fade SceneChange(string sceneName)
		{
			checkObject();
			mFade.ChangeFadeScene(sceneName);
			return mFade;
		}

		public static Fade SceneChange(AsyncOperation asyncOperation)
		{
			checkObject();
			mFade.ChangeFadeScene(asyncOperation);
			return mFade;
		}

		private static void checkObject()
		{
			// Unity's == treats a destroyed object as null, so after Fade destroys itself the next
			// call finds or creates a fresh one.
			if (mFade == null)
			{
				//フェードの読み込み;
				GameObject fade = GameObject.Find("Fade(Clone)");
				if (fade == null)
				{
					//フェードを呼び出すプレハブ読み込み;
					//違うプレハブに張り替えるとページ飛ぶの程度が変化します;
					fade = Object.Instantiate(Resources.Load("submit/Prefabs/Fade")) as GameObject;
				}
				mFade = fade.GetComponentInChildren<Fade>();
			}
		}
	}
}
