/*
 * Configures a hinged seesaw whose swing is limited by joint limits. It can also turn itself back
 * to its starting rotation while no player is inside its trigger. Start sets the limits and
 * records that rotation. The trigger callbacks toggle mIsTouched, and FixedUpdate returns the
 * seesaw only when AutoInitialize is on and that flag is false.
 */
using UnityEngine;

namespace zenvitra
{
    [RequireComponent(typeof(HingeJoint))]
    public class Seesaw : MonoBehaviour
    {
        [SerializeField]
        [Header("最小回転角 (-360 ~ 360)")]
        [Range(-360, 360)]
        private float MinRotation;

        [Range(-360, 360)]
        [Header("最大回転角 (-360 ~ 360)")]
        [SerializeField]
        private float MaxRotation;

        [Range(0.0f, 1.0f)]
        [Header("最小回転角に達したときのバウンド率")]
        [SerializeField]
        private float MinBounce;

        [Range(0.0f, 1.0f)]
        [Header("最大回転角に達したときのバウンド率")]
        [SerializeField]
        private float MaxBounce;

        [Header("放置すると自動で元の位置に戻るかどうか")]
        [SerializeField]
        private bool AutoInitialize;

        [Header("自動で戻るスピード")]
        [SerializeField]
        private float AutoInitializeSpeed = 90.0f;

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
        /// Rotation at Start; the auto-return target.
        /// </summary>
        private Quaternion mDefaultRotation = new Quaternion();
        /// <summary>
        /// Set while a Player-layer collider is inside the trigger; it pauses the auto-return.
        /// </summary>
        private bool mIsTouched;

        // Use this for initialization
        void Start()
        {
            // Built as a struct copy and assigned whole, as the joint's limits property requires.
            JointLimits WorkLimits = new JointLimits();
            WorkLimits.max = MaxRotation;
            WorkLimits.min = MinRotation;
            WorkLimits.maxBounce = MaxBounce;
            WorkLimits.minBounce = MinBounce;
            hingeJoint.limits = WorkLimits;

            mDefaultRotation = transform.rotation;
        }

        void FixedUpdate()
        {
            if (!AutoInitialize || mIsTouched)
            {
                return;
            }
            // RotateTowards steps by at most AutoInitializeSpeed times the step without
            // overshooting. At 90 degrees per second and a 0.02 s step, that is 1.8 degrees per
            // step until the seesaw is level again.
            rigidbody.MoveRotation(Quaternion.RotateTowards(transform.rotation, mDefaultRotation, AutoInitializeSpeed * Time.deltaTime));
        }

        void OnTriggerEnter(Collider col)
        {
            if (col.gameObject.layer == LayerManager.I.getLayerIndex("Player"))
            {
                mIsTouched = true;
            }
        }

        /// <summary>
        /// Leaving clears the flag regardless of whether other Player-layer colliders are still
        /// inside.
        /// </summary>
        void OnTriggerExit(Collider col)
        {
            if (col.gameObject.layer == LayerManager.I.getLayerIndex("Player"))
            {
                mIsTouched = false;
            }
        }
    }
}
