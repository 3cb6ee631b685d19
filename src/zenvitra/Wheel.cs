/*
 * Carries the cart along with moving gimmicks under its wheels. Each wheel raycasts down for a
 * GimmickAuto on the NotCollisionGimmick layer and keeps that gimmick's DeltaMovement, or zero if
 * none is found. In each PLAY physics step, a wheel moves the player and the cargo by that amount
 * only when its partner has not already done so and reports the same movement, so the pair shifts
 * the cart at most once per step.
 */
using UnityEngine;

namespace zenvitra
{
	public class Wheel : MonoBehaviour
	{
        [SerializeField]
        private GameObject mPlayer;
        private Rigidbody mParentRigidbody;
        private Transform mParentTransform;
    
        [SerializeField]
        private Wheel mPartner;
        private Vector3 mOldVelocity;

        // ギミック槍音
        private int mMask = 0;

        // レイ
        private float mRayLength;
        private bool mIsPositionUpdated;
    
        // Use this for initialization
        void Start () {
            // マスク
            mMask += (1 << LayerManager.I.getLayerIndex( "NotCollisionGimmick" ));

            // セット
            this.mParentRigidbody = mPlayer.rigidbody;
            this.mParentTransform = mPlayer.transform;
        
            // レイ距離
            WheelCollider wheel = this.transform.GetComponent<WheelCollider>();
            // Reaches 0.1 units past the wheel's radius, so a surface just below the wheel still
            // counts as touched.
            this.mRayLength = wheel.radius + 0.1f;
        }
    
        void FixedUpdate()
        {
            if(Singleton<StageManager>.I.getNowStageState() != STAGE_STATE.PLAY)
            {
                return;
            }
            mIsPositionUpdated = false;
        
            // 触れている移動床が無い
            UpdateTouchedVelocity();
            // The wheel that runs first in a step reads its partner's flag and movement as they
            // were left in the previous step.
            if(!this.mPartner.isUpdated() && this.mPartner.getVelocity() == this.mOldVelocity)
            {
                // The stored value is a per-step displacement, not a speed, so it is added to the
                // position without scaling by time.
                this.mParentRigidbody.MovePosition(this.mParentTransform.position + this.mOldVelocity);
                Cargo.ForceMove( this.mOldVelocity );
                this.mIsPositionUpdated = true;
            }
        }
    
        // 触っている床の更新
        void UpdateTouchedVelocity()
        {
            Vector3 d = -this.transform.up;
            Vector3 p = this.transform.position;
            RaycastHit hit;
            if(Physics.Raycast( p, d, out hit, mRayLength, mMask))
            {
                GimmickAuto scr = hit.collider.gameObject.GetComponent<GimmickAuto>();
                if(scr != null)
                {
                    mOldVelocity = scr.DeltaMovement;
                    return;
                }
            }
		
            mOldVelocity = Vector3.zero;
        }
    
        // ベロシティの取得
        public Vector3 getVelocity( )
        {
            return mOldVelocity;
        }

        // 面倒くさいので、アップデートしたかどうかを持つ
        public bool isUpdated()
        {
            return this.mIsPositionUpdated;
        }
    }
}
