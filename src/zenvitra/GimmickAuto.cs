/*
 * Base for gimmicks that run on their own after a start delay. FixedUpdate counts OffsetTime down
 * and sets isEnabled once it has run out. OnBuried sets isBuried once, resets the reverse timer
 * and forwards OnBuried to each GimmickAuto under the linked parent object. LateFixedUpdate stores
 * the position change since the previous recording in DeltaMovement.
 */
using UnityEngine;

namespace zenvitra
{
    [System.Serializable]
    [RequireComponent(typeof(Rigidbody))]
    public class GimmickAuto : Gimmick
    {
        [SerializeField, Header("開始時間オフセット")]
        protected float OffsetTime;
        [SerializeField, Header("連携用親オブジェクト")]
        private GameObject ParentObject;
        /// <summary>
        /// The objects of every GimmickAuto under ParentObject, including this one when it sits
        /// there. Stays null when there is no parent object.
        /// </summary>
        private GameObject[] Partner;

        [HideInInspector]
        public bool isEnabled = false;
        protected bool isBuried = false;

        protected Rigidbody mRigidbody;

        protected GameTimer ReverseTimer = new GameTimer();
        [HideInInspector]
        public Vector3 DeltaMovement = Vector3.zero;
        private Vector3 mPosition = Vector3.zero;
        private Vector3 mOldPosition = Vector3.zero;

        // Use this for initialization
        protected void Start()
        {
            mRigidbody = transform.GetComponent<Rigidbody>();
            ReverseTimer.mTimeLimit = 1f;
            if (ParentObject != null)
            {
                GimmickAuto[] p = ParentObject.GetComponentsInChildren<GimmickAuto>();
                Partner = new GameObject[p.Length];
                for (int i = 0; i < p.Length; i++)
                {
                    Partner[i] = p[i].gameObject;
                }
            }

            mPosition = mOldPosition = transform.position;
        }

        protected void FixedUpdate()
        {
            // mPosition still holds the value LateFixedUpdate last recorded, so DeltaMovement
            // measures movement since that point.
            mOldPosition = mPosition;
            if (OffsetTime > 0f)
            {
                OffsetTime -= Time.deltaTime;
                isEnabled = false;
            }
            else
            {
                isEnabled = true;
            }
        }

        protected void LateFixedUpdate()
        {
            mPosition = transform.position;
            DeltaMovement = mPosition - mOldPosition;
        }

        /// <summary>
        /// The isBuried guard stops partners, or this object itself, from looping when the message
        /// is forwarded back; only the first call does any work.
        /// </summary>
        public void OnBuried()
        {
            if (isBuried)
            {
                return;
            }
            isBuried = true;
            ReverseTimer.mTimeCnt = 0f;

            if (ParentObject == null)
            {
                return;
            }

            foreach (var i in Partner)
            {
                i.SendMessage("OnBuried");
            }
        }
    }
}
