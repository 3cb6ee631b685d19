/*
 * Animates a popup window opening and closing. Each frame it places four corner frame pieces, a
 * background panel, an optional close button and an instantiated content item from a curve driven
 * by a timer. Callers run init once, then OpenWindow (or a no-animation variant) and later
 * CloseWindow; these set the state and reset the timers, and Update runs the scale step until it
 * reports the timer finished. OpenWindow and the end of a close report to GUI_WindowManager, which
 * stacks windows by depth. The static GUI_Button.isButtonEnable is held false while a transition
 * runs.
 */
using UnityEngine;

namespace zenvitra
{
	public class GUI_Window : MonoBehaviour
	{
		/// <summary>
		/// Update only acts on SCALE_UP, SCALE_DOWN, CLOSE and OPEN; MOVE_START and MOVE_END match
		/// no case and leave the window untouched.
		/// </summary>
		public enum STATE
		{
			MOVE_START,		//移動開始
			MOVE_END,		//移動終了
			SCALE_UP,		//拡縮開始
			SCALE_DOWN,		//拡縮終了
			CLOSE,			//閉じている
			OPEN,			//開いている
		}
	
		/// <summary>
		/// Starting in CLOSE means an enabled window that is never opened deactivates itself once
		/// activeTimer reports done.
		/// </summary>
		public STATE		state = STATE.CLOSE;
		/// <summary>
		/// isClose becomes true only when the scale-down finishes, while isOpen drops to false as
		/// soon as CloseWindow starts; GUI_WindowButton polls isClose to notice closes it did not
		/// start.
		/// </summary>
		public bool         isClose = true;
		[System.NonSerialized]
		public bool			isOpen = false;
		public GameObject windowItemObj;
		private GameObject windowItem;
		private Vector3 windowItemPos;
		private bool isSmallButton;
		private bool isCloseButton;
		/// <summary>
		/// With isSmallButton, corner scale and their outward push both grow from this factor to 1
		/// as the animation runs.
		/// </summary>
		private float smallButtonScale = 0.5f;
		/// <summary>
		/// Extra x/y push of each corner beyond the scaled size, so corners sit outside the content
		/// area.
		/// </summary>
		private Vector2 partsOffsetPos = new Vector2(6.0f,3.25f);
		public Vector3 CloseButtonOffsetPos;
		public GameTimer activeTimer;
		public GameTimer scaleTimer;
		public AnimationCurve scaleCuve;
		public Vector3 windowOffsetScale;
		private Vector3 startOffsetPos;
		private Vector3 startPos = new Vector3(50.0f,50.0f);
		private Vector3 standardPos;
		private Vector3 offsetSize;
		GUIPositioner guiPositioner=null;

		public GUIPositioner [] framePositioner = new GUIPositioner[4];
		public GUIPositioner windowObj;

		public GameObject closeButtonObj;
		/// <summary>
		/// Rotations captured in Awake so scale() can restore them before applying the spin;
		/// otherwise each frame's Rotate would add to the last.
		/// </summary>
		Quaternion[] initFrameRotate = new Quaternion[4];
		SpriteRenderer [] frameSpriteRenderer = new SpriteRenderer[4];

		void Awake()
		{
			//初期で起動しないかもしれない
			closeButtonObj.SetActive(false);

			// framePositioner needs all four entries assigned, each with a SpriteRenderer, because
			// scale() indexes 0 to 3 directly.
			for(int i=0; i<framePositioner.Length; ++i)
			{
				initFrameRotate[i] = framePositioner[i].transform.rotation;
				frameSpriteRenderer[i] = framePositioner[i].GetComponent<SpriteRenderer>();
			}
		}

