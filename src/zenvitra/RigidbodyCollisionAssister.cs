using UnityEngine;

namespace zenvitra
{
    /// <summary>
    /// Keeps a fast body from passing through the ground between two physics steps: when the way
    /// from the last position to the new one is blocked, the body is put back at the blocking
    /// point and stopped; a kinematic body is moved on purpose and left alone. updateOldPosition
    /// starts the way anew after the body was moved by hand.
    /// </summary>
    [RequireComponent(typeof(Rigidbody))]
    public class RigidbodyCollisionAssister : MonoBehaviour
    {
        private Vector3 mOldPosition;
        private int mGroundMask;

        void Start()
        {
            mOldPosition = transform.position;
            mGroundMask += 1 << LayerManager.I.getLayerIndex("Ground");
            mGroundMask += 1 << LayerManager.I.getLayerIndex("CollisionGimmick");
        }

        void FixedUpdate()
        {
            Vector3 move = transform.position - mOldPosition;
            RaycastHit hit;
            if (!rigidbody.isKinematic && move.magnitude > 0f && Physics.Raycast(mOldPosition, move, out hit, move.magnitude, mGroundMask))
            {
                transform.position = hit.point;
                rigidbody.velocity = Vector3.zero;
            }
            mOldPosition = transform.position;
        }

        public void updateOldPosition(Vector3 pos)
        {
            mOldPosition = pos;
        }
    }
}
