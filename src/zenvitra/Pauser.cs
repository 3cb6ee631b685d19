/*
 * Freezes and restores every registered Pauser object together with its children. Each instance
 * adds itself to a static list in Start and removes itself in OnDestroy. The static Pause and
 * Resume walk that list: OnPause disables enabled Behaviours, sleeps awake rigidbodies after
 * saving their velocities, stops playing animations and pauses playing particle systems, and
 * OnResume undoes all of that. SleepRigidbodies and AwakeRigidbodies form a second pair that
 * brackets a stage turn, sharing the same body and velocity arrays, so isSleepRigidbody keeps a
 * pause from taking over or clearing a turn's snapshot.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using zenvitra;

namespace zenvitra
{
	/// <summary>
	/// Pauserをアタッチしたオブジェクトを停止/再開する。
	/// </summary>
	public class Pauser : MonoBehaviour
	{		
		/// <summary>
		/// 全ての登録されたPauserを格納。
		/// </summary>
		private static List<Pauser> mTargets = new List<Pauser>();
		
		/// <summary>
		/// ポーズの有無。
		/// </summary>
		public static bool isPause = false;
		
		/// <summary>
		/// Non-null only while this instance is paused; OnPause uses it to ignore a second call,
		/// and OnResume does nothing while it is null.
		/// </summary>
		private Behaviour[] mPauseBehavs;
		private Rigidbody[] mRigidbodies;
		/// <summary>
		/// Indexed in step with mRigidbodies; filled either by a pause or by a turn snapshot, never
		/// both at once.
		/// </summary>
		private Vector3[] mRigidbodyVels;
		private Vector3[] mRigidbodyAngleVels;
		
		private Rigidbody2D[] mRigidbody2dBodies;
		private Vector3[] mRigidbody2dVels;
		private float[] mRigidbody2dAngleVels;

		private Animation[] mAnimations;
		private ParticleSystem[] mParticleSystem;
		
		/// <summary>
		/// When true, both the pause and the turn paths leave rigidbodies alone. While paused
		/// outside a turn, it holds the root body's live isKinematic, and OnResume puts the
		/// serialized value back.
		/// </summary>
		[SerializeField]private bool isKinematicObject; // キネマティックオブジェクトかどうか、自動でポーズ処理に反映する
		private bool isKinematicObjectOrigin;
		/// <summary>
		/// True from OnSleepRigidbodies until OnAwakeRigidbodies; while set, pause and resume skip
		/// rigidbodies so the turn's saved velocities survive.
		/// </summary>
		private bool isSleepRigidbody;
		/// <summary>
		/// Static, so one camera-parent forward taken in SleepRigidbodies serves every instance's
		/// wake-up.
		/// </summary>
		private static Vector3 mOldForward = Vector3.zero;

		protected void Start()
		{
			// Registration waits for Start, so an object whose Start has not yet run is not frozen
			// by Pause.
			mTargets.Add(this);
			Rigidbody rigidb = rigidbody;
			if(rigidb != null){
				rigidb.WakeUp();
			}
		}
		
		protected void OnDestroy()
		{
			mTargets.Remove(this);
		}
		
		protected void OnPause()
		{
			// Skipped during a turn, because OnSleepRigidbodies has set isKinematic on the bodies
			// and reading it then would always give true; skipped too when already paused, so the
			// first snapshot's origin is kept.
			if((StageControl.I != null) && GetComponent<Rigidbody>() && !StageControl.I.isRotate() && mPauseBehavs == null){
				this.isKinematicObjectOrigin = this.isKinematicObject;
				this.isKinematicObject = GetComponent<Rigidbody>().isKinematic;
			}

			// Without this guard a second Pause would find the Behaviours already disabled,
			// replace the list with an empty one, and Resume would never re-enable them.
			if(mPauseBehavs != null) return;

			// 一時停止するBehaviourをポーズ指定したいときは、ここに追加。
			mPauseBehavs = Array.FindAll(GetComponentsInChildren<Behaviour>(), delegate(Behaviour obj) {return obj.enabled;});
			
			foreach(Behaviour behav in mPauseBehavs){
				behav.enabled = false;
			}
			
			if(!isKinematicObject && !isSleepRigidbody){ // キネマティックならRigidbodyのポーズは行わない
				// Only awake bodies are recorded, so bodies that were already asleep are left
				// asleep by OnResume.
				mRigidbodies = Array.FindAll(GetComponentsInChildren<Rigidbody>(), delegate(Rigidbody obj) {return !obj.IsSleeping();});
				mRigidbodyVels = new Vector3[mRigidbodies.Length];
				mRigidbodyAngleVels = new Vector3[mRigidbodies.Length];
				
				for(int i = 0 ; i < mRigidbodies.Length ; ++i){
					mRigidbodyVels[i] = mRigidbodies[i].velocity;
					mRigidbodyAngleVels[i] = mRigidbodies[i].angularVelocity;
					mRigidbodies[i].Sleep();
				}
			
				mRigidbody2dBodies = Array.FindAll(GetComponentsInChildren<Rigidbody2D>(), delegate(Rigidbody2D obj) {return !obj.IsSleeping();});
				mRigidbody2dVels = new Vector3[mRigidbody2dBodies.Length];
				mRigidbody2dAngleVels = new float[mRigidbody2dBodies.Length];
				
				for(int i = 0 ; i < mRigidbody2dBodies.Length ; ++i){
					mRigidbody2dVels[i] = mRigidbody2dBodies[i].velocity;
					mRigidbody2dAngleVels[i] = mRigidbody2dBodies[i].angularVelocity;
					mRigidbody2dBodies[i].Sleep();
				}
			}
			
			// Only playing Animations are recorded; a speed of 0 on every state holds them in
			// place.
			mAnimations = Array.FindAll(GetComponentsInChildren<Animation>(), delegate(Animation obj) {return obj.isPlaying;});
			foreach(var anim in mAnimations){
				foreach(AnimationState sta in anim){
					sta.speed = 0;
				}
			}

			mParticleSystem = Array.FindAll(GetComponentsInChildren<ParticleSystem>(), delegate(ParticleSystem obj) {return obj.isPlaying;});
			foreach(ParticleSystem ps in mParticleSystem){
				// Passing true also pauses the child systems.
				ps.Pause(true);
			}

		}
		
		protected void OnResume()
		{
			if(mPauseBehavs == null) return;
			
			foreach(Behaviour behav in mPauseBehavs){
				// Behaviours destroyed while paused compare false and are skipped.
				if(behav){
					behav.enabled = true;
				}
			}

			if(!isKinematicObject && !isSleepRigidbody){
				if(mRigidbodies != null){
					for(int i = 0 ; i < mRigidbodies.Length ; ++i){
						if(!mRigidbodies[i]) continue;
						mRigidbodies[i].WakeUp();
						mRigidbodies[i].velocity = mRigidbodyVels[i];
						mRigidbodies[i].angularVelocity = mRigidbodyAngleVels[i];
					}
				}
				
				if(mRigidbody2dBodies != null){
					for(int i = 0 ; i < mRigidbody2dBodies.Length ; ++i){
						if(!mRigidbody2dBodies[i]) continue;
						mRigidbody2dBodies[i].WakeUp();
						mRigidbody2dBodies[i].velocity = mRigidbody2dVels[i];
						mRigidbody2dBodies[i].angularVelocity = mRigidbody2dAngleVels[i];
					}
				}
			}
			
			
			foreach(var anim in mAnimations){
				foreach(AnimationState sta in anim){
					sta.speed = 1;
				}
			}
			
			// The pause-time list is not reused: children are queried again and every non-playing
			// system that reports paused is restarted with its children.
			mParticleSystem = Array.FindAll(GetComponentsInChildren<ParticleSystem>(), delegate(ParticleSystem obj) {return !obj.isPlaying;});
			foreach(ParticleSystem ps in mParticleSystem){
				if(ps.isPaused){
					ps.Play(true);
				}
			}

			// 変数片付け
			mPauseBehavs = null;
			// During a turn the body arrays belong to OnAwakeRigidbodies and must not be cleared
			// here.
			if(!isSleepRigidbody){
			mRigidbodies = null;
			mRigidbodyVels = null;
			mRigidbodyAngleVels = null;
			
			mRigidbody2dBodies = null;
			mRigidbody2dVels = null;
			mRigidbody2dAngleVels = null;
			}

			mAnimations = null;
			// Same turn condition as OnPause, so the serialized flag is only restored when OnPause
			// could have saved it.
			if((StageControl.I != null) && GetComponent<Rigidbody>() && !StageControl.I.isRotate()){
				this.isKinematicObject = this.isKinematicObjectOrigin;
			}
		}

		protected void OnSleepRigidbodies()
		{

			if(isKinematicObject) return; // キネマティックならRigidbodyのポーズは行わない
			
			// Set before the early return below, so the flag stays true even when no body was
			// awake.
			isSleepRigidbody = true;

				
			mRigidbodies = Array.FindAll(GetComponentsInChildren<Rigidbody>(), delegate(Rigidbody obj) {return !obj.IsSleeping();});
			mRigidbody2dBodies = Array.FindAll(GetComponentsInChildren<Rigidbody2D>(), delegate(Rigidbody2D obj) {return !obj.IsSleeping();});
			// With nothing awake the velocity arrays are not reallocated, and OnAwakeRigidbodies
			// then loops over zero entries.
			if(mRigidbodies.Length == 0 && mRigidbody2dBodies.Length == 0) return;

			mRigidbodyVels = new Vector3[mRigidbodies.Length];
			mRigidbodyAngleVels = new Vector3[mRigidbodies.Length];
				
			for(int i = 0 ; i < mRigidbodies.Length ; ++i){
				mRigidbodyVels[i] = mRigidbodies[i].velocity;
				mRigidbodyAngleVels[i] = mRigidbodies[i].angularVelocity;
				// Only 3D bodies are made kinematic during the turn; 2D bodies are just put to
				// sleep.
				mRigidbodies[i].isKinematic = true;
				
				mRigidbodies[i].Sleep();
			}

			
			mRigidbody2dVels = new Vector3[mRigidbody2dBodies.Length];
			mRigidbody2dAngleVels = new float[mRigidbody2dBodies.Length];
				
			for(int i = 0 ; i < mRigidbody2dBodies.Length ; ++i){
				mRigidbody2dVels[i] = mRigidbody2dBodies[i].velocity;
				mRigidbody2dAngleVels[i] = mRigidbody2dBodies[i].angularVelocity;
				mRigidbody2dBodies[i].Sleep();
			}
		}

		protected void OnAwakeRigidbodies()
		{
			if(isKinematicObject) return; // キネマティックならRigidbodyのポーズは行わない
			
			isSleepRigidbody = false;
				
			if(mRigidbodies != null){
				for(int i = 0 ; i < mRigidbodies.Length ; ++i){
					if(!mRigidbodies[i]) continue;
					mRigidbodies[i].WakeUp();
					mRigidbodies[i].isKinematic = false;

					// The saved velocity keeps its length but turns toward the old forward by at
					// most 90°, then is halved; e.g. (4,0,0) with forward (0,0,1) becomes (0,0,4),
					// then (0,0,2).
					mRigidbodies[i].velocity = 0.5f * Vector3.RotateTowards(mRigidbodyVels[i],mOldForward.normalized , Mathf.PI * 0.5f, 0);
					// A turn limit of π covers any angle, so a nonzero angular velocity ends up
					// pointing along mOldForward with its length kept.
					mRigidbodies[i].angularVelocity = Vector3.RotateTowards(mRigidbodyAngleVels[i],mOldForward.normalized , Mathf.PI , 0);

				}
			}
				
			if(mRigidbody2dBodies != null){
				for(int i = 0 ; i < mRigidbody2dBodies.Length ; ++i){
					if(!mRigidbody2dBodies[i]) continue;
					mRigidbody2dBodies[i].WakeUp();
					mRigidbody2dBodies[i].velocity = mRigidbody2dVels[i];
					mRigidbody2dBodies[i].angularVelocity = mRigidbody2dAngleVels[i];
				}
			}
			
			mRigidbodies = null;
			mRigidbodyVels = null;
			mRigidbodyAngleVels = null;
			mRigidbody2dBodies = null;
			mRigidbody2dVels = null;
			mRigidbody2dAngleVels = null;
		}



		
		/// <summary>
		/// オブジェクト毎で停止させたいものを登録しておくと、
		/// このPause()で一括で停止させられるので、Pauserを
		/// アタッチしたオブジェクトを一旦フリーズさせ、
		/// isPauseでポーズ中判定をする。
		/// </summary>
		public static void Pause()
		{
			isPause = true;
			foreach(Pauser proxy in mTargets){
				proxy.OnPause();
			}
		}

		/// <summary>
		/// これを呼び出すことで、Pause()されたPauserを
		/// 復帰させる。
		/// </summary>
		public static void Resume()
		{
			// 入力系を初期化。
			var InputProxies = GameObject.Find ("InGameGUI/Controller/Dial");
			if(InputProxies != null){
				Debug.Log("Input Initialize");
				InputProxies.GetComponent<GravityControllerKnob>().Init();
			}

			isPause = false;
			foreach(Pauser proxy in mTargets){
				proxy.OnResume();
			}
		}

		public static void SleepRigidbodies()
		{
			// Read before any body is put to sleep, from the parent of the main camera; this cast
			// and parent chain must exist.
			mOldForward = ((MainCameraManager) MainCameraManager.I).transform.parent.transform.forward;
			foreach(Pauser proxy in mTargets){
				proxy.OnSleepRigidbodies();
			}
		}
		
		public static void AwakeRigidbodies()
		{
			foreach(Pauser proxy in mTargets){
				proxy.OnAwakeRigidbodies();
			}
		}
	}
}
