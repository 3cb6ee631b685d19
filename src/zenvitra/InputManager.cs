/*
 * Turns Unity touch input into three polled touch slots, each with a per-frame state of down,
 * stay, up or disable, and derives flick, pinch and drawn-gesture results from them. Update runs a
 * fixed pipeline every frame: shift the position history, read touches, derive states, then detect
 * flicks, pinches and gestures. Each step reads what the earlier steps wrote into the shared
 * TapStatus slots. controlLock links the detectors: a pinch locks its two fingers, which ends any
 * gesture on them and, by default, hides them from the public queries. A lock clears when its slot
 * goes down again or becomes disabled.
 */
using UnityEngine;
using System.Collections.Generic;

namespace zenvitra
{
	public class InputManager : Singleton<InputManager>
	{
		/// <summary>
		/// Per-slot record. oldPosition keeps the positions of the last three frames, newest first,
		/// and the (-1,-1) sentinel marks a frame with no position; oldStatus is the previous
		/// frame's status.
		/// </summary>
		private class TapStatus{
			public Vector2 startPosition;
			public Vector2[] oldPosition;
			public Vector2 position;
			public Vector2 swipe;
			public FlickStatus flickStatus;
			public InputStatus oldStatus;
			public InputStatus status;
			public bool controlLock;
			
			public TapStatus() {
				position = mDefaultPosition;
				oldPosition = new Vector2[3];
				for( int i=0;i<oldPosition.Length;i++ ) {
					oldPosition[i] = mDefaultPosition;
				}
				swipe = mDefaultPosition;
				flickStatus = FlickStatus.none;
				oldStatus = InputStatus.disable;
				status = InputStatus.disable;
				controlLock = false;
			}
		}
		/// <summary>
		/// Sentinel meaning no position; a slot whose position still equals it after UpdateTouch
		/// had no touch this frame.
		/// </summary>
		static Vector2 mDefaultPosition = -Vector2.one;
		[SerializeField]
		float FlickThreshold = 30.0f;
		public static readonly int DISABLE_ID = -1;
		/// <summary>
		/// Slot count created in Awake. Every loop indexes mTap from 0 to MAX_INPUT-1 and touches
		/// with a higher fingerId are ignored, so this must not be raised after Awake.
		/// </summary>
		public int MAX_INPUT = 3;

		Dictionary<int, TapStatus> mTap = new Dictionary<int, TapStatus>();

		private bool mIsFlicked;

		void Awake()
		{
			if( this != I )
			{
				Debug.Log("InputManager.cs Awake() : InputManager is already instantiated.");
				Destroy( this.gameObject );
				return;
			}
			DontDestroyOnLoad( this.gameObject );

			for( int i=0;i<MAX_INPUT;i++ ) {
				TapStatus t = new TapStatus();
				mTap.Add( i, t );
			}
		}
		
		/// <summary>
		/// The order is required: UpdateStatus needs the positions UpdateTouch wrote, UpdateFlick
		/// needs the new states, and UpdateGesture checks the locks UpdatePinch set in the same
		/// frame.
		/// </summary>
		void Update()
		{
			ResetValues();
			UpdateTouch();
			UpdateStatus();
			UpdateFlick();
			UpdatePinch();
			UpdateGesture();
		}

		void ResetValues()
		{
			for( int i=0;i<MAX_INPUT;i++ ) {
				// Movement between the previous two frames (last frame's position minus the one
				// before), so getFrameSwipe lags one frame behind the live touch.
				mTap[i].swipe = mTap[i].position-mTap[i].oldPosition[0];
				for( int j=mTap[i].oldPosition.Length-1;j>0;j-- ) {
					mTap[i].oldPosition[j] = mTap[i].oldPosition[j-1];
				}
				mTap[i].oldPosition[0] = mTap[i].position;
				// Cleared so that UpdateStatus can tell whether UpdateTouch saw this finger this
				// frame.
				mTap[i].position = mDefaultPosition;
				mTap[i].oldStatus = mTap[i].status;
			}

			// The flick flag is true only in the frame a flick is detected.
			mIsFlicked = false;
		}

