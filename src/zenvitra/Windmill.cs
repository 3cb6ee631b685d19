/*
 * Wakes the rigidbody on every collision so that a sleeping windmill reacts to the hit.
 */
using UnityEngine;

namespace zenvitra
{
    public class Windmill : Gimmick
    {
        void OnCollisionEnter(Collision col)
        {
            rigidbody.WakeUp();
        }
    }
}