		/// <summary>
		/// Copies layout values from the item's Window_Setting, so a non-null item must carry that
		/// component. When WindowItem is null, standardPos and offsetSize keep their current values
		/// (zero on a fresh instance), so the frames animate toward the origin with no spread.
		/// </summary>
		public void init(GameObject WindowItem, Vector2 startpos, Vector2 offsetpos)
		{
			startPos = startpos;
			startOffsetPos = offsetpos;

			windowItemObj = WindowItem;
			if(windowItemObj != null)
			{
				windowItem = Instantiate(windowItemObj) as GameObject;
				windowItem.transform.parent = this.transform;
				// Zero scale keeps the item hidden until the first scale step grows it.
				windowItem.transform.localScale = Vector3.zero;

				Window_Setting setting = windowItem.GetComponent<Window_Setting>();
				windowItem.transform.localPosition = setting.windowItemPos - Vector3.forward * 10.0f;
				windowItemPos = setting.windowItemPos;
				standardPos = setting.standardPos;
				offsetSize = setting.offsetSize;
				isCloseButton = setting.isCloseButton;
				isSmallButton = setting.isSmallButton;
			}
		}

		void Update()
		{
			// While the stage is PLAY, the player's rigidbody is awake and this window is OPEN,
			// every frame re-pauses (Resume then Pause), stops all effects and pauses the main BGM
			// in the game scene.
			if(Singleton<StageManager>.I != null)
			{
				if((Singleton<StageManager>.I.getNowStageState()) == STAGE_STATE.PLAY &&
				   (!Singleton<MainCameraManager>.I.PlayerObj.rigidbody.IsSleeping()) &&
				   (state == STATE.OPEN))
				{
					Debug.Log("Error!! Error!!");
					Pauser.Resume();
					Pauser.Pause();
					Sound.SE.AllStop();
					if(Application.loadedLevelName == "zenvitra_game")
					{
						Sound.BGM.Pause(Sound.BGMList.MAIN_BGM);
					}
				}
			}

			switch(state)
			{
			case STATE.SCALE_UP:
				state_scaleUp();
				break;
			
			case STATE.SCALE_DOWN:
				state_scaleDown();
				break;
			
			case STATE.CLOSE:
				state_close();
				break;
			
			case STATE.OPEN:
				state_open();
				break;
			}
		}
		
		/// <summary>
		/// Activates the close button on the first frame it is inactive, then switches to OPEN and
		/// re-enables buttons once the timer ends.
		/// </summary>
		private void state_scaleUp()
		{
			if(isCloseButton)
			{
				if(!closeButtonObj.activeSelf)
					closeButtonObj.SetActive(true);
			}

			if(scale(false))
			{
				state = STATE.OPEN;
				GUI_Button.isButtonEnable = true;
			}
		}

