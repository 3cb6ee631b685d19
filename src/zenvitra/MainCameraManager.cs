/*
 * Drives the main camera. In the game scene it follows the player cart, turns the vector given to
 * SetGravity into Physics.gravity, and runs the start zoom, the pinch zoom and the clear-stage
 * camera move; outside the game it only sets the title state and music. A helper Tilt transform
 * turns around z in step with the camera, so getCameraGravity can measure gravity against it.
 * gameClear must run before the clear states, so that their rotation blend starts from the right
 * pose.
 */
using UnityEngine;

namespace zenvitra
{
	public class MainCameraManager : Singleton<MainCameraManager>
	{
		private Vector3 GyroGravity;
		[SerializeField]
		private AnimationCurve StartCurve;
		[SerializeField]
		private bool isInGameCamera;
		[HideInInspector]
		public GameObject			PlayerObj;

		private Transform mTilt;
		private Transform mParentTransform;
		public Quaternion clearRot;
		
		public float		GravityRate = 9.8f;

		[SerializeField]
		private float		MinViewportScale = 20.0f;
		[SerializeField]
		private float		MaxViewportScale = 100.0f;
		[SerializeField]
		private float		DefaultViewportScale = 60.0f;

		[SerializeField]
		private float		ZoomSpeed = 1.0f;

		private Vector3 mInCameraGravity = Vector3.zero;

		public GameTimer clearRotTimer = new GameTimer( 0.5f );

		public void Awake()
		{
			if( this != I ) {
				Debug.Log("MainCameraManager.cs Awake() : MainCameraManager is already instantiated.");
				Destroy( this.gameObject );
				return;
			}

			// Tilt is a separate scene object; RotateGravity keeps its z rotation in step with the
			// camera's.
			GameObject tmp = new GameObject("Tilt");
			mTilt = tmp.transform;			

			// Gyro input is on only in the game scene and when the stored switch, which defaults
			// to on, is on.
			int mode = PlayerPrefs.GetInt( PrefKeys.GyroSwitch, PrefKeys.IntTrue );
			if( Application.loadedLevelName=="zenvitra_game" && mode==PrefKeys.IntTrue ) {
				Input.gyro.enabled = true;
			} else {
				Input.gyro.enabled = false;
			}
		}

		void Start()
		{
			if( isInGameCamera ) {
				Singleton<GameManager>.I.setGameState( GameManager.GAME_STATE.IN_GAME );
				Minecart cart = FindObjectOfType<Minecart>();
				if( cart == null ) {
					Debug.LogError("MainCameraManager.cs Start : Minecart is not found!");
					return;
				}
				PlayerObj = cart.gameObject;

				Singleton<GameManager>.I.setPlayGameBGM();
			} else {
				Singleton<GameManager>.I.setGameState( GameManager.GAME_STATE.OUT_GAME );
				Singleton<GameManager>.I.setPlayTitleBGM();
			}

			RotateGravity( 0 );
			GyroGravity = Vector3.down;

			camera.fieldOfView = DefaultViewportScale;

			mParentTransform = transform.parent;

			if( isInGameCamera ) {
				GravityUpdate();
			}
		}

		void Update()
		{
			ViewportScaleUpdate();
			if( isInGameCamera ) {
				GravityUpdate();
				PositionUpdate();
			}
		}

		/// <summary>
		/// Moves the camera's parent to the cart every frame except in the clear states, when
		/// ViewportScaleUpdate moves the camera itself.
		/// </summary>
		void PositionUpdate()
		{
			STAGE_STATE state = Singleton<StageManager>.I.getNowStageState();
			if( mParentTransform!=null && ( state!=STAGE_STATE.CLEAR && state!=STAGE_STATE.CLEAR_FX ) ) {
				Vector3 plpos = PlayerObj.transform.position;
				mParentTransform.position = plpos;
			}
		}

		public void RotateGravity( float rotateAngle )
		{
			Vector3 angles = transform.eulerAngles;
			angles.z += rotateAngle;
			transform.eulerAngles = angles;

			angles = mTilt.eulerAngles;
			angles.z += rotateAngle;
			mTilt.eulerAngles = angles;
		}

		public void SetGravity( Vector3 angle )
		{
			GyroGravity = angle;
		}

