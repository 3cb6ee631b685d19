/*
 * Drives a hinged floor through a timed open and close cycle relative to its parent's rotation.
 * Start places the floor at its initial angle, picks the first state and caches the parent
 * transform. Each FixedUpdate advances one GameTimer and applies the angle for the current state
 * through MoveRotation. The angle is the parent's Euler angles plus a Z angle between
 * CloseRotation and OpenRotation, shaped by MoveCurve. While isBuried, the timer runs backwards
 * and no state changes until ReverseTimer finishes.
 */
using UnityEngine;

namespace zenvitra
{
    [RequireComponent(typeof(HingeJoint))]
    public class RotateFloorAuto : GimmickAuto
    {
        /// <summary>
        /// Cycle order: CLOSE to OPENING to OPEN to CLOSING and back to CLOSE.
        /// </summary>
        private enum STAT
        {
            OPEN,
            CLOSING,
            CLOSE,
            OPENING
        }

        [Range(-360, 360)]
        [Header("閉状態での角度 (-360 ~ 360)")]
        [SerializeField]
        private float CloseRotation;

        [Range(-360, 360)]
        [Header("開状態での角度 (-360 ~ 360)")]
        [SerializeField]
        private float OpenRotation;

        [SerializeField]
        [Header("初期状態を閉にする")]
        private bool isDefaultClose = true;

        [Header("開閉の挙動")]
        [SerializeField]
        private AnimationCurve MoveCurve;

        [Header("開にかかる時間")]
        [Tooltip("MovementTime秒で開動作を終了する")]
        [SerializeField]
        private float OpenTime = 2.0f;

        /// <summary>
        /// When set, closing plays MoveCurve in reverse instead of running it forward from the open
        /// angle.
        /// </summary>
        [Header("閉まるときに挙動を逆転させる")]
        [SerializeField]
        private bool isInverseMovementAtClose;

        [Header("閉にかかる時間")]
        [Tooltip("MovementTime秒で閉動作を終了する")]
        [SerializeField]
        private float CloseTime = 2.0f;

        [SerializeField]
        [Header("開状態での待ち時間")]
        private float OpenWaitTime = 1.0f;

        [SerializeField]
        [Header("閉状態での待ち時間")]
        private float CloseWaitTime = 1.0f;

        [Header("-----------------------")]
        [Header("Gizmos設定")]
        [SerializeField]
        private float DefaultRotation = 180.0f;

        [SerializeField]
        private float DefaultLength = 5.0f;

        [SerializeField]
        private Color GizmosColor = Color.white;

        [SerializeField]
        private int GizmosDetail = 20;

        [SerializeField]
        private Color DefaultRotationColor = Color.white;

        /// <summary>
        /// One timer is shared by all states; each transition sets the next duration and resets it.
        /// </summary>
        private GameTimer mTimer = new GameTimer();
        private STAT mStat = STAT.CLOSE;
        /// <summary>
        /// Every target rotation is built on the parent's Euler angles, so the parent must exist
        /// before the first FixedUpdate.
        /// </summary>
        private Transform mParentTrans;

        // Use this for initialization
        void Start()
        {
            base.Start();
            if (isDefaultClose)
            {
                // The angle scales the object's forward vector; for an unrotated object this gives
                // (0, 0, CloseRotation).
                transform.localEulerAngles = transform.forward * CloseRotation;
                mTimer.mTimeLimit = CloseWaitTime;
                mStat = STAT.CLOSE;
            }
            else
            {
                transform.localEulerAngles = transform.forward * OpenRotation;
                mTimer.mTimeLimit = OpenWaitTime;
                mStat = STAT.OPEN;
            }

            if (transform.parent == null)
            {
                Debug.LogError("RotateFloorAuto.cs Start : Parent object is not found!");
            }
            else
            {
                mParentTrans = transform.parent;
            }
        }

