/*
 * Drives a physics cart: score from wheel spin, rolling, impact and landing sounds, and the shrink
 * animations that end a stage. The Unity callbacks share flags. FixedUpdate damps motion once
 * OnGameOver or OnClear sets mIsStop, Update runs the matching end sequence each frame, and
 * LateUpdate updates sounds until mIsStageEnd is set. OnTriggerEnter and OnTriggerExit track
 * contact with ground or gimmick layers, and isLanding, the per-frame flag and the same-gimmick
 * timer keep one touch from repeating its sound. RotationReset zeroes the stored speed and sets
 * mIsRotate, which pauses sound and trigger handling while the body is kinematic.
 */
using UnityEngine;

namespace zenvitra
{
	public class Minecart : MonoBehaviour {
	
		[SerializeField]
		private float ImpactThreshold = 8f;

		[SerializeField]
		private WheelCollider mWheelL;
		
		[SerializeField]
		private WheelCollider mWheelR;
		
		[SerializeField]
		private MeshCollider mBody;
		
		[SerializeField]
		private Vector3 CenterOfMassOffset;
	
		private bool isLanding = false;
	
		private float mOldVelocity;
		private float mMaxRPM = 200;

		private bool mIsRotate;
		private bool mIsStop;
	
		/// <summary>
		/// Runs for 2 seconds, and its rate feeds mGameOverPlayerScaleCurve.
		/// </summary>
		private GameTimer mGameOverTimer = new GameTimer(2f);
		private bool mIsGameOver;
		[SerializeField]
		private AnimationCurve mGameOverPlayerScaleCurve;
		
		private GameTimer mClearTimer = new GameTimer(7f);
		private bool mIsClear;

		[SerializeField]
		private AnimationCurve mClearPlayerScaleCurve;

		/// <summary>
		/// Interval between Cargo.Export attempts during the clear sequence; Clear lengthens it to
		/// 0.5 seconds once export is done.
		/// </summary>
		private GameTimer mCargoExportTimer = new GameTimer(0.1f);
		private bool mIsExported;
		private bool mIsResultDisped = false;
		
		private bool mIsStageEnd = false;
		
		[SerializeField]
		private float ScoreRate = 10f;
		
		public bool IsExported()
		{
			return mIsExported;
		}
		
		// スタート
		void Start () {
			// 車輪とコライダー存在チェック
			if(this.mWheelL == null || this.mWheelR == null)
				Debug.LogError( "Minecart.cs Start : WheelL or WheelR is not found!" );
			if(this.mBody == null)
				Debug.LogError("Minecart.cs Start : Body is not found!" );
			
			// 重心位置調整
			this.rigidbody.centerOfMass = this.CenterOfMassOffset;
			
			// The run sound starts at volume 0, and UpdateSound later raises the volume in
			// proportion to wheel speed.
			Sound.SE.SetVolume(Sound.SEList.MINECART_RUN, 0);
			Sound.SE.PlayByOrder(Sound.SEList.MINECART_RUN, this.transform.position, -1);
			Sound.SE.SetVolume(Sound.SEList.MINECART_RUN, 0);
			
			// Each layer index gives one bit of a 32-bit layer mask.
			this.mGroundLayerMask += 1 << LayerManager.I.getLayerIndex( "Ground" );
			this.mGimmickLayerMask += 1 << LayerManager.I.getLayerIndex( "CollisionGimmick" );
			this.mGimmickLayerMask += 1 << LayerManager.I.getLayerIndex( "NotCollisionGimmick" );
		}

		public float cartSEInterval;
		private float cartSETimer;

		// 更新処理
		void Update () {
			// Cleared every frame, so OnTriggerEnter plays at most one landing sound between two
			// Update calls.
			this.mIsSoundedCurrentFrame = false;
			// A repeat sound from the same gimmick is allowed only on a frame where this 1-second
			// timer reports a timeout; OnTriggerEnter restarts the timer by zeroing mTimeCnt.
			this.mIsAllowSameGimmickSound = this.mLatestGimmickTimer.update();
			if(this.mIsGameOver)
			{
				GameOver();
				return;
			}

			if(this.mIsClear)
			{
				Clear();
				return;
			}
		}

