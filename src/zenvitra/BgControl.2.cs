/*
 * Keeps this object's rotation equal to the assigned camera object's rotation, copying it in
 * LateUpdate after the frame's regular updates.
 */
using UnityEngine;

namespace zenvitra
{
    public class BgControl : MonoBehaviour
    {
        public GameObject m_Cam;
        // Use this for initialization
        void Start()
        {

        }

        void LateUpdate()
        {
            this.transform.rotation = m_Cam.transform.rotation;
        }
    }
}
