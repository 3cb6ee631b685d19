/*
 * Runs a stage as a state machine over STAGE_STATE. setStageState stores a state and runs its
 * one-time Init_ handler, and each Update runs the matching Update_ handler, of which only START
 * and PLAY do work. START waits until cargo is filled and startWaitTimer fires, then switches to
 * PLAY. PLAY counts down the limit, sounds alerts at 30 and 10 seconds left and moves to OUT_FX
 * when cargo runs out or time ends. The screen is kept awake, and the system setting is restored
 * 10 seconds after clear or game over, or on destroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace zenvitra
{
	public class StageManager : Singleton<StageManager> {
		
		/// <summary>
		/// Seconds.
		/// </summary>
		[SerializeField]private float DefaultTimeLimit = 180f;
		[SerializeField]private STAGE_STATE m_NowState;

		private GameTimer mTimer;
		private GameTimer m30LeftTimer;
		private bool mIs30Left = true;
		private GameTimer m10LeftTimer;
		private bool mIs10Left = true;
		/// <summary>
		/// One-second repeating alert, checked only after the 10-seconds-left alert has fired.
		/// </summary>
		private GameTimer m10Count;

		public GameObject ResultWindowItem;
		public GameObject GameOverWindowItem;

		public bool isGod;


		public void Awake() {



			if(this != Singleton<StageManager>.I){
				Debug.Log("StageManager.cs Awake() : StageManager is already instantiated.");
				Destroy(gameObject);
				return;
			}



			// データ側がセットしたプレハブをロード
			if(Application.loadedLevelName == "zenvitra_game")
			{
				// Only the game scene instantiates the stage prefab; if it is missing, this return
				// also skips keeping the screen awake.
				GameObject pre = GameManager.I.getCurrentStagePrefab();
				if(pre == null){
					Debug.LogError("StageManager.cs Awake() : GameManager.I.getCurrentStagePrefab() null Object");
					return;
				}
				
				Instantiate (pre);
			}


			// スリープの無効化
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}


		
		void OnDestroy()
		{
			// 一応です。
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
		}

		void Start(){
			// InitStates runs before InitValues, so the serialized starting state's Init_ handler
			// runs before any timer exists.
			InitStates();
			InitValues();
		}

		void Update(){
			UpdateStates();
		}

		private void InitValues(){
			mTimer = new GameTimer(DefaultTimeLimit);

			mIs30Left = true;
			// Counting alongside mTimer, this timer reaches its limit when 30 seconds remain: 150
			// of 180.
			m30LeftTimer = new GameTimer(DefaultTimeLimit - 30);
			mIs10Left = true;
			m10LeftTimer = new GameTimer(DefaultTimeLimit - 10);

			m10Count = new GameTimer(1);
		}

		private void InitStates(){
			switch(m_NowState){
			case STAGE_STATE.START : 
				Init_Start();
				break;
			case STAGE_STATE.PLAY  : 
				Init_Play();
				break;	
			case STAGE_STATE.CLEAR_FX:
				Debug.Log("testes");
				Init_ClearFx();
				break;
			case STAGE_STATE.CLEAR :
				Init_Clear();
				break;
			case STAGE_STATE.OUT_FX :
				Init_OutFx();
				break;
			case STAGE_STATE.OUT :
				Init_Out();
				break;
			}
		}
		
		private void Init_Start(){
			Sound.SE.PlayByOrder(Sound.SEList.GUI_START,Vector3.zero,-1);
		}

		private void Init_Play(){
			
			MainCameraManager.I.PlayerObj.transform.parent.FindChild("ClampCollider1").gameObject.SetActive(false);
			MainCameraManager.I.PlayerObj.transform.parent.FindChild("ClampCollider2").gameObject.SetActive(false);
			
			MainCameraManager.I.PlayerObj.GetComponent<Rigidbody>().isKinematic = false;


			
		}
		
		private void Init_ClearFx(){
			MainCameraManager.I.PlayerObj.SendMessage("OnClear");
			Sound.SE.PlayByOrder(Sound.SEList.GUI_CLEAR,Vector3.zero, -1);
			Cargo.Clear();

			// Every cargo safe also shows the perfect logo.
			if(Cargo.getSafetyCargo() >= Cargo.maxCargo){
				PerfectLogo.setActivate();
			}
		}
		
		private void Init_Clear(){
			
			Singleton<GUI_WindowManager>.I.CreateWindow(ResultWindowItem, Vector2.one*50, Vector2.one*50, null);

			StartCoroutine("allowSleep");
		}

		private void Init_OutFx(){
			MainCameraManager.I.PlayerObj.SendMessage("OnGameOver");
		}

		private void Init_Out(){
			//BGM消す！


			Singleton<GUI_WindowManager>.I.CreateWindow(GameOverWindowItem, Vector2.one*50, Vector2.one*50, Sound.SEList.GUI_GAMEOVER);
			
			Sound.BGM.Stop(Sound.BGMList.MAIN_BGM);
			Sound.SE.PlayByOrder(Sound.SEList.GUI_GAMEOVERLOOP,Vector3.zero, -1);
			StartCoroutine("allowSleep");
		}

		private IEnumerator allowSleep(){
			yield return new WaitForSeconds (10.0f);
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
			yield return null;
		}


		


		private void UpdateStates(){
			switch(m_NowState){
			case STAGE_STATE.START : 
				Update_Start();
				break;
			case STAGE_STATE.PLAY  : 
				Update_Play();
				break;	
			case STAGE_STATE.CLEAR_FX:
				Update_ClearFx();
				break;
			case STAGE_STATE.CLEAR :
				Update_Clear();
				break;
			case STAGE_STATE.OUT_FX :
				Update_OutFx();
				break;
			case STAGE_STATE.OUT :
				Update_Out();
				break;
			}
		}

		
		public GameTimer startWaitTimer;
		private void Update_Start(){
			if (CargoGenerator.isFilled) {
				if(startWaitTimer.update()){
					StageControl.I.FrontCheck();
					setStageState(STAGE_STATE.PLAY);
					// Reset after the switch so a later return to START waits again.
					startWaitTimer.reset();
				}
			}
		}
		
		private void Update_Play(){
			// Timers do not advance during a stage turn or a pause, so neither uses up time.
			if(Singleton<StageControl>.I.isRotate()||Pauser.isPause)return;
			bool isTimeOver = mTimer.update();
			if(mIs30Left){
				if(m30LeftTimer.update()){
					Sound.SE.PlayByOrder(Sound.SEList.GUI_ALERT,Vector3.zero, -1);
					AlertScreen.setCaution();
					mIs30Left = false;
				}
			}
			if(mIs10Left){
				if(m10LeftTimer.update()){
					Sound.SE.PlayByOrder(Sound.SEList.GUI_ALERT,Vector3.zero, -1);
					AlertScreen.setDanger();
					mIs10Left = false;
				}
			} else {
				if(m10Count.update(true)){
					Sound.SE.PlayByOrder(Sound.SEList.GUI_ALERT,Vector3.zero, -1);
				}
			}
			// God mode still plays alerts but never ends the stage.
			if(isGod){
				return;
			}
			// Running out of cargo is checked before time over; both lead to OUT_FX.
			if(Cargo.getCargosLeft() <= 0){
				setStageState(STAGE_STATE.OUT_FX);
			}
			else if(isTimeOver){
				setStageState(STAGE_STATE.OUT_FX);
			}
		}
		
		private void Update_ClearFx(){

		}

		private void Update_Clear(){
		}
		
		private void Update_OutFx(){
		}
		
		private void Update_Out(){
		}


		public void setStageState(STAGE_STATE set){
			m_NowState = set;
			// Setting the current state again reruns its Init_ handler.
			InitStates();
		}

		public void setTimeLimit(float time){
			mTimer.mTimeLimit = time;
			// Keeps the warning limits 30 and 10 seconds short of the main limit.
			m30LeftTimer.mTimeLimit = time - 30;
			m10LeftTimer.mTimeLimit = time - 10;
		}

		public void setTimeLeft(float time){
			// All three counters end up equal to elapsed time: limit 180 and time 50 give 130 for
			// each, so the warnings still fire at 30 and 10 left.
			mTimer.mTimeCnt = mTimer.mTimeLimit - time;
			m30LeftTimer.mTimeCnt = (m30LeftTimer.mTimeLimit) - time + 30;
			m10LeftTimer.mTimeCnt = (m10LeftTimer.mTimeLimit) - time + 10;
		}

		public STAGE_STATE getNowStageState(){
			return m_NowState;
		}

		public float getTimesLeft(){
			return mTimer.mTimeLimit - mTimer.mTimeCnt;
		}
	}
}