		void LateUpdate()
		{
			if(this.mIsStageEnd)
			{
				return;
			}
			
			// No run or impact sounds are made while the stage is in its START state.
			if(Singleton<StageManager>.I.getNowStageState() == STAGE_STATE.START)
			{
				return;
			}
			
			UpdateSound();
		}
		
		private GameObject mLatestGimmick;
		private GameTimer mLatestGimmickTimer = new GameTimer(1f);
		private bool mIsAllowSameGimmickSound = true;
		private bool mIsSoundedCurrentFrame;
		private int mGroundLayerMask = 0;
		private int mGimmickLayerMask = 0;
		
		// 物理更新処理
		void FixedUpdate () {
			if(mIsStop)
			{
				this.rigidbody.useGravity = false;
				// Multiplies speed by 0.7 each physics step, e.g. 10 → 7 → 4.9, so the cart comes
				// to rest quickly after a game over or clear.
				this.rigidbody.velocity *= 0.7f;
			}
			else
			{
				this.rigidbody.useGravity = true;
			}
			
			// スコア加算
			if(Singleton<StageManager>.I.getNowStageState() == STAGE_STATE.PLAY)
			{
				AddScore();
			}
		}
		
		private void AddScore()
		{
			// スコア加算
			if(!mWheelL.isGrounded && !mWheelR.isGrounded)
			{
				return;	// 地面にいない時は加算しない
			}
			
			// 速いほうを採用
			float rpmL = mWheelL.isGrounded ? Mathf.Abs(mWheelL.rpm) : 0f;
			float rpmR = mWheelR.isGrounded ? Mathf.Abs(mWheelR.rpm) : 0f;
			float maxRPM = Mathf.Max( new float[] { rpmL, rpmR } );
			
			// rpm / 60 gives revolutions per second. For example, 120 rpm with ScoreRate 10 gives
			// 20 points per second. Time.deltaTime is the fixed step inside FixedUpdate, so a 0.02
			// s step adds 0.4.
			float score = maxRPM / 60.0f * this.ScoreRate;
			GameManager.I.addScore(score * Time.deltaTime);
		}
	
		#region stageenddirection
		private void GameOver()
		{
			if(mGameOverTimer.update())
			{
				StageManager.I.setStageState(STAGE_STATE.OUT);
				mIsGameOver = false;
				this.mIsStageEnd = true;
			}
			Vector3 scaleVec = this.transform.localScale;
			// Slerps from the current scale each frame, so the shrink compounds, and the curve
			// value sets how fast it goes.
			scaleVec = Vector3.Slerp(scaleVec, Vector3.zero, this.mGameOverPlayerScaleCurve.Evaluate(this.mGameOverTimer.mTimeRate));
			this.transform.localScale = scaleVec;
		}
		
		private void Clear()
		{
			bool isTimeOut = this.mCargoExportTimer.update(true);
			// Once export has finished, the next timeout switches the stage to CLEAR exactly once.
			if(this.mIsExported && !this.mIsResultDisped && isTimeOut)
			{
				StageManager.I.setStageState(STAGE_STATE.CLEAR);
				this.mIsResultDisped = true;
			}
			else if(isTimeOut && !Cargo.Export())
			{
				// Cargo.Export is tried once per timer timeout. The first time it returns false,
				// export counts as done, the interval becomes 0.5 s, an effect spawns and the
				// parent joint lets go of this body.
				this.mIsExported = true;
				this.mCargoExportTimer.mTimeLimit = 0.5f;
				FXPool.I.GeneratePlayerStargeClearFX(this.transform.position);
				this.transform.parent.GetComponent<ConfigurableJoint>().connectedBody = null;
			}
			
			if(mIsExported)
			{
				if(this.mClearTimer.update())
				{
					this.mIsClear = false;
					this.mIsStageEnd = true;
				}
				
				Vector3 scaleVec = this.transform.localScale;
				float rate = this.mClearPlayerScaleCurve.Evaluate(this.mClearTimer.mTimeRate);
				// Unlike GameOver, this interpolates from Vector3.one, so the scale follows the
				// clear curve directly over the 7-second timer.
				scaleVec = Vector3.Slerp(Vector3.one, Vector3.zero, rate);
				this.transform.localScale = scaleVec;
				
				// From rate 0.2 on, the cart rises along the camera's up direction at 2 units per
				// second and spins 360 degrees per second around that direction.
				if(this.mClearTimer.mTimeRate >= 0.2f)
				{
					Vector3 vec = Singleton<MainCameraManager>.I.transform.up * 2 * Time.deltaTime;
					this.transform.position += vec;
					this.transform.Rotate(vec, 360 * Time.deltaTime, Space.World);
				}
			}
		}
		#endregion
		
