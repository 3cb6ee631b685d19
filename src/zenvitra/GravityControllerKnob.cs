/*
 * Turns the game's gravity from two inputs while the stage is in play: tilting the device, when
 * the gyro setting is on, and dragging a dial horizontally. Drag distance in GUI-camera world
 * units becomes an angle that rotates both the dial sprite and the gravity through
 * MainCameraManager. Gyro and reverse settings live in static fields backed by PlayerPrefs, so the
 * static setters used by option switches affect every knob. A touch is claimed by id and locked in
 * InputManager until it is released.
 */
using UnityEngine;

namespace zenvitra
{
	public class GravityControllerKnob : MonoBehaviour {
		
		private Camera mGUICamera = null;
		private float oldInputX = 0.0f;

		/// <summary>
		/// MaxAngle/MaxDistance sets degrees per world unit of drag: 120/200 = 0.6.
		/// </summary>
		[SerializeField]
		private float MaxDistance = 200.0f;
		[SerializeField]
		private float MaxAngle = 120.0f;
		[SerializeField]
		private float GyroComplementRate = 0.1f;	//ジャイロを更新する値
		/// <summary>
		/// Tilt whose x-y length is at or below this is ignored.
		/// </summary>
		[SerializeField]
		[RangeAttribute(0,1)]
		private float HorizontalThreshold = 0.2f;

		/// <summary>
		/// Static so all knobs and the option switches share one value.
		/// </summary>
		private static int mGyroControl = PrefKeys.IntTrue;
		private static bool mIsLoadGyroControl = false;

		private static int mReverseControl = PrefKeys.IntFalse;
		private static bool mIsLoadReverseControl = false;
		private Vector3 mAcceleration;

		private GameObject mDialObject;	//回す円盤

		private bool mIsPush = false;	//ボタンを押されているかどうか。

		private Collider2D mGotButton = null;
		private LayerMask mLayer;

		private int mTouchId = InputManager.DISABLE_ID;

		void Start()
		{
			mGUICamera = Singleton<GUICameraManager>.I.transform.camera;
			// Mask containing only this object's layer, used for the touch hit test.
			mLayer = (1 << this.gameObject.layer);

			mDialObject = this.transform.FindChild("DialSprite").gameObject;

			// Reading then writing back makes sure the key exists; a missing key reads as off.
			mGyroControl = PlayerPrefs.GetInt(PrefKeys.GyroSwitch, PrefKeys.IntFalse);
			PlayerPrefs.SetInt(PrefKeys.GyroSwitch, mGyroControl);

			mReverseControl = PlayerPrefs.GetInt(PrefKeys.RotationReverseSwitch, PrefKeys.IntFalse);
			PlayerPrefs.SetInt(PrefKeys.RotationReverseSwitch, mReverseControl);
		}

		public void Init()
		{
			mIsPush = false;
			mTouchId = InputManager.DISABLE_ID;
		}

		// Update is called once per frame
		void Update () {
			// Outside PLAY, the dial does nothing and any rotate sound is stopped.
			if (Singleton<StageManager>.I.getNowStageState() == STAGE_STATE.PLAY)
			{
				GyroControl();
				InputUpdate();
			}
			else if (Sound.SE.IsPlaying(Sound.SEList.GUI_ROTATE))
			{
				Sound.SE.Stop(Sound.SEList.GUI_ROTATE);
			}
		}

		public static void setActiveGyro(bool useGyro)
		{
			if(useGyro)
			{
				mGyroControl = PrefKeys.IntTrue;
				PlayerPrefs.SetInt(PrefKeys.GyroSwitch, PrefKeys.IntTrue);
				// Gyro hardware is enabled only in the game scene, while turning the setting off
				// always disables it.
				if(Application.loadedLevelName == "zenvitra_game")
					Input.gyro.enabled = true;
			}
			else
			{
				mGyroControl = PrefKeys.IntFalse;
				PlayerPrefs.SetInt(PrefKeys.GyroSwitch, PrefKeys.IntFalse);
				Input.gyro.enabled = false;
			}

		}

		public static void setReverseControll(bool reverseControll)
		{
			if(reverseControll)
			{
				mReverseControl = PrefKeys.IntTrue;
				PlayerPrefs.SetInt(PrefKeys.RotationReverseSwitch, PrefKeys.IntTrue);
			}
			else
			{
				mReverseControl = PrefKeys.IntFalse;
				PlayerPrefs.SetInt(PrefKeys.RotationReverseSwitch, PrefKeys.IntFalse);
			}
		}

