/*
 * Passes trigger contacts up to the parent. Start caches the parent object, and every collider
 * that enters this object's trigger sends that parent an OnBuried message with the argument false.
 */
using UnityEngine;

namespace zenvitra
{
    public class BuriedDetector : MonoBehaviour
    {
        private GameObject parent;

        // Use this for initialization
        void Start()
        {
            parent = transform.parent.gameObject;
            if (parent == null)
            {
                Destroy(gameObject);
            }
        }

        void OnTriggerEnter(Collider col)
        {
            parent.SendMessage("OnBuried", false);
        }
    }
}
