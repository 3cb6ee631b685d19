/*
 * Sets up a physics lift that slides on one axis of its ConfigurableJoint within MoveLimit, and
 * makes partner objects move against it while a player touches it. Start configures the joint
 * axes, anchors and limit, the body's gravity and drag, and builds the layer mask; OnCollisionStay
 * then uses that mask and the lift's current velocity to drive each partner's rigidbody. Start
 * must therefore have run before collisions are handled.
 */
using UnityEngine;

namespace zenvitra
{
    [RequireComponent(typeof(Rigidbody),typeof(ConfigurableJoint))]
	public class Lift : MonoBehaviour
    {
        public enum DIRECTION
        {
            X,
            Y,
            Z
        }
        [Header("進行方向")]
        [SerializeField]
        private DIRECTION MoveDirection;

        [Header("稼働範囲")]
        [SerializeField]
        private float MoveLimit;

        [Header("空気抵抗")]
        [SerializeField]
        private float AirDrag = 3.0f;

        [Range(0.0f,1.0f)]
        [Header("バウンド率")]
        [SerializeField]
        private float Bounce;

        [SerializeField]
        [Header("重力の影響を受ける")]
        private bool IsUseGravity;

        [SerializeField]
        [Header("連動して動くパートナー")]
        private GameObject[] Partner;

        [Header("連動を分散させる")]
        [SerializeField]
        private bool IsSpread;
        
        [Header("-----------------------")]
        [Header("Gizmos設定")]
        [SerializeField]
        private Color GizmosColor = Color.white;

        /// <summary>
        /// Rigidbody and joint are cached once in Start; mParent supplies the anchor position.
        /// </summary>
        private Rigidbody mRigidbody;
        private ConfigurableJoint mCJoint;
        private GameObject mParent;

        /// <summary>
        /// Bit mask with one bit per layer index, filled in Start and tested in OnCollisionStay.
        /// </summary>
        private int layerMask;

        // Use this for initialization
        void Start()
        {
            //親オブジェクトの登録
            if (transform.parent != null)
            {
                mParent = transform.parent.gameObject;
            }
            else
            {
                Debug.LogError("Lift.cs Start : Parent object is not found!");
            }

            //Rigidbodyの参照取得
            mRigidbody = rigidbody;

            //ConfigurableJointの参照取得
            mCJoint = transform.GetComponent<ConfigurableJoint>();

            // Exactly one axis becomes Limited and the other two Locked, so the lift can only
            // slide along the chosen axis.
            switch (MoveDirection)
            {
                case DIRECTION.X:
                    mCJoint.xMotion = ConfigurableJointMotion.Limited;
                    mCJoint.yMotion = ConfigurableJointMotion.Locked;
                    mCJoint.zMotion = ConfigurableJointMotion.Locked;
                    break;
                case DIRECTION.Y:
                    mCJoint.xMotion = ConfigurableJointMotion.Locked;
                    mCJoint.yMotion = ConfigurableJointMotion.Limited;
                    mCJoint.zMotion = ConfigurableJointMotion.Locked;
                    break;
                case DIRECTION.Z:
                    mCJoint.xMotion = ConfigurableJointMotion.Locked;
                    mCJoint.yMotion = ConfigurableJointMotion.Locked;
                    mCJoint.zMotion = ConfigurableJointMotion.Limited;
                    break;
                default:
                    Debug.LogError("Lift.cs Start : Undefined direction detected!");
                    break;
            }
            // Both anchors take the offset from this object to its parent, so this line relies on
            // mParent having been set above.
            mCJoint.anchor = mParent.transform.position - transform.position;
            mCJoint.connectedAnchor = mParent.transform.position - transform.position;

            // SoftJointLimit is a struct, so it is filled as a local copy and assigned back whole;
            // limit caps the slide distance and bounciness is the 0 to 1 rebound at the limit.
            SoftJointLimit WorkLimit = new SoftJointLimit();
            WorkLimit.limit = MoveLimit;
            WorkLimit.bounciness = Bounce;
            mCJoint.linearLimit = WorkLimit;
            mRigidbody.useGravity = IsUseGravity;
            mRigidbody.drag = AirDrag;

            //layerMask取得
            layerMask += (1 << LayerManager.I.getLayerIndex("Player"));
            // Both layers are added into one mask.
            layerMask += (1 << LayerManager.I.getLayerIndex("Wheel"));
        }
        
        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// Runs on each physics step of contact, so partners keep being driven for as long as the
        /// touch lasts.
        /// </summary>
        void OnCollisionStay(Collision col)
        {
            // With no partners there is nothing to drive, so the layer test is skipped.
            if (Partner.Length <= 0)
            {
                return;
            }

            //プレイヤーに接してたらパートナーを連動
            if ((1 << col.gameObject.layer & layerMask) > 0)
            {
                // Each partner gets the lift's velocity negated. With IsSpread, that is also
                // divided by the partner count: a lift moving (0,2,0) with two partners sets each
                // one to (0,-1,0).
                foreach (GameObject elem in Partner)
                {
                    if(!IsSpread)
                        elem.rigidbody.velocity = -mRigidbody.velocity;
                    else
                        elem.rigidbody.velocity = -mRigidbody.velocity / Partner.Length;
                }
            }
        }
    }
}