		public static bool isActiveGyro()
		{
			// Loads from PlayerPrefs once per run; after that the setters and Start keep the
			// static value current.
			if(!mIsLoadGyroControl)
			{
				mGyroControl = PlayerPrefs.GetInt(PrefKeys.GyroSwitch, PrefKeys.IntFalse);
				mIsLoadGyroControl = true;
			}

			if(mGyroControl == PrefKeys.IntTrue)
			{
				return true;
			}

			return false;
		}

		public static bool isReverseControl()
		{
			if(!mIsLoadReverseControl)
			{
				mReverseControl = PlayerPrefs.GetInt(PrefKeys.RotationReverseSwitch);
				mIsLoadReverseControl = true;
			}

			if(mReverseControl == PrefKeys.IntTrue)
			{
				return true;
			}

			return false;
		}

		private void GyroControl()
		{
			if(mGyroControl == PrefKeys.IntFalse)
				return;

			Vector3 acceleration = Input.acceleration;
			acceleration.z = 0;

			if(acceleration.magnitude <= HorizontalThreshold)
				return;

			acceleration.Normalize();
			Vector3 oldAcceleration = mAcceleration.normalized;
			// Each frame the stored direction moves 10% of the way toward the new tilt, smoothing
			// jitter before gravity is set.
			mAcceleration = Vector3.Slerp(oldAcceleration, acceleration, GyroComplementRate);
			Singleton<MainCameraManager>.I.SetGravity(mAcceleration);
		}

		private void InputUpdate()
		{
			if(Singleton<InputManager>.I.isTouch(false))
			{
				Debug.Log("touchFirst!!! : " + mIsPush);
			}

			if(!mIsPush && Singleton<InputManager>.I.isTouch(false))
			{
				// Each entry holds the screen x and y, with z carrying the touch id read below.
				Vector3[] touchs = Singleton<InputManager>.I.getTouches(false);
				Debug.Log("touch!!!");
				for(int i = 0; i < touchs.Length; ++i)
				{
					Vector2 touchPos = touchs[i];
					Vector3 debugPos = Singleton<GUICameraManager>.I.camera.ScreenToWorldPoint(touchPos);
				
					mGotButton = Physics2D.OverlapPoint(debugPos, mLayer);
					// A hit only counts when the collider's object has this object's name.
					if(mGotButton && mGotButton.gameObject.name == this.gameObject.name)
					{
						Debug.Log("touch!!!OK!!!!");

						mIsPush = true;
						mTouchId = (int)touchs[i].z;
						Singleton<InputManager>.I.setLock(mTouchId, true);
						Sound.SE.PlayByOrder(Sound.SEList.GUI_ROTATE, Vector3.zero, -1);
						oldInputX = mGUICamera.ScreenToWorldPoint(Singleton<InputManager>.I.getTouch(mTouchId)).x;
						break;
					}
					else
					{
						mTouchId = InputManager.DISABLE_ID;
					}
				}
			}
			//UpしたらUPフラグを立てる。
			else if(mIsPush && Singleton<InputManager>.I.isUp(mTouchId))
			{
				Debug.Log("Up!!!");
				mIsPush = false;
				mTouchId = InputManager.DISABLE_ID;
				Sound.SE.FadeOut(Sound.SEList.GUI_ROTATE);
			}

			// Also runs on the press frame, where distance is zero because oldInputX was just
			// taken from the same touch.
			if(mIsPush)
			{
				Debug.Log("touching!!!");
				Vector3 pos = mGUICamera.ScreenToWorldPoint(Singleton<InputManager>.I.getTouch(mTouchId));
				// Example: oldInputX 1.0 and pos.x 0.5 give Distance 0.5, or 0.5/200×120 = 0.3
				// degrees. The dial's z angle drops by 0.3 and RotateGravity receives 0.3; reverse
				// control flips the sign.
				float Distance = oldInputX - pos.x;
		
				if(mReverseControl == PrefKeys.IntTrue)
				{
					Distance = -Distance;
				}

				mDialObject.transform.eulerAngles -= new Vector3(0,0,(Distance/MaxDistance) * MaxAngle);
				Singleton<MainCameraManager>.I.RotateGravity((Distance/MaxDistance) * MaxAngle);
				oldInputX = pos.x;
			}
		}
	}
}
