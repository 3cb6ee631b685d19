/*
 * Shows two logos in turn on one SpriteRenderer while the next scene loads with activation held
 * back. Update runs a state machine in which mIsChangeState is true only on a state's first frame,
 * so each state sets its sprite and a new timer once. The first logo shows for dispTime and fades
 * out over fadeoutTime. The second logo then fades in, shows, and the held load is handed to
 * SceneManager. Start also adds to the saved launch count.
 */
using UnityEngine;

namespace submit
{
	public class LogoManager : MonoBehaviour
	{
		private enum STATE
		{
			FENNEFEN_LOGO_WAIT,
			FENNEFEN_FADE_OUT,
			WAIT,
			BRIVEREX_LOGO_WAIT,
			BRIVEREX_FADE_OUT,
		}
		public Sprite fennefenSprite;
		public Sprite briverexSprite;
		public float dispTime = 1.0f;
		public float fadeoutTime = 0.5f;
		public string nextSceneName = "submit_Launchar_tate";
		private STATE mState;
		private STATE mPreState;
		private GameTimer timer;
		private SpriteRenderer mSR;
		private bool mIsChangeScene;
		private AsyncOperation mAsync;
		/// <summary>
		/// Starts true so the first state's setup runs on frame one, when mState and mPreState are
		/// both the default and no change is seen.
		/// </summary>
		private bool mIsChangeState = true;
		//Use this for initialization
		void Start()
		{
			mSR = GetComponent<SpriteRenderer>();
			//非同期読み込み;
			mAsync = Application.LoadLevelAsync(nextSceneName);
			//音声ファイル;をロードしてもisDoneがなんちゃらかんちゃらみたいなので;
			//動作を停止
			mAsync.allowSceneActivation = false;
			PopupWindow.AddLaunchCount();
			Application.targetFrameRate = 60;
		}

		//Update is called once per frame
		void Update()
		{
			if (mState != mPreState)
			{
				mPreState = mState;
				mIsChangeState = true;
			}
			switch (mState)
			{
				case STATE.FENNEFEN_LOGO_WAIT:
					if (mIsChangeState)
					{
						//すぷらいとを書き換える
						mSR.sprite = fennefenSprite;
						mSR.color = AlphaChange(mSR.color, 1.0f);
						timer = new GameTimer(dispTime);
					}
					if (timer.Update())
					{
						mState = STATE.FENNEFEN_FADE_OUT;
					}
					break;
				case STATE.FENNEFEN_FADE_OUT:
					if (mIsChangeState)
					{
						timer = new GameTimer(fadeoutTime);
					}
					timer.Update();
					mSR.color = AlphaChange(mSR.color, timer.timeInverseRate);
					if (timer.IsTimeUp())
					{
						mState = STATE.WAIT;
					}
					break;
				case STATE.WAIT:
					if (mIsChangeState)
					{
						mSR.sprite = briverexSprite;
						// The second logo fades in over fadeoutTime as well.
						timer = new GameTimer(fadeoutTime);
					}
					timer.Update();
					mSR.color = AlphaChange(mSR.color, timer.timeRate);
					if (timer.IsTimeUp())
					{
						mState = STATE.BRIVEREX_LOGO_WAIT;
					}
					break;
				case STATE.BRIVEREX_LOGO_WAIT:
					if (mIsChangeState)
					{
						mSR.color = AlphaChange(mSR.color, 1.0f);
						timer = new GameTimer(dispTime);
					}
					if (timer.Update())
					{
						mState = STATE.BRIVEREX_FADE_OUT;
					}
					break;
				case STATE.BRIVEREX_FADE_OUT:
					if (mIsChangeState)
					{
						if (!mIsChangeScene)
						{
							SceneManager.SceneChange(mAsync);
							mIsChangeScene = true;
						}
					}
					break;
			}
			// A state set inside the switch is seen next frame through the mPreState check, which
			// turns this flag back on.
			mIsChangeState = false;
			if (Input.GetMouseButton(0))
			{
				if (!mIsChangeScene)
				{
					// A click skips ahead at any time; repeat calls while held are ignored by Fade
					// once it has left NONE.
					SceneManager.SceneChange(mAsync);
				}
			}
		}
		/// <summary>
		/// 白→透明に;
		/// </summary>
		/// <param name='color'>
		/// Color.白;
		/// </param>
		/// <param name='alpha'>
		/// Alpha.0~1;
		/// </param>
		/// <param name='maxAlpha'>
		/// Max alpha. 0~1;
		/// </param>
		Color AlphaChange(Color color, float alpha, float maxAlpha = 1.0f)
		{
			Color col = color;
			// alpha 0.5 with maxAlpha 1 gives 0.5; maxAlpha 0.5 would give 0.25.
			col.a = alpha * maxAlpha;
			return col;
		}
	}
}