		void GravityUpdate()
		{
			if( Pauser.isPause == true ) {
				return;
			}

			STAGE_STATE state = Singleton<StageManager>.I.getNowStageState();
			// Gravity stays as it is while paused and outside the start and play states.
			if( state != STAGE_STATE.PLAY && state != STAGE_STATE.START ) {
				return;
			}

			// GravityStrength x GravityDirection
			Vector3 grav = -transform.up*GravityRate;
			// Accelemeter Value
			if( GyroGravity.magnitude != 0 ) {
				// Angle of the SetGravity vector in degrees, shifted by 90: straight down (0,-1)
				// gives 0 and so no rotation, while (1,0) gives 90.
				float localAngle = (Mathf.Atan2(GyroGravity.y, GyroGravity.x)+Mathf.PI*0.5f)*Mathf.Rad2Deg;
				Vector3 localGrav = transform.forward*localAngle;

				// The same rotation applied to Tilt's own down, stored for getCameraGravity.
				mInCameraGravity = Quaternion.Euler( mTilt.forward*localAngle ) * ( -mTilt.up*GravityRate );
				grav = Quaternion.Euler( localGrav ) * grav;
			}

			Physics.gravity = grav;
		}

		void ViewportScaleUpdate()
		{
			if( Singleton<GameManager>.I.getGameState() == GameManager.GAME_STATE.OUT_GAME ) {
				return;
			}
			if( Pauser.isPause == true ) {
				return;
			}

			STAGE_STATE state = Singleton<StageManager>.I.getNowStageState();
			if( state == STAGE_STATE.START ) {
				// 超絶有名なズームイン演出だ
				if( CargoGenerator.StartTime <= 0 ) {
					return;
				}
				// With the defaults the field of view runs from 150 (1.5 × MaxViewportScale) down
				// to 60 as the curve goes from 0 to 1.
				camera.fieldOfView = Mathf.Lerp(
					MaxViewportScale*1.5f,
					DefaultViewportScale,
					StartCurve.Evaluate(CargoGenerator.Timer/CargoGenerator.StartTime)
				);
			} else if( state == STAGE_STATE.PLAY ) {
				// ピンチズーム（ピンチイン、ピンチアウトする場合）
				float raw = -Singleton<InputManager>.I.getPinch()*ZoomSpeed;
				if( raw == 0 ) {
					return;
				}
				
				raw += camera.fieldOfView;
				if( raw>MaxViewportScale ) {
					raw = MaxViewportScale;
				} else if( raw < MinViewportScale ) {
					raw = MinViewportScale;
				}
				
				camera.fieldOfView = raw;
			} else if( state == STAGE_STATE.CLEAR || state == STAGE_STATE.CLEAR_FX ) {
				// While update() returns false, the rotation blends from clearRot toward facing
				// forward with up opposite to gravity. While mTimeCnt is below mTimeLimit, the
				// position also moves 3% per frame toward the cart, faster at wider fields of
				// view.
				if( clearRotTimer.update() == false ) {
					transform.camera.transform.rotation = Quaternion.Lerp( clearRot, Quaternion.LookRotation( transform.forward, -Physics.gravity ), clearRotTimer.mTimeRate ); 
					if( clearRotTimer.mTimeCnt < clearRotTimer.mTimeLimit ) {
						transform.camera.transform.position = Vector3.Lerp( transform.camera.transform.position, PlayerObj.transform.position, 0.03f*(camera.fieldOfView/DefaultViewportScale) ); 
					}
				}
			} else {
				// Other states ease the field of view 5% per frame toward MinViewportScale.
				camera.fieldOfView = Mathf.Lerp( camera.fieldOfView, MinViewportScale, 0.05f );
			}
		}

		public float getCameraGravity()
		{
			Vector3 local = mInCameraGravity.normalized;
			return Mathf.Atan2( local.y, local.x )-Mathf.Atan2( -mTilt.up.y, -mTilt.up.x )-Mathf.PI/2;
		}

		public Vector3 getCameraDown()
		{
			return -transform.up;
		}

		/// <summary>
		/// Stores the current rotation as the start of the clear-state blend and restarts its
		/// timer.
		/// </summary>
		public void gameClear()
		{
			clearRot = Singleton<MainCameraManager>.I.transform.rotation;
			clearRotTimer.reset();
		}
	}
}
