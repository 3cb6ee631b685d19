/*
 * At start, copies the inspector's minimum and maximum angles and their bounce factors into the
 * hinge joint's limits, so physics then lets the floor swing only between MinRotation and
 * MaxRotation degrees. For example, Min -30 and Max 45 allow a 75-degree arc, and a bounce of 0.5
 * makes the floor rebound with half its speed at that end.
 */
using UnityEngine;

namespace zenvitra
{
    [RequireComponent(typeof(HingeJoint))]
    public class RotateFloor : MonoBehaviour
    {
        [Range(-360, 360)]
        [Header("最小回転角 (-360 ~ 360)")]
        [SerializeField]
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

        // Use this for initialization
        void Start()
        {
            // JointLimits is a struct, so it is built here as a local copy and assigned to the
            // joint as a whole.
            JointLimits WorkLimits = new JointLimits();
            WorkLimits.max = MaxRotation;
            WorkLimits.min = MinRotation;
            WorkLimits.maxBounce = MaxBounce;
            WorkLimits.minBounce = MinBounce;
            hingeJoint.limits = WorkLimits;
        }
    }
}
