/*
 * Pins the object to a point in the GUI camera's view. AdjustPosition is scaled by 0.01 into
 * viewport coordinates, converted to world space and then shifted by Offset in world units. Adjust
 * does this once in Awake and keeps the object's own z, while AdjustPos returns the same point
 * with z fixed at 1.
 */
using UnityEngine;

namespace zenvitra
{
    public class GUIPositioner : MonoBehaviour
    {
        public Vector2 AdjustPosition = Vector2.zero;

        public Vector2 Offset = Vector2.zero;

        private static readonly float scale = 0.01f;

        void Awake()
        {
            Adjust();

        }

        public void Adjust()
        {
            var guiCamera = GUICameraManager.I.transform.camera;
            // For example, AdjustPosition (50, 100) becomes viewport (0.5, 1), the top centre of
            // the GUI camera.
            var vecTmp = guiCamera.ViewportToWorldPoint(AdjustPosition * scale);
            vecTmp.x += Offset.x;
            vecTmp.y += Offset.y;
            vecTmp.z = transform.position.z;
            if (transform.position != vecTmp)
            {
                transform.position = vecTmp;
            }
        }

        public static Vector3 AdjustPos(Vector2 adjustPosition, Vector2 offset)
        {
            var guiCamera = GUICameraManager.I.transform.camera;
            var vecTmp = guiCamera.ViewportToWorldPoint(adjustPosition * scale);
            vecTmp.x += offset.x;
            vecTmp.y += offset.y;
            vecTmp.z = 1.0f;
            return vecTmp;
        }
    }
}
