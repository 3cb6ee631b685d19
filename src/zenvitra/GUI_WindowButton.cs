/*
 * Tapping this button toggles its own popup window. Awake instantiates the window prefab, finds
 * its GUI_Window and initialises it hidden. For a pause button, opening pauses the game, stops
 * effects and pauses the main BGM in the game scene. Closing, by a second tap or by the window
 * reporting isClose, resumes play. When the application is backgrounded during play, the pause
 * window is forced open without animation and the BGM sample position is saved for the resume.
 */
using UnityEngine;

namespace zenvitra
{
	public class GUI_WindowButton : MonoBehaviour
	{
		public GameObject windowObj;
		public GameObject windowItemObj;

		public bool isPauseButton=false;

		GUI_Window window;
		/// <summary>
		/// This button's record of whether its window is open; cleared either by a tap-close or
		/// when the window reports isClose.
		/// </summary>
		bool isOpen;

		public Vector3 startPos;
		public Vector3 offsetPos;

		/// <summary>
		/// BGM sample position saved in OnApplicationPause, replayed once through PlayWithSamples
		/// and then zeroed.
		/// </summary>
		private int timeSample;

		public GUI_Window GetWindow()
		{
			return window;
		}

		void Awake()
		{
			window = (Instantiate(windowObj) as GameObject).GetComponentInChildren<GUI_Window>();
			window.gameObject.SetActive(false);
			window.init(windowItemObj,startPos,offsetPos);
		}

		void Update()
		{
			// Catches closes started elsewhere, such as the close button. A tap-close has already
			// cleared isOpen, so resume is not run twice.
			if(window.isClose && isOpen)
			{
				isOpen = false;
				
				if(isPauseButton)
				{
					Pauser.Resume();
					Screen.sleepTimeout = SleepTimeout.NeverSleep;
					if(Application.loadedLevelName == "zenvitra_game")
					{
						// A BGM still paused by the tap is resumed; otherwise it was stopped in
						// OnApplicationPause and restarts from the saved samples.
						if(Sound.BGM.IsPause(Sound.BGMList.MAIN_BGM))
						{
							Sound.BGM.Play(Sound.BGMList.MAIN_BGM);
						}
						else
						{
							Sound.BGM.PlayWithSamples(Sound.BGMList.MAIN_BGM, timeSample);
							timeSample = 0;
						}
					}
				}
			}
		}
		
		void OnTap()
		{
			if(isOpen)
			{
				window.CloseWindow();
				isOpen = false;

				if(isPauseButton)
				{
					Pauser.Resume();
					Screen.sleepTimeout = SleepTimeout.NeverSleep;
					if(Application.loadedLevelName == "zenvitra_game")
					{
						if(Sound.BGM.IsPause(Sound.BGMList.MAIN_BGM))
						{
							Sound.BGM.Play(Sound.BGMList.MAIN_BGM);
						}
						else
						{
							Sound.BGM.PlayWithSamples(Sound.BGMList.MAIN_BGM, timeSample);
							timeSample = 0;
						}
					}
				}
			}
			else
			{
				// The manager answers false when touch protection lies further along z than this
				// button, meaning another window covers it.
				if(!Singleton<GUI_WindowManager>.I.isOpenWindow(transform.position.z))
					return;

				if(isPauseButton)
				{
					// Pausing is refused outside PLAY, so the window does not open either.
					if(Singleton<StageManager>.I.getNowStageState() != STAGE_STATE.PLAY)
						return;

					Pauser.Pause();
					Sound.SE.AllStop();
					Screen.sleepTimeout = SleepTimeout.SystemSetting;
					if(Application.loadedLevelName == "zenvitra_game")
					{
						Sound.BGM.Pause(Sound.BGMList.MAIN_BGM);
					}
				}

				isOpen = true;
				window.OpenWindow(Sound.SEList.GUI_POPUP);
				
				Sound.SE.PlayByOrder(Sound.SEList.GUI_TOUCH, Vector3.zero, -1);
			}
		}
		/// <summary>
		/// Acts only for a pause button, during PLAY, when the app goes to the background and the
		/// window is not already open.
		/// </summary>
		void OnApplicationPause(bool pause)
		{
			if(!isPauseButton)
				return;

			if(Singleton<StageManager>.I.getNowStageState() != STAGE_STATE.PLAY)
				return;

			if(!pause)
				return;

			if(	!window.isOpen)
			{
				isOpen = true;
				if(isPauseButton)
				{
					Pauser.Pause();
					Sound.SE.AllStop();
				}

				
				// A window that is not open but not yet CLOSE is still scaling down and still in
				// the manager's list, so the variant without NoticeWindowOpen is used.
				if(window.state != GUI_Window.STATE.CLOSE)
				{
					window.NotAnimationOpenWindowInPause();
				}
				else
				{
					window.NotAnimationOpenWindow();
					Sound.SE.PlayByOrder(Sound.SEList.GUI_TOUCH, Vector3.zero, -1);
					if(Application.loadedLevelName == "zenvitra_game")
					{
						// The resume path replays from this position with PlayWithSamples when the
						// BGM is not reported as paused.
						timeSample = Sound.BGM.getSamples(Sound.BGMList.MAIN_BGM);
						Sound.BGM.Stop(Sound.BGMList.MAIN_BGM, 0);
					}
				}
			}
		}

		void OnApplicationFocus()
		{
		}
	}
}
