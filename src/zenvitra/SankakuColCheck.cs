/*
 * When an object tagged zenvitra_Player enters this trigger, sends OnHit to this object and all of
 * its children.
 */
using UnityEngine;

namespace zenvitra
{
    public class SankakuColCheck : MonoBehaviour
    {
        void OnTriggerEnter(Collider obj)
        {
            if (obj.gameObject.tag == "zenvitra_Player")
            {
                transform.BroadcastMessage("OnHit");
            }
        }
    }
}
