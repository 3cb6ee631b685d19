/*
 * Moves a kinematic-style lift back and forth between two points on a timed four-phase cycle: GO,
 * ARRIVE, RETURN, HOME. Start derives the two end points from the object's axes and places the
 * lift at the point that matches the initial status. Each FixedUpdate advances one GameTimer,
 * moves the rigidbody by MovePosition along an AnimationCurve while travelling, and holds it at
 * the end point while waiting. When the timer expires, the status moves on and the timer gets the
 * next phase's duration. While isBuried, the timer runs backwards and no phase change happens
 * until ReverseTimer finishes.
 */
using UnityEngine;

namespace zenvitra
{
    public class LiftAuto : GimmickAuto
    {
        public enum DIRECTION
        {
            X,
            Y,
            Z
        }
        /// <summary>
        /// Cycle order: GO to ARRIVE to RETURN to HOME and back to GO.
        /// </summary>
        public enum STATUS
        {
            GO,
            ARRIVE,
            RETURN,
            HOME
        }

        [Header("進行方向")]
        [SerializeField]
        private DIRECTION MoveDirection;

        [SerializeField]
        [Header("最大稼働範囲")]
        private float MaxMoveLimit;

        [SerializeField]
        [Header("最小稼働範囲")]
        private float MinMoveLimit;

        [Header("行きにかかる時間")]
        [SerializeField]
        private float GoTime = 2.0f;

        [SerializeField]
        [Header("到着点待機時間")]
        private float ArrivedTime = 1.0f;

        [SerializeField]
        [Header("帰りにかかる時間")]
        private float ReturnTime = 2.0f;

        [Header("開始点待機時間")]
        [SerializeField]
        private float HomedTime = 1.0f;

        [Header("行き挙動")]
        [SerializeField]
        private AnimationCurve GoCurve;

        [Header("帰り挙動")]
        [SerializeField]
        private AnimationCurve ReturnCurve;

        /// <summary>
        /// Picks both the starting phase and the starting point; see the switch in Start.
        /// </summary>
        [SerializeField]
        [Header("初期ステータス")]
        private STATUS Status;
                
        [Header("-----------------------")]
        [Header("Gizmos設定")]
        [SerializeField]
        private Color GizmosColor = Color.white;

        /// <summary>
        /// One timer is shared by all phases; its mTimeLimit is swapped on each transition.
        /// </summary>
        private GameTimer mTimer = new GameTimer();

        /// <summary>
        /// Filled in Start from the object's own axes; they stay fixed afterwards even if the
        /// object moves.
        /// </summary>
        private Vector3 mStartPos = Vector3.zero;
        private Vector3 mEndPos = Vector3.zero;

        /// <summary>
        /// In the stage select scene only this component is removed, so the lift stays put.
        /// </summary>
        void Awake()
        {
            if (Application.loadedLevelName == "zenvitra_stageselect")
            {
                Destroy(this);
                return;
            }
        }

        // Use this for initialization
        void Start()
        {
            base.Start();

            // The start point is MinMoveLimit behind the placed position and the end point is
            // MaxMoveLimit ahead of it along the chosen local axis. For Y with Min 1 and Max 3,
            // the lift travels 4 units, from 1 below to 3 above.
            switch (MoveDirection)
            {
                case DIRECTION.X:
                    mStartPos = transform.position - (transform.right * MinMoveLimit);
                    mEndPos = transform.position + (transform.right * MaxMoveLimit);
                    break;
                case DIRECTION.Y:
                    mStartPos = transform.position - (transform.up * MinMoveLimit);
                    mEndPos = transform.position + (transform.up * MaxMoveLimit);
                    break;
                case DIRECTION.Z:
                    mStartPos = transform.position - (transform.forward * MinMoveLimit);
                    mEndPos = transform.position + (transform.forward * MaxMoveLimit);
                    break;
                default:
                    Debug.LogError("LiftAuto.cs Start : Undefined direction detected!");
                    break;
            }

            // GO and HOME begin at the start point, ARRIVE and RETURN at the end point, and the
            // timer gets that phase's duration.
            switch (Status)
            {
                case STATUS.GO:
                    mTimer.mTimeLimit = GoTime;
                    transform.position = mStartPos;
                    break;
                case STATUS.ARRIVE:
                    mTimer.mTimeLimit = ArrivedTime;
                    transform.position = mEndPos;
                    break;
                case STATUS.RETURN:
                    mTimer.mTimeLimit = ReturnTime;
                    transform.position = mEndPos;
                    break;
                case STATUS.HOME:
                    mTimer.mTimeLimit = HomedTime;
                    transform.position = mStartPos;
                    break;
            }
        }

        void FixedUpdate()
        {
            base.FixedUpdate();
            if (!isEnabled)
            {
                return;
            }

            bool isTimeUp = false;

            // While buried, the timer is rewound and isTimeUp stays false, so the current phase is
            // kept and the lift retraces its path until ReverseTimer completes.
            if (isBuried)
            {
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

            //ステート更新
            switch (Status)
            {
                case STATUS.GO:
                    if (isTimeUp)
                    {
                        Status = STATUS.ARRIVE;
                        mTimer.mTimeLimit = ArrivedTime;
                    }
                    else
                    {
                        // Lerp clamps its factor to 0..1, so curve output 0 gives mStartPos, 1
                        // gives mEndPos, and 0.5 gives the midpoint.
                        mRigidbody.MovePosition(Vector3.Lerp(mStartPos, mEndPos, GoCurve.Evaluate(mTimer.mTimeRate)));
                    }
                    break;
                case STATUS.ARRIVE:
                    // The end point is reasserted every step so the lift holds still while
                    // waiting.
                    mRigidbody.MovePosition(mEndPos);
                    if (isTimeUp)
                    {
                        Status = STATUS.RETURN;
                        mTimer.mTimeLimit = ReturnTime;
                    }
                    break;
                case STATUS.RETURN:
                    if (isTimeUp)
                    {
                        Status = STATUS.HOME;
                        mTimer.mTimeLimit = HomedTime;
                    }
                    else
                    {
                        mRigidbody.MovePosition(Vector3.Lerp(mEndPos, mStartPos, ReturnCurve.Evaluate(mTimer.mTimeRate)));
                    }
                    break;
                case STATUS.HOME:
                    mRigidbody.MovePosition(mStartPos);
                    if (isTimeUp)
                    {
                        Status = STATUS.GO;
                        mTimer.mTimeLimit = GoTime;
                    }
                    break;
            }

            // The elapsed count is zeroed after any transition so the new phase is timed from the
            // start.
            if (isTimeUp)
            {
                mTimer.mTimeCnt = 0;
            }

            // Called last so that it sees the position requested in this step.
            LateFixedUpdate();
        }
    }
}