		private void UpdateSound()
		{
			// ボールの車輪が反応しない為の暫定処置
			if(this.mIsRotate)
			{
				// While the body stays kinematic after RotationReset, sound updates are skipped.
				// The first call after it turns dynamic clears mIsRotate and still skips that
				// frame.
				if(this.rigidbody.isKinematic)
					return;
				
				this.mIsRotate = false;
				return;
			}
			
			// 再生
			if(this.mWheelL.isGrounded || this.mWheelR.isGrounded)
			{
				cartSETimer += Time.deltaTime;
				// Replays the run sound each time the accumulated time exceeds cartSEInterval.
				if(cartSETimer > cartSEInterval)
				{
					cartSETimer = 0;
					Sound.SE.PlayByOrder(Sound.SEList.MINECART_RUN, this.transform.position);
				}
				
				Sound.SE.SetPosition(Sound.SEList.MINECART_RUN, this.transform.position);
				
			
				// 速いほうを採用
				float rpmL = mWheelL.isGrounded ? Mathf.Abs(mWheelL.rpm) : 0f;
				float rpmR = mWheelR.isGrounded ? Mathf.Abs(mWheelR.rpm) : 0f;
				float div = rpmL > rpmR ? rpmL : rpmR;
				
				// 音量連動
				float vol = Mathf.Abs(div / mMaxRPM);
				if(vol > 1f) vol = 1f;
				Sound.SE.SetVolumerParallel(Sound.SEList.MINECART_RUN, vol);
			}
			else
			{
				Sound.SE.StopByOrder(Sound.SEList.MINECART_RUN, -1);
			}
			
			// 速度
			float vel = this.rigidbody.velocity.magnitude;
			// A speed drop larger than ImpactThreshold between two LateUpdates counts as a hit;
			// for example, 12 to 3 is a drop of 9, which exceeds 8. Whether a trigger contact is
			// active selects the overturn or the impact sound.
			if(this.mOldVelocity - vel > ImpactThreshold)
			{
				// 接地は別SE
				if(!isLanding)
				{
					Sound.SE.PlayByOrder( Sound.SEList.MINECART_OVERTURN, this.transform.position, -1 );
				}
				else
				{
					Sound.SE.PlayByOrder( Sound.SEList.MINECART_IMPACT, this.transform.position, -1 );
				}
			}
			
			this.mOldVelocity = vel;
		}
		