		void UpdateTouch()
		{
			if( Input.touches.Length>0 ) {
				foreach( Touch t in Input.touches ) {
					// A finger id past the slots is skipped; the touches after it are still read.
					if( t.fingerId>=MAX_INPUT ) {
						continue;
					}
					mTap[t.fingerId].position = t.position;
					// status still holds last frame's value here, so startPosition is taken only
					// in the frame a finger first appears.
					if( !( mTap[t.fingerId].status == InputStatus.stay || mTap[t.fingerId].status == InputStatus.down ) ) {
						mTap[t.fingerId].startPosition = t.position;
					}
				}
			}
		}

		void UpdateStatus()
		{
			for( int i=0;i<MAX_INPUT;i++ ) {
				// No touch after down or stay gives up, with position restored to the last seen
				// point; no touch otherwise gives disable; a touch after down or stay gives stay;
				// otherwise down. A touch held two frames and lifted goes down, stay, up, disable.
				if( mTap[i].position == mDefaultPosition ) {
					if( mTap[i].oldStatus == InputStatus.down || mTap[i].oldStatus == InputStatus.stay ) {
						mTap[i].status = InputStatus.up;
						mTap[i].position = mTap[i].oldPosition[0];
					} else {
						mTap[i].status = InputStatus.disable;
						mTap[i].controlLock = false;
					}
				} else {
					if( mTap[i].oldStatus == InputStatus.down || mTap[i].oldStatus == InputStatus.stay ) {
						mTap[i].status = InputStatus.stay;
					} else {
						mTap[i].status = InputStatus.down;
						// A new touch clears the history, so a flick is never measured against
						// points from an earlier touch.
						for( int j=0;j<mTap[i].oldPosition.Length;j++ ) {
							mTap[i].oldPosition[j] = mDefaultPosition;
						}
						mTap[i].controlLock = false;
					}
				}
			}
		}

		void UpdateFlick()
		{
			for( int i=0;i<MAX_INPUT;i++ ) {
				if( mTap[i].status == InputStatus.up ) {
					// The oldest entry is only valid when the finger was present for at least
					// three frames (down plus two stays) before release. Otherwise flickStatus
					// stays none, as the previous frame's else branch set it.
					if( mTap[i].oldPosition[mTap[i].oldPosition.Length-1] != mDefaultPosition ) {
						// Spans the last two frame steps: the last seen point minus the point two
						// frames earlier. Example: (10, -40) has length about 41.2, which is at
						// least the default threshold of 30, and |y| > |x| with y < 0, so the
						// flick is down.
						Vector2 dir = mTap[i].position - mTap[i].oldPosition[mTap[i].oldPosition.Length-1];
						if( dir.magnitude >= FlickThreshold ) {
							mIsFlicked = true;
							// Equal |x| and |y| fall to the horizontal branch.
							if( Mathf.Abs(dir.y) > Mathf.Abs(dir.x) ) {
								if( dir.y > 0 ) {
									mTap[i].flickStatus = FlickStatus.up;
								} else {
									mTap[i].flickStatus = FlickStatus.down;
								}
							} else {
								if( dir.x > 0 ) {
									mTap[i].flickStatus = FlickStatus.right;
								} else {
									mTap[i].flickStatus = FlickStatus.left;
								}
							}
						} else {
							mTap[i].flickStatus = FlickStatus.none;
						}
					}
				} else {
					mTap[i].flickStatus = FlickStatus.none;
				}
			}
		}

		private int mPinchFingerA = DISABLE_ID;
		private int mPinchFingerB = DISABLE_ID;
		/// <summary>
		/// Lowest slot that is in stay, unlocked and not the slot passed in, or DISABLE_ID; passing
		/// the partner's slot keeps the two pinch fingers distinct.
		/// </summary>
		private int getPinchFinger( int used )
		{
			for( int i=0;i<MAX_INPUT;i++ ) {
				if( i != used ) {
					if( mTap[i].controlLock == false ) {
						if( mTap[i].status == InputStatus.stay ) {
							return i;
						}
					}
				}
			}
			return DISABLE_ID;
		}
		