        void FixedUpdate()
        {
            base.FixedUpdate();
            if (!isEnabled)
            {
                return;
            }

            bool isTimeUp;
            // While buried, isTimeUp is forced false so the state holds and the timer runs back
            // until ReverseTimer completes.
            if (isBuried)
            {
                isTimeUp = false;
                mTimer.inverseUpdate();
                if (ReverseTimer.update())
                {
                    isBuried = false;
                }
            }
            else
            {
                isTimeUp = mTimer.update();
            }

            //ステータス管理はこちらで行う
            switch (mStat)
            {
                // The closed pose is reapplied every step. When the wait ends, OPENING starts from
                // a reset timer.
                case STAT.CLOSE:
                    if (isTimeUp)
                    {
                        mStat = STAT.OPENING;
                        mTimer.mTimeLimit = OpenTime;
                        mTimer.reset();
                    }
                    //角度更新
                    Quaternion WorkRotate;

                    // With inverse closing, the closing runs the opening curve backwards, so the
                    // closed pose is where the opening starts and matches the end of CLOSING.
                    if (isInverseMovementAtClose)
                    {
                        WorkRotate = Quaternion.Euler(mParentTrans.eulerAngles + Vector3.forward * (CloseRotation + MoveCurve.Evaluate(0.0f) * (OpenRotation - CloseRotation)));
                    }
                    else
                    {
                        // With Close 0, Open 90 and a linear curve from 0 to 1, this gives 90 + 1
                        // * -90 = 0. The inverse branch also gives 0 + 0 * 90 = 0.
                        WorkRotate = Quaternion.Euler(mParentTrans.eulerAngles + Vector3.forward * (OpenRotation + MoveCurve.Evaluate(1.0f) * (CloseRotation - OpenRotation)));
                    }
                    mRigidbody.MoveRotation(WorkRotate);
                    break;
                case STAT.OPENING:
                    // The angle is CloseRotation + curve(rate) * span. With Close 0, Open 90, a
                    // linear curve and rate 0.5, the target is 45 degrees about Z on top of the
                    // parent's rotation.
                    float WorkRotateSpace = OpenRotation - CloseRotation;
                    // On time up the state and timer switch to OPEN, which applies the open pose
                    // from the next step on.
                    if (isTimeUp)
                    {
                        mStat = STAT.OPEN;
                        WorkRotate = Quaternion.Euler(mParentTrans.eulerAngles + Vector3.forward * (CloseRotation + MoveCurve.Evaluate(1.0f) * WorkRotateSpace));
                        mTimer.mTimeLimit = OpenWaitTime;
                        mTimer.reset();
                    }
                    else
                    {
                        WorkRotate = Quaternion.Euler(mParentTrans.eulerAngles + Vector3.forward * (CloseRotation + MoveCurve.Evaluate(mTimer.mTimeRate) * WorkRotateSpace));
                        mRigidbody.MoveRotation(WorkRotate);
                    }
                    break;
                case STAT.OPEN:
                    if (isTimeUp)
                    {
                        mStat = STAT.CLOSING;
                        mTimer.mTimeLimit = CloseTime;
                        mTimer.reset();
                    }
                    //角度更新
                    WorkRotate = Quaternion.Euler(mParentTrans.eulerAngles + Vector3.forward * (OpenRotation + MoveCurve.Evaluate(0.0f) * (CloseRotation - OpenRotation)));
                    mRigidbody.MoveRotation(WorkRotate);
                    break;
                case STAT.CLOSING:
                    // Closing measures from OpenRotation. The inverse option runs the opening curve
                    // from 1 down to 0, measured from CloseRotation, mirroring the opening motion.
                    WorkRotateSpace = CloseRotation - OpenRotation;
                    if (isTimeUp)
                    {
                        mStat = STAT.CLOSE;
                        if (isInverseMovementAtClose)
                        {
                            WorkRotate = Quaternion.Euler(mParentTrans.eulerAngles + Vector3.forward * (CloseRotation - MoveCurve.Evaluate(0.0f) * WorkRotateSpace));
                        }
                        else
                        {
                            WorkRotate = Quaternion.Euler(mParentTrans.eulerAngles + Vector3.forward * (OpenRotation + MoveCurve.Evaluate(1.0f) * WorkRotateSpace));
                        }
                        // The final closed pose is applied in the same step, and then the closed
                        // wait begins.
                        mRigidbody.MoveRotation(WorkRotate);
                        mTimer.mTimeLimit = CloseWaitTime;
                        mTimer.reset();
                    }
                    else
                    {
                        if (isInverseMovementAtClose)
                        {
                            // Running the curve from 1 down to 0 mirrors opening. With Close 0,
                            // Open 90 and rate 0.25, this gives 0 - curve(0.75) * -90. For a
                            // linear curve that is 67.5, the same as the forward branch; the two
                            // differ only for non-linear curves.
                            WorkRotate = Quaternion.Euler(mParentTrans.eulerAngles + Vector3.forward * (CloseRotation - MoveCurve.Evaluate(1.0f - mTimer.mTimeRate) * WorkRotateSpace));
                        }
                        else
                        {
                            WorkRotate = Quaternion.Euler(mParentTrans.eulerAngles + Vector3.forward * (OpenRotation + MoveCurve.Evaluate(mTimer.mTimeRate) * WorkRotateSpace));
                        }
                        mRigidbody.MoveRotation(WorkRotate);
                    }
                    break;
                default:
                    Debug.Log("RotateFloorAuto.cs FixedUpdate : Undefined status detected.");
                    break;
            }
        }
    }
}