		/// <summary>
		/// On finishing, the manager removes this window from its stack and moves touch protection.
		/// The object stays active until state_close's activeTimer elapses.
		/// </summary>
		private void state_scaleDown()
		{
			if(scale(true))
			{
				state = STATE.CLOSE;
				GUI_Button.isButtonEnable = true;
				Singleton<GUI_WindowManager>.I.NoticeWindowClose(this);
				isClose=true;
			}
		}
		/// <summary>
		/// Returns true on the frame the timer completes. pos is curve progress from 0 to 1, and
		/// isInv flips it so closing runs from 1 to 0; for example, a curve value of 0.25 gives pos
		/// 0.75 when closing.
		/// </summary>
		private bool scale(bool isInv)
		{
			if(guiPositioner==null)
			{
				guiPositioner = this.GetComponent<GUIPositioner>();
			}
			bool end = scaleTimer.update();
			float pos = scaleCuve.Evaluate(scaleTimer.mTimeRate);
			
			if(isInv)
				pos = 1.0f - pos;

			
			// Example without small buttons: offsetSize (4,2), pos 0.5 and posOffset (0,0) give
			// sclOffset (2,1). Frame 1 then sits at (0+2+6, 0+1+3.25) = (8, 4.25).
			Vector3 sclOffset = Vector3.Lerp(Vector3.zero, offsetSize, pos);
			Vector3 posOffset = Vector3.Lerp(startPos, standardPos, pos);

			Vector2 partsPos = partsOffsetPos;
			if(isSmallButton)
				partsPos *= Mathf.Lerp(smallButtonScale, 1.0f, pos);


			// Corner signs: 0 is +x −y, 1 is +x +y, 2 is −x +y, 3 is −x −y around posOffset.
			framePositioner[0].AdjustPosition.Set(posOffset.x +  sclOffset.x + partsPos.x,
			                                      posOffset.y -  sclOffset.y - partsPos.y);
			framePositioner[1].AdjustPosition.Set(posOffset.x +  sclOffset.x + partsPos.x,
			                                      posOffset.y +  sclOffset.y + partsPos.y);
			framePositioner[2].AdjustPosition.Set(posOffset.x -  sclOffset.x - partsPos.x,
			                                      posOffset.y +  sclOffset.y + partsPos.y);
			framePositioner[3].AdjustPosition.Set(posOffset.x -  sclOffset.x - partsPos.x,
			                                      posOffset.y -  sclOffset.y - partsPos.y);

			Color baseColor = Color.white;
			// Frames fade in with progress: alpha equals pos.
			baseColor.a = pos;
			
			for(int i=0; i<framePositioner.Length; ++i)
			{
				// The start offset shrinks to zero as pos reaches 1, sliding parts from
				// startOffsetPos into place.
				framePositioner[i].Offset = startOffsetPos * (1.0f - pos);
				framePositioner[i].Adjust();
				framePositioner[i].transform.rotation = initFrameRotate[i];
				frameSpriteRenderer[i].color = baseColor;
			}

			windowObj.AdjustPosition.Set(posOffset.x,
			                             posOffset.y);
			windowObj.Offset = startOffsetPos * (1.0f - pos);
			windowObj.Adjust();

			// Follows corner 1 after its Adjust, plus a fixed offset.
			closeButtonObj.transform.position = framePositioner[1].transform.position + CloseButtonOffsetPos;

			// Applied after the rotation reset, so each corner ends rotated exactly 180 degrees
			// from its initial rotation at pos 1.
			framePositioner[0].transform.Rotate(Vector3.forward *  180.0f * pos);
			framePositioner[1].transform.Rotate(Vector3.forward *  180.0f * pos);
			framePositioner[2].transform.Rotate(Vector3.forward *  180.0f * pos);
			framePositioner[3].transform.Rotate(Vector3.forward *  180.0f * pos);
			
			if(windowItem != null)
			{
				// The item centre is the average of the four corner positions with z zeroed; the
				// item keeps its own z.
				Vector3 center = Vector3.zero;
				for(int i=0; i<framePositioner.Length; ++i)
				{
					center += framePositioner[i].transform.position;
				}
				center /= framePositioner.Length;
				center.z = 0.0f;

				//itemPositionアップ
				float z = windowItem.transform.position.z;
				Vector3 tmpPos = windowItem.transform.position;
				tmpPos = center + windowItemPos * pos;
				tmpPos.z = z;
				windowItem.transform.position = tmpPos;
				windowItem.transform.localScale = Vector3.one * pos;
			}

			if(isSmallButton)
			{
				Vector3 scale = Vector3.one * Mathf.Lerp(smallButtonScale,1.0f,pos);
				for(int i=0; i<framePositioner.Length; ++i)
				{
					framePositioner[i].transform.localScale = scale;
				}
				closeButtonObj.transform.localScale = scale;
			}
			else
			{
				closeButtonObj.transform.localScale = Vector3.one * pos;
			}

			// Half the vector between opposite corners 1 and 3 gives half-width and half-height.
			// Corners (8,4.25) and (−8,−4.25) give (8,4.25,1) before windowOffsetScale is added
			// and the sum is scaled by pos.
			Vector3 size = (framePositioner[1].transform.position - framePositioner[3].transform.position) * 0.5f;
			size.x = Mathf.Abs(size.x);
			size.y = Mathf.Abs(size.y);
			size.z = 1.0f;
			windowObj.transform.localScale = (size + windowOffsetScale) * pos;

			// Leaves the timer at zero for the next transition.
			if(end)
				scaleTimer.reset();
			return end;
		}
		