		float mPinchDistance;
		private bool mIsPinched;
		/// <summary>
		/// Drops a pinch finger that left stay; otherwise picks two unlocked stay fingers and locks
		/// both. A slot already chosen that has since been locked, such as the leftover finger of
		/// an ended pinch, which keeps its lock until it lifts, is given up instead, so that finger
		/// never joins a new pinch.
		/// </summary>
		void UpdatePinch()
		{
			if( mIsPinched ) {
				if( mPinchFingerA != DISABLE_ID ) {
					if( mTap[mPinchFingerA].status != InputStatus.stay ) {
						mPinchFingerA = DISABLE_ID;
						mIsPinched = false;
					}
				}
				if( mPinchFingerB != DISABLE_ID ) {
					if( mTap[mPinchFingerB].status != InputStatus.stay ) {
						mPinchFingerB = DISABLE_ID;
						mIsPinched = false;
					}
				}
			}

			if( mIsPinched == false ) {
				if( mPinchFingerA == DISABLE_ID ) {
					mPinchFingerA = getPinchFinger( mPinchFingerB );
					if( mPinchFingerA == DISABLE_ID ) {
						mPinchDistance = 0.0f;
						mIsPinched = false;
						return;
					}
				} else {
					if( mTap[mPinchFingerA].controlLock == true ) {
						mPinchFingerA = DISABLE_ID;
						mIsPinched = false;
						mPinchDistance = 0.0f;
						return;
					}
				}
				if( mPinchFingerB == DISABLE_ID ) {
					mPinchFingerB = getPinchFinger( mPinchFingerA );
					if( mPinchFingerB == DISABLE_ID ) {
						mPinchDistance = 0.0f;
						mIsPinched = false;
						return;
					}
				} else {
					if( mTap[mPinchFingerB].controlLock == true ) {
						mPinchFingerB = DISABLE_ID;
						mIsPinched = false;
						mPinchDistance = 0.0f;
						return;
					}
				}
			} 
			
			if( mIsPinched == false ) {
				mTap[mPinchFingerA].controlLock = true;
				mTap[mPinchFingerB].controlLock = true;
				mIsPinched = true;
			}
			
			// oldPosition[0] is last frame's point, which is valid because both slots were already
			// in stay.
			float mDistanceOld = ( mTap[mPinchFingerA].oldPosition[0]-mTap[mPinchFingerB].oldPosition[0] ).magnitude;
			float mDistanceNow = ( mTap[mPinchFingerA].position-mTap[mPinchFingerB].position ).magnitude;
			// Positive when the fingers spread, negative when they close: 100 apart last frame and
			// 110 now gives 10.
			mPinchDistance = mDistanceNow - mDistanceOld;
		}

		int mGestureFinger = DISABLE_ID;
		string mGestureCommand = string.Empty;
		string mActiveGestureCommand = string.Empty;
		Vector2 mGestureStartPosition = mDefaultPosition;
		GestureStatus mLastGesture = GestureStatus.none;
		/// <summary>
		/// Minimum movement from the stroke anchor, in screen pixels, before a stroke letter is
		/// considered.
		/// </summary>
		float mGestureThreshold = 20.0f;
		bool mIsGesture;
		bool mIsGestureActivated;
		void ResetGesture()
		{
			mGestureFinger = DISABLE_ID;
			mIsGesture = false;
			mGestureCommand = string.Empty;
			mGestureStartPosition = mDefaultPosition;
			mLastGesture = GestureStatus.none;
		}

