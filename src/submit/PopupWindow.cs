/*
 * Decides when to show a review prompt, using two PlayerPrefs values: a launch count raised by
 * AddLaunchCount and a saved STATE. A display call that matches the saved state and sees at least
 * POPUP_COUNT launches starts a wait. After POPUP_WAIT_TIME the native popup opens through
 * PopupUtility and the count resets, unless a Fire1 tap cancels first. While the popup is open,
 * Update polls its result each frame and saves the new state.
 */
using UnityEngine;

namespace submit
{
	public class PopupWindow : MonoBehaviour
	{
		private static float POPUP_WAIT_TIME = 1.0f;
		private static int POPUP_COUNT = 3;

		private static string STATE_KEY = "submit_launch_key_state";
		private static string LAUNCH_COUNT_KEY = "submit_launch_key_count";

		private string url = UrlToReview.url;
		private string title;
		private string mes;
		private string yes_str;

		public int mLaunchCount;

		public enum STATE
		{
			FIRST,
			LATE_POPUP,
			NO_POPUP_FOREVER,
		}
		/// <summary>
		/// Kept as an int because PlayerPrefs stores ints, hence the casts wherever it is compared
		/// or saved.
		/// </summary>
		public int mState;

		private bool mIsPopup;
		private bool mIsPopupWait;
		private bool isPressYes;

		private GameTimer mTimer;

		static PopupWindow mInstance;
		public static PopupWindow Instance
		{
			get
			{
				if (mInstance == null)
				{
					mInstance = FindObjectOfType<PopupWindow>();
				}
				return mInstance;
			}
		}

		// Use this for initialization
		void Start()
		{
			if (UrlToReview.GetiOSVersion() < 7.0f)
			{
				title = "";
				mes = UrlToReview.ios6Mes;
				yes_str = UrlToReview.ios6Yes;
			}
			else
			{
				title = UrlToReview.title;
				mes = UrlToReview.mes;
				yes_str = UrlToReview.yes;
			}
			mTimer = new GameTimer();
			mTimer.limitTime = POPUP_WAIT_TIME;
			mTimer.SetFullTime();
			mState = PlayerPrefs.GetInt(STATE_KEY, 0);
			// AddLaunchCount writes only PlayerPrefs, so this field holds the count as read at
			// Start.
			mLaunchCount = PlayerPrefs.GetInt(LAUNCH_COUNT_KEY, 0);
		}

		/// <summary>
		/// 起動回数を増やす
		/// </summary>
		public static void AddLaunchCount()
		{
			STATE state = (STATE)PlayerPrefs.GetInt(STATE_KEY, 0);
			if (state == STATE.NO_POPUP_FOREVER)
			{
				Debug.Log("PopupWindow : STATE.NO_POPUP_FOREVER");
				return;
			}
			int launchCount = PlayerPrefs.GetInt(LAUNCH_COUNT_KEY, 0);
			launchCount++;
			Debug.Log("PopupWindow : " + launchCount);
			PlayerPrefs.SetInt(LAUNCH_COUNT_KEY, launchCount);
		}

		/// <summary>
		/// ポップアップ呼び出したいときはこれ;
		/// </summary>
		public void DisplayPopupWindow()
		{
			Debug.Log("PopupWIndow : DisplayWindow");
			// This path acts only in LATE_POPUP and the high-score path only in FIRST, so the
			// first prompt comes from a high score and later ones from here after a NO.
			if (mState != (int)STATE.LATE_POPUP)
			{
				return;
			}
			// With POPUP_COUNT 3, a count of 3 starts the wait and a count of 2 does nothing.
			if (mLaunchCount >= POPUP_COUNT)
			{
				mIsPopupWait = true;
				mIsPopup = false;
				mTimer.Reset();
				Debug.Log("PopupWIndow : START POPUP");
			}
		}

		/// <summary>
		/// ポップアップ呼び出したいときはこれ;
		/// </summary>
		public void DisplayPopupWindowHighScore()
		{
			Debug.Log("PopupWIndow : DisplayWindowHighScore");
			if (mState != (int)STATE.FIRST)
			{
				return;
			}
			if (mLaunchCount >= POPUP_COUNT)
			{
				mIsPopupWait = true;
				mIsPopup = false;
				mTimer.Reset();
			}
		}

		/// <summary>
		/// ポップアップの表示持続時間を停止したいときに呼ぶ;
		/// </summary>
		public void StopPopupWindow()
		{
			mIsPopupWait = false;
			mIsPopup = false;
			mTimer.Reset();
		}

		/// <summary>
		/// ポップアップウィンドウの状況
		/// </summary>
		public bool IsPopupWindow()
		{
			return mIsPopup;
		}

		// Update is called once per frame
		void Update()
		{
			if (mIsPopupWait)
			{
				if (mTimer.Update())
				{
					Debug.Log("PopupWIndow : Popup");
					mIsPopup = true;
					mIsPopupWait = false;
					PopupUtility.OpenPopupWindow(title, mes, yes_str);
					mLaunchCount = 0;
					// After a prompt, POPUP_COUNT more launches are needed before the next one.
					PlayerPrefs.SetInt(LAUNCH_COUNT_KEY, 0);
				}
				else if (Input.GetButtonDown("Fire1"))
				{
					Debug.Log("PopupWIndow : Tap");
					mIsPopup = false;
					mIsPopupWait = false;
					mTimer.Reset();
				}
			}
			if (!mIsPopup)
			{
				return;
			}
			PopupUtility.RESULT result = PopupUtility.getResult();
			switch (result)
			{
				// まだOKもボタンも押していない
				case PopupUtility.RESULT.STAY:
					break;
				case PopupUtility.RESULT.YES:
					// Guards against opening the URL twice if the result stays YES across frames.
					if (isPressYes)
					{
						return;
					}
					isPressYes = true;
					Application.OpenURL(url);
					mIsPopup = false;
					// YES and NOT_DISPLAY_NEXT both save NO_POPUP_FOREVER, after which
					// AddLaunchCount stops counting.
					mState = (int)STATE.NO_POPUP_FOREVER;
					PlayerPrefs.SetInt(STATE_KEY, mState);
					break;
				case PopupUtility.RESULT.NO:
					mIsPopup = false;
					// NO saves LATE_POPUP, so later prompts come only through DisplayPopupWindow.
					mState = (int)STATE.LATE_POPUP;
					PlayerPrefs.SetInt(STATE_KEY, mState);
					break;
				case PopupUtility.RESULT.NOT_DISPLAY_NEXT:
					mIsPopup = false;
					mState = (int)STATE.NO_POPUP_FOREVER;
					PlayerPrefs.SetInt(STATE_KEY, mState);
					break;
			}
		}

		public void AddResultCount()
		{
		}
	}
}