		private void state_close()
		{
			if(activeTimer.update())
			{
				gameObject.SetActive(false);
			}
		}
		
		private void state_open()
		{
		}

		/// <summary>
		/// Setting mTimeCnt to mTimeLimit makes the following SCALE_UP step start from a full timer
		/// instead of a reset one.
		/// </summary>
		public void NotAnimationOpenWindow()
		{
			Singleton<GUI_WindowManager>.I.NoticeWindowOpen(this);
			gameObject.SetActive(true);
			
			state = STATE.SCALE_UP;
			
			scaleTimer.mTimeCnt = scaleTimer.mTimeLimit;
			
			activeTimer.reset();
			isOpen = true;
			isClose = false;
			if(isCloseButton)
			{
				closeButtonObj.SetActive(true);
			}
			
			if(isSmallButton)
			{
				for(int i=0; i<framePositioner.Length; ++i)
				{
					framePositioner[i].transform.localScale = Vector3.one * smallButtonScale;
				}
			}
			
			Sound.SE.PlayByOrder(Sound.SEList.GUI_POPUP, Vector3.zero, -1);
			GUI_Button.isButtonEnable = false;
		}

		/// <summary>
		/// Same as NotAnimationOpenWindow but skips NoticeWindowOpen, so the window is not added to
		/// the manager's stack, reparented or moved in depth.
		/// </summary>
		public void NotAnimationOpenWindowInPause()
		{
			gameObject.SetActive(true);
			
			state = STATE.SCALE_UP;
			
			scaleTimer.mTimeCnt = scaleTimer.mTimeLimit;
			
			activeTimer.reset();
			isOpen = true;
			isClose = false;
			if(isCloseButton)
			{
				closeButtonObj.SetActive(true);
			}
			
			if(isSmallButton)
			{
				for(int i=0; i<framePositioner.Length; ++i)
				{
					framePositioner[i].transform.localScale = Vector3.one * smallButtonScale;
				}
			}
			
			Sound.SE.PlayByOrder(Sound.SEList.GUI_POPUP, Vector3.zero, -1);
			GUI_Button.isButtonEnable = false;
		}

		/// <summary>
		/// Registers with the manager first, which sets this window's z and touch protection before
		/// it becomes active. BroadcastMessage then sends OnOpenWindow to this object and its
		/// children, including the content item.
		/// </summary>
		public void OpenWindow(string OpenSE)
		{
			Singleton<GUI_WindowManager>.I.NoticeWindowOpen(this);
			gameObject.SetActive(true);
			
			state = STATE.SCALE_UP;
			
			scaleTimer.reset();

			activeTimer.reset();
			isOpen = true;
			isClose = false;
			if(isCloseButton)
			{
				closeButtonObj.SetActive(true);
			}
			
			if(isSmallButton)
			{
				for(int i=0; i<framePositioner.Length; ++i)
				{
					framePositioner[i].transform.localScale = Vector3.one * smallButtonScale;
				}
			}
			
			Sound.SE.PlayByOrder(OpenSE, Vector3.zero, -1);
			GUI_Button.isButtonEnable = false;

			base.gameObject.BroadcastMessage ("OnOpenWindow");
		}
		
		/// <summary>
		/// Hides the close button at once; isClose stays false until state_scaleDown finishes.
		/// </summary>
		public void CloseWindow()
		{
			state = STATE.SCALE_DOWN;
			
			scaleTimer.reset();
			
			activeTimer.reset();
			isOpen = false;
			if(isCloseButton)
			{
				closeButtonObj.SetActive(false);
			}
			
			Sound.SE.PlayByOrder(Sound.SEList.GUI_POPUP, Vector3.zero, -1);
			GUI_Button.isButtonEnable = false;
		}
	}
}