		/// <summary>
		/// Follows one unlocked held finger and spells its path as l, r, u, d, one letter per
		/// stroke of at least mGestureThreshold; on release the command is published for one frame.
		/// Example: dragging 25 left, 25 left again, then 30 up gives "lu".
		/// </summary>
		void UpdateGesture()
		{
			// Clears the previous frame's result, so isGestured is true for one frame only.
			if( mIsGestureActivated ) {
				mIsGestureActivated = false;
				mActiveGestureCommand = string.Empty;
			}

			if( mGestureFinger == DISABLE_ID ) {
				for( int i=0;i<MAX_INPUT;i++ ) {
					if( mTap[i].controlLock == false ) {
						if( mTap[i].status == InputStatus.stay ) {
							ResetGesture();
							mGestureFinger = i;
							mGestureStartPosition = mTap[i].position;
							mIsGesture = true;
							break;
						}
					}
				}
			} else {
				// A lock, from a pinch or from setLock, cancels the gesture without publishing it.
				if( mTap[mGestureFinger].controlLock == true ) {
					ResetGesture();
					return;
				}
				if( mIsPinched ) {
					if( mPinchFingerA == mGestureFinger || mPinchFingerB == mGestureFinger ) {
						ResetGesture();
						return;
					}
				}
				// Release publishes whatever was spelled, even an empty command if the finger
				// never moved far enough.
				if( mTap[mGestureFinger].status == InputStatus.up ) {
					mIsGestureActivated = true;
					mActiveGestureCommand = mGestureCommand;
					ResetGesture();
					return;
				}

				Vector2 dir = mTap[mGestureFinger].position - mGestureStartPosition;
				if( dir.magnitude >= mGestureThreshold ) {
					mGestureStartPosition = mTap[mGestureFinger].position;
					// Ties between |x| and |y| count as vertical here, unlike in UpdateFlick.
					if( Mathf.Abs(dir.x) > Mathf.Abs(dir.y) ) {
						if( dir.x < 0 ) {
							// Repeating the last direction adds nothing, but the anchor has
							// already moved, so a long drag one way gives a single letter.
							if( mLastGesture == GestureStatus.left ) {
								return;
							}
							mLastGesture = GestureStatus.left;
							mGestureCommand = mGestureCommand + "l";
						} else {
							if( mLastGesture == GestureStatus.right ) {
								return;
							}
							mLastGesture = GestureStatus.right;
							mGestureCommand = mGestureCommand + "r";
						}
					} else {
						if( dir.y < 0 ) {
							if( mLastGesture == GestureStatus.down ) {
								return;
							}
							mLastGesture = GestureStatus.down;
							mGestureCommand = mGestureCommand + "d";
						} else {
							if( mLastGesture == GestureStatus.up ) {
								return;
							}
							mLastGesture = GestureStatus.up;
							mGestureCommand = mGestureCommand + "u";
						}
					}
				}
			}
		}

		/// <summary>
		/// True if any slot is down or stay; locked slots count only when useLockedFinger is true.
		/// </summary>
		public bool isTouch( bool useLockedFinger = false )
		{
			for( int i=0;i<MAX_INPUT;i++ ) {
				if( useLockedFinger == false && mTap[i].controlLock == true ) {
					continue;
				}
				if( mTap[i].status != InputStatus.disable && mTap[i].status != InputStatus.up ) {
					return true;
				}
			}
			return false;
		}

