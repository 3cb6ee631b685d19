using UnityEngine;

namespace zenvitra
{
    public class Gimmick : MonoBehaviour
    {
        private GameObject Cam;

        void OnFrontCheck()
        {
            if (Cam == null)
            {
                Cam = Singleton<MainCameraManager>.I.gameObject;
            }
            // The offset is scaled per axis by the camera's forward vector and summed, which is
            // its depth along the view.
            Vector3 dif = transform.position - Cam.transform.position;
            dif.x *= Cam.transform.forward.x;
            dif.y *= Cam.transform.forward.y;
            dif.z *= Cam.transform.forward.z;
            float dist = Mathf.Abs(dif.x + dif.y + dif.z);
            // The collider is only on while the gimmick is within the stage mask's camera length.
            if (dist < Singleton<StageMask>.I.getCamLength() && collider != null)
            {
                collider.enabled = true;
            }
            else if (collider != null)
            {
                collider.enabled = false;
            }
        }
    }
}
