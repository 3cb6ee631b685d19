/*
 * Spins its rigidbody about world Z at RotationSpeed degrees per second on each physics step, and
 * turns the other way while isBuried until ReverseTimer finishes. Inside FixedUpdate,
 * Time.deltaTime is the fixed step, so 45 degrees per second with a 0.02 s step turns 0.9 degrees
 * per step.
 */
using UnityEngine;

namespace zenvitra
{
    public class RotationGimmick : GimmickAuto
    {
        [Header("秒間回転度数(degree / second)")]
        [SerializeField]
        private float RotationSpeed = 45.0f;

        // Use this for initialization
        void Start()
        {
            base.Start();
        }

        void FixedUpdate()
        {
            base.FixedUpdate();
            if (!isEnabled)
            {
                return;
            }

            // Reverse spin still runs on the step in which ReverseTimer completes; forward spin
            // resumes on the next step.
            Quaternion WorkRotation;
            if (isBuried)
            {
                if (ReverseTimer.update())
                {
                    isBuried = false;
                }
                WorkRotation = Quaternion.Euler(transform.eulerAngles + Vector3.forward * (-RotationSpeed * Time.deltaTime));
            }
            else
            {
                WorkRotation = Quaternion.Euler(transform.eulerAngles + Vector3.forward * (RotationSpeed * Time.deltaTime));
            }
            mRigidbody.MoveRotation(WorkRotation);
        }
    }
}