		public bool isTouchDown( bool useLockedFinger = false )
		{
			for( int i=0;i<MAX_INPUT;i++ ) {
				if( useLockedFinger == false && mTap[i].controlLock == true ) {
					continue;
				}
				if( mTap[i].status == InputStatus.down ) {
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// The slot index is stored in z, so callers can pass it back to the per-finger methods.
		/// </summary>
		public Vector3[] getTouches( bool useLockedFinger = false )
		{
			List<Vector3> result = new List<Vector3>();
			for( int i=0;i<MAX_INPUT;i++ ) {
				if( useLockedFinger == false && mTap[i].controlLock == true ) {
					continue;
				}
				if( mTap[i].status != InputStatus.disable && mTap[i].status != InputStatus.up ) {
					Vector3 pos = mTap[i].position;
					pos.z = i;
					result.Add( pos );
				}
			}
			
			return result.ToArray();
		}

		public Vector3[] getTouches( InputStatus stat, bool useLockedFinger = false )
		{
			List<Vector3> result = new List<Vector3>();
			for( int i=0;i<MAX_INPUT;i++ ) {
				if( useLockedFinger == false && mTap[i].controlLock == true ) {
					continue;
				}
				if( mTap[i].status == stat ) {
					Vector3 pos = mTap[i].position;
					pos.z = i;
					result.Add( pos );
				}
			}
			
			return result.ToArray();
		}
		
		/// <summary>
		/// Unknown ids give the (-1,-1) sentinel; a slot released this frame gives its last seen
		/// point.
		/// </summary>
		public Vector2 getTouch( int fingerID )
		{
			if( mTap.ContainsKey(fingerID) == false ) {
				return mDefaultPosition;
			}

			if( mTap[fingerID].status == InputStatus.up ) {
				return mTap[fingerID].oldPosition[0];
			}
			return mTap[fingerID].position;
		}
		public InputStatus getStatus( int fingerID )
		{
			if( mTap.ContainsKey(fingerID) == false ) {
				return InputStatus.disable;
			}
			return mTap[fingerID].status;
		}
		public bool isDown( int fingerID )
		{
			if( mTap.ContainsKey(fingerID) == false ) {
				return false;
			}
			return mTap[fingerID].status == InputStatus.down ? true : false;
		}
		public bool isUp( int fingerID )
		{
			if( mTap.ContainsKey(fingerID) == false ) {
				return false;
			}
			return mTap[fingerID].status == InputStatus.up ? true : false;
		}
		/// <summary>
		/// True for down as well as stay, so it covers the whole time the finger touches.
		/// </summary>
		public bool isStay( int fingerID )
		{
			if( mTap.ContainsKey(fingerID) == false ) {
				return false;
			}
			return ( mTap[fingerID].status == InputStatus.down || mTap[fingerID].status == InputStatus.stay ) ? true : false;
		}		
		
		public bool isFlicked()
		{
			return mIsFlicked;
		}
		public bool isFlicked( int fingerID )
		{
			if( mTap.ContainsKey(fingerID) == false ) {
				return false;
			}
			if( mTap[fingerID].flickStatus != FlickStatus.none ) {
				return true;
			}
			return false;
		}
		public bool isFlickedInRect( Rect field, bool intersectAtStart = true, bool intersectAtEnd = false )
		{
			for( int i=0;i<MAX_INPUT;i++ ) {
				if( isFlickedInRect( field, i, intersectAtStart, intersectAtEnd ) ) {
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// With the defaults only the flick's start point must lie in field; intersectAtEnd also
		/// tests the release point, and with both false any flick passes.
		/// </summary>
		public bool isFlickedInRect( Rect field, int fingerID, bool intersectAtStart = true, bool intersectAtEnd = false )
		{
			if( mTap.ContainsKey(fingerID) == false ) {
				return false;
			}
			if( mTap[fingerID].flickStatus == FlickStatus.none ) {
				return false;
			}
			// Start and end are both tested in GUI camera world space.
			if( intersectAtStart && field.Contains( Singleton<GUICameraManager>.I.camera.ScreenToWorldPoint(mTap[fingerID].startPosition) )==false ) {
				return false;
			}
			if( intersectAtEnd && field.Contains( Singleton<GUICameraManager>.I.camera.ScreenToWorldPoint(mTap[fingerID].position) )==false ) {
				return false;
			}
			return true;
		}

		public FlickStatus getFlick()
		{
			for( int i=0;i<MAX_INPUT;i++ ) {
				if( mTap[i].flickStatus != FlickStatus.none ) {
					return mTap[i].flickStatus;
				}
			}
			return FlickStatus.none;
		}
		public FlickStatus getFlick( int fingerID )
		{
			if( mTap.ContainsKey(fingerID) == false ) {
				return FlickStatus.none;
			}
			return mTap[fingerID].flickStatus;
		}

		public int getFlickedInRect( Rect field, bool intersectAtStart = true, bool intersectAtEnd = false )
		{
			for( int i=0;i<MAX_INPUT;i++ ) {
				if( isFlickedInRect( field, i, intersectAtStart, intersectAtEnd ) ) {
					return i;
				}
			}
			return DISABLE_ID;
		}

		public Vector2 getFrameSwipe( int fingerID )
		{
			if( mTap.ContainsKey(fingerID) == false ) {
				return Vector2.zero;
			}
			return mTap[fingerID].swipe;
		}
		/// <summary>
		/// Total movement since the finger first touched; on the release frame position is the last
		/// seen point.
		/// </summary>
		public Vector2 getSwipe( int fingerID )
		{
			if( mTap.ContainsKey(fingerID) == false ) {
				return Vector2.zero;
			}

			return mTap[fingerID].position - mTap[fingerID].startPosition;
		}

		/// <summary>
		/// Locked slots are skipped by pinch and gesture detection and by queries that use the
		/// default useLockedFinger. UpdateStatus clears the lock when the slot goes down or becomes
		/// disabled, so a lock set on an idle slot is cleared by the next update.
		/// </summary>
		public void setLock( int fingerID, bool flag )
		{
			if( mTap.ContainsKey(fingerID) == false ) {
				return;
			}
			mTap[fingerID].controlLock = flag;
		}

		public float getPinch()
		{
			return mPinchDistance;
		}

		public bool isGestured()
		{
			return mIsGestureActivated;
		}

		public bool isGesturing()
		{
			return mIsGesture;
		}

		/// <summary>
		/// Finished command, set in the frame isGestured is true and cleared again in the next
		/// update.
		/// </summary>
		public string getGesturedCommand()
		{
			return mActiveGestureCommand;
		}
		
		public string getGesturingCommand()
		{
			return mGestureCommand;
		}
	}
}
