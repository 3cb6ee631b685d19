/*
 * Runs a scene-change overlay as a state machine driven by Update. ChangeFadeScene, accepted only
 * in NONE, stores a load operation and enters FADE_IN. That state raises an image's alpha over
 * fadeTime and shows the loading object past the halfway point. Once the timer is up and the load
 * reached 0.9, it destroys other objects and lets the scene activate. FADE_OUT waits for isDone,
 * lowers alpha, then returns to NONE, where the next Update destroys the kept parent object.
 * SceneManager finds or creates this object and forwards requests to it.
 */
using UnityEngine;
using System.Collections;

namespace submit
{
	/// <summary>
	/// シーン遷移時の黒色のやつ;
	/// isDonがロードし終わった時に;
	/// trueになるらしいので;
	/// ローダーとして使う;
	/// </summary>
	public class Fade : MonoBehaviour
	{
		//状態遷移;
		public enum STATE
		{
			NONE,			//なし;
			FADE_IN,		//フェードアウト;
			LOAD_WAIT,		//読み込み.;ロードしても移行するまで処理が終わんない.;
			FADE_OUT,		//ロード終了;
		};
		private STATE mState;
		private STATE mPreState;
		public Color fadeColor = Color.black;
		public float fadeTime = 0.5f;
		private Color mColor;
		private GameTimer mFadeTimer;
		private AsyncOperation mAsync;
		private UnityEngine.UI.Image mImage;
		public GameObject loadingObj;

		void Start()
		{
			//消されると再起不能になるのでやめてね;
			DontDestroyOnLoad(gameObject.transform.parent.gameObject);
			// fadeTime is read only here, so later edits to it do not change the timer.
			mFadeTimer = new GameTimer(fadeTime);
			mColor = fadeColor;
			mColor.a = 0.0f;
			//UIImageを入れる;
			mImage = GetComponentInChildren<UnityEngine.UI.Image>();
			loadingObj.SetActive(false);
		}

		void Update()
		{
			//ステート管理;
			if (mState != mPreState)
			{
				mPreState = mState;
			}
			switch (mState)
			{
				//なにも無い;
				case STATE.NONE:
					//消す;
					Destroy(transform.parent.gameObject);
					// mState starts as NONE, so ChangeFadeScene must arrive before the first
					// Update or the overlay deletes itself; SceneManager calls it right after
					// creating the object.
					break;
				//フェードイン;
				case STATE.FADE_IN:
					mFadeTimer.Update();
					mColor.a = Mathf.Lerp(0.0f, 1.0f, mFadeTimer.timeRate);
					mImage.color = mColor;

					if (mFadeTimer.timeRate > 0.5f && !loadingObj.activeSelf)
					{
						loadingObj.SetActive(true);
					}
					
					// While allowSceneActivation is false, Unity holds progress at 0.9, so this is
					// the "loaded but not switched" point.
					if (mFadeTimer.IsTimeUp() && mAsync.progress >= 0.9f)
					{
						//すべてのオブジェを消す;
						DestroyAll();
						System.GC.Collect();
						//ステートを変更;
						mState = STATE.FADE_OUT;
						mFadeTimer.Reset();
						// The new scene activates only after this; FADE_OUT then waits for isDone
						// before fading back.
						mAsync.allowSceneActivation = true;
					}
					break;
				//ロード;
				case STATE.LOAD_WAIT :
					break ;
				//フェードアウト;
				case STATE.FADE_OUT:
					if (!mAsync.isDone) break;
					mFadeTimer.Update();
					loadingObj.SetActive(false);
					mColor.a = Mathf.Lerp(1.0f, 0.0f, mFadeTimer.timeRate);
					mImage.color = mColor;
					if (mFadeTimer.IsTimeUp())
					{
						mState = STATE.NONE;
						mFadeTimer.Reset();
					}
					break;
			}
		}
		/// <summary>;
		/// フェードイン→フェードアウト;
		/// 次の引数のシーンをロードしながら移行してくれます;
		/// </summary>;
		/// <param name="sceneName">Scene name.</param>;
		public void ChangeFadeScene(string sceneName)
		{
			if (mState == STATE.NONE)
			{
				mAsync = Application.LoadLevelAsync(sceneName);
				//音声ファイル;をロードしてもisDoneがなんちゃらかんちゃらみたいなので;
				//動作を停止
				mAsync.allowSceneActivation = false;
				//ステートを変更;
				mState = STATE.FADE_IN;
			}
		}

		/// <summary>
		/// Unlike the string overload, this leaves allowSceneActivation to the caller, and FADE_IN
		/// sets it to true later.
		/// </summary>
		public void ChangeFadeScene(AsyncOperation asyncOperation)
		{
			if (mState == STATE.NONE)
			{
				mAsync = asyncOperation;
				//ステートを変更;
				mState = STATE.FADE_IN;
			}
		}
		//非同期で次のシーンをロードします;
		//これによりカクカクにならなくて済みます;
		//しかし他のスクリプトで書いてるので;
		//もう使わないかも、、、;
		IEnumerator LoadAsync(string nextScene)
		{
			mAsync = Application.LoadLevelAsync(nextScene);
			mAsync.allowSceneActivation = false;

			//ロード完了が90%までかかるので待つ;
			while (mAsync.progress < 0.9f)
			{
				Debug.Log("mAsync.isDone");
				//isDoneを待つワケじゃない;
				yield return new WaitForEndOfFrame();
			}

			//ロード完了を待つ;
			yield return mAsync;
		}
		//すべてのオブジェの破棄;
		//名前で判別して消滅してます;
		private void DestroyAll()
		{
			//ゲーム内のすべてのオブジェを取得;
			GameObject[] obj = FindObjectsOfType<GameObject>();
			for (int i = 0; i < obj.Length; i++)
			{
				//自分自身もすべてのオブジェに含まれているが消されたくないので;
				//名前で判別して消さないようにしています;
				//フェードの親の下にあるもの(ロード表示など)も消しません;
				if (obj[i].name != gameObject.name
					&& obj[i].name != gameObject.transform.parent.name
					&& !obj[i].transform.IsChildOf(gameObject.transform.parent))
				{
					// Objects whose name equals this object's or its parent's name are kept even
					// if they are unrelated.
					Destroy(obj[i]);
				}
			}
		}

		public float getRate()
		{
			if (mFadeTimer == null)
			{
				// Returns 0 before Start has created the timer.
				return 0.0f;
			}
			return mFadeTimer.timeRate;
		}
		/// <summary>
		/// 状態遷移を取得する;
		/// </summary>
		/// <returns>The state.</returns>
		public STATE getState()
		{
			return mState;
		}

		public void playStartSE()
		{
		}
	}
}
