/*
 * Provides debug actions from a single persistent object. It can reload the current scene after
 * clearing effects, sounds, pause and windows, wipe the ranking, and spawn cargo above the player.
 * It can also force time-up, force a clear or cut time on StageManager. The actions that need a
 * StageManager or player return false when it is missing. Update counts frames per second and
 * re-enables the collider of the cargo spawned by AddCargo.
 */
using UnityEngine;

namespace zenvitra
{
	public class DebugManager : Singleton<DebugManager>
	{
		private GameTimer rankingDeleteNoticeTimer;

		[SerializeField] private GameObject	cargoObj;
		private Rigidbody lastCargo = null;

		private bool isForcePlayerMove = false;
		private int ForcePlayerMoveFinger = InputManager.DISABLE_ID;

		private int mFPSCount = 0;
		private float mNextFPS = 0;

		/// <summary>
		/// A copy that is not Singleton&lt;DebugManager&gt;.I destroys its own GameObject, while
		/// the kept instance survives scene loads.
		/// </summary>
		void Awake()
		{
			// 既に存在しているUtilityのインスタンスを削除する
			if (this != Singleton<DebugManager>.I)
			{
				Debug.Log("DebugManager.cs Awake() : DebugManager is already instantiated.");
				Destroy(this.gameObject);
				return;
			}
			DontDestroyOnLoad(this.gameObject);
		}
		void Start () {
			rankingDeleteNoticeTimer = new GameTimer();
			rankingDeleteNoticeTimer.mTimeLimit = 5.0f;
			// mTimeCnt starts at -1 here and is set to 0 by DeleteRanking.
			rankingDeleteNoticeTimer.mTimeCnt   = -1.0f;
			mNextFPS = Time.time + 1;
		}
		
		void Update () {

			UpdateFPS();
			UpdateLastCargo();
		}

		void UpdateFPS()
		{
			mFPSCount++;
			if(Time.time >= mNextFPS) {
				mFPSCount = 0;
				// Advancing by exactly one second, rather than restarting from Time.time, keeps
				// the counting window aligned to whole seconds.
				mNextFPS += 1;
			}
		}

		public bool SceneReset()
		{
			// Effects are returned to the pool before the reload because FXPool persists across
			// loads, so active effects would otherwise carry into the new scene.
			Cargo.maxCargo = 0;
			Singleton<FXPool>.I.PoolObjectAll();
			Sound.SE.AllStop();
			Pauser.Resume();
			Singleton<GUI_WindowManager>.I.clearWindowList();
			Physics.gravity = Vector3.zero;
			Application.LoadLevel(Application.loadedLevel);

			return true;
		}

		public bool DeleteRanking()
		{
			Ranking.ResetRanking();
			rankingDeleteNoticeTimer.mTimeCnt = 0.0f;
			return true;
		}

		private bool SwitchGod()
		{
			if(Singleton<StageManager>.I != null)
			{
				Singleton<StageManager>.I.isGod = !Singleton<StageManager>.I.isGod;
				return true;
			}
			return false;
		}

		public bool AddCargo()
		{
			GameObject cargo = GameObject.Find("CargoStrage");
			GameObject player = Singleton<MainCameraManager>.I.PlayerObj;
			if(cargo == null || player == null || Singleton<StageControl>.I == null)
			{
				return false;
			}

			// The rigidbody sits on the new cargo's first child. Its collider is disabled below
			// and turned back on by UpdateLastCargo in the next Update. The cargo is placed 2
			// units above the player along the camera's up axis.
			GameObject newCargo = Instantiate(cargoObj) as GameObject;
			lastCargo = newCargo.transform.GetChild(0).rigidbody;
			newCargo.transform.parent = cargo.transform;
			newCargo.transform.position = player.transform.position + Singleton<MainCameraManager>.I.transform.up * 2;
			newCargo.transform.localScale = Vector3.one;
			newCargo.transform.rotation = cargo.transform.rotation;

			Singleton<FXPool>.I.GenerateCargoGenerateFX(newCargo.transform.position);

			lastCargo.collider.enabled = false;
			return true;
		}

		void UpdateLastCargo()
		{
			if(lastCargo != null)
			{
				lastCargo.collider.enabled = true;
				lastCargo = null;
			}
		}

		public bool ForceTimeUp()
		{
			if(Singleton<StageManager>.I != null)
			{
				// Sets the remaining time to 3.
				Singleton<StageManager>.I.setTimeLeft(3);
				return true;
			}
			return false;
		}

		private bool PlayerForceControl()
		{
			GameObject obj = Singleton<MainCameraManager>.I.PlayerObj;
			if(obj == null)
			{
				isForcePlayerMove = false;
				return false;
			}
			isForcePlayerMove = !isForcePlayerMove;

			return true;
		}

		/// <summary>
		/// While forcing is on, the first finger to go down is followed until it lifts. Each call
		/// converts that finger's screen point to a world point at the camera-to-player distance
		/// and slerps the player 2% of the way there with its velocity zeroed. A kinematic player
		/// is left alone.
		/// </summary>
		void PlayerForceMove()
		{
			if(isForcePlayerMove)
			{
				GameObject obj = Singleton<MainCameraManager>.I.PlayerObj;
				if(obj == null)
				{
					isForcePlayerMove = false;
					return;
				}

				if(ForcePlayerMoveFinger == InputManager.DISABLE_ID) {
					Vector3[] touches = Singleton<InputManager>.I.getTouches(InputStatus.down, false);
					if(touches.Length > 0) {
						ForcePlayerMoveFinger = (int)touches[0].z;
					}
				}
				if(ForcePlayerMoveFinger != InputManager.DISABLE_ID) {
					if(Singleton<InputManager>.I.getStatus(ForcePlayerMoveFinger) == InputStatus.up){
						ForcePlayerMoveFinger = InputManager.DISABLE_ID;
						return;
					}

					if(obj.rigidbody.isKinematic)
					{
						return;
					}

					Vector3 touchWorld = obj.transform.position;
					float length = (Camera.main.transform.position - touchWorld).magnitude;
					Vector2 touch = Singleton<InputManager>.I.getTouch(ForcePlayerMoveFinger);


					touchWorld.x = touch.x;
					touchWorld.y = touch.y;
					touchWorld.z = length;

					touchWorld = Camera.main.ScreenToWorldPoint(touchWorld);

					obj.transform.position = Vector3.Slerp(obj.transform.position, touchWorld, 0.02f);
					obj.rigidbody.velocity = Vector3.zero;

				}
			}
		}

		public bool ForceClear()
		{
			if(Singleton<StageManager>.I != null)
			{
				Singleton<StageManager>.I.setStageState(STAGE_STATE.CLEAR_FX);
				return true;
			}
			return false;
		}

		public bool TimeReduce()
		{
			if(Singleton<StageManager>.I != null)
			{
				// Subtracts 20 from the remaining time.
				Singleton<StageManager>.I.setTimeLeft(Singleton<StageManager>.I.getTimesLeft()-20);
				return true;
			}
			return false;
		}
	}
}