		public void OnTriggerEnter( Collider col )
		{
			if(this.mIsStageEnd)
			{
				return;
			}

			// ボールの車輪が反応しない為の暫定処置
			if(this.mIsRotate)
			{
				if(this.rigidbody.isKinematic)
					return;
				
				this.mIsRotate = false;
			}
			
			if(mIsSoundedCurrentFrame)
			{
				return;
			}

			if(isLanding)
			{
				return;	// 連続音防止
			}
			
			// 地面
			if( ( 1 << col.gameObject.layer & mGroundLayerMask ) > 0 )
			{
				// Shift binds tighter than &, so the test above checks the collider's layer bit
				// against the ground mask. Touching ground also forgets the last gimmick, so the
				// next gimmick touched always sounds.
				this.mLatestGimmick = null;
				
				if(Singleton<StageManager>.I.getNowStageState() != STAGE_STATE.START)
				{
				 	Sound.SE.PlayByOrder( Sound.SEList.MINECART_IMPACT, this.transform.position, -1 );
				}
				
				this.mIsSoundedCurrentFrame = true;
				this.isLanding = true;
				return;
			}
			if( ( 1 << col.gameObject.layer & mGimmickLayerMask ) > 0 )
			{
				// Touching the same gimmick again before the timer allows it restarts the 1-second
				// wait instead of sounding, so continuous contact stays silent.
				if(col.gameObject.Equals(this.mLatestGimmick) && !this.mIsAllowSameGimmickSound)
				{
					this.mLatestGimmickTimer.mTimeCnt = 0;
					return;
				}
				this.mLatestGimmick = col.gameObject;
				this.mLatestGimmickTimer.mTimeCnt = 0;
				
				if(Singleton<StageManager>.I.getNowStageState() != STAGE_STATE.START)
				{
				 	Sound.SE.PlayByOrder(	Sound.SEList.GIMMICK_LANDING,
				 							this.transform.position,
				 							-1 );
				}
				
				this.mIsSoundedCurrentFrame = true;
				this.isLanding = true;
				return;
			}
		}

		// 地面を離れる
		void OnTriggerExit(Collider col)
		{
			// Leaving any ground or gimmick trigger clears isLanding. This re-enables landing
			// sounds in OnTriggerEnter and changes which sound a speed drop plays.
			if( ( 1 << col.gameObject.layer & mGroundLayerMask ) > 0 )
			{
				this.isLanding = false;
				return;
			}
			if( ( 1 << col.gameObject.layer & mGimmickLayerMask ) > 0 )
			{
				this.isLanding = false;
				return;
			}
		}
		
		public void OnGameOver()
		{
			mIsStop = true;
			FXPool.I.GeneratePlayerDisappearFX(MainCameraManager.I.PlayerObj.transform.position);
			Sound.SE.PlayByOrder( Sound.SEList.MINECART_DEATH, this.transform.position, -1 );
			mIsGameOver = true;
			
			// Disabling every child collider stops further trigger events and contacts during the
			// end animation.
			var bodyColideres = this.transform.GetComponentsInChildren<Collider>();
			foreach(var col in bodyColideres)
			{
				col.enabled = false;
			}
			var rendere = this.transform.GetComponentsInChildren<TrailRenderer>();
			foreach(var re in rendere)
			{
				re.enabled = false;
			}
		}
		
		public void OnClear()
		{
			mIsStop = true;
			Sound.BGM.Play(Sound.BGMList.CLEAR_JINGLE);
			mIsClear = true;
			var bodyColideres = this.transform.GetComponentsInChildren<Collider>();
			foreach(var col in bodyColideres)
			{
				col.enabled = false;
			}
			Cargo.AntiGravity(true);
			
			// Replaces the global gravity with the stage goal's down direction scaled by
			// GravityRate, which affects every rigidbody that uses gravity.
			Physics.gravity = GameObject.FindGameObjectWithTag("zenvitra_StageGoal").transform.up * (-MainCameraManager.I.GravityRate);
			MainCameraManager.I.gameClear();
		}
		#region calcMotion
		
		// 軸を指定しての回転
		public void RotationByAxis( Vector3 axis, float degree )
		{
			RotationByAxis( axis, degree, Vector3.zero );
		}
		
		// 軸を指定しての回転
		public void RotationByAxis( Vector3 axis, float degree, Vector3 offset )
		{
			// Rotates about a pivot offset from the cart's position; the two-argument overload
			// pivots on the position itself.
			this.transform.RotateAround( this.transform.position + offset, axis, degree );
		}
		
		// 重心を球で描画
		void OnDrawGizmos()
		{
			Gizmos.DrawWireSphere( this.transform.position + CenterOfMassOffset, 0.2f );
		}
		
		// コース移動時のリセット
		public void RotationReset()
		{
			// コースが切り替わる時に、速度変化が起こらないようにする
			this.mOldVelocity = 0;
			this.mIsRotate = true;
		}
		
		#endregion
	}
}
