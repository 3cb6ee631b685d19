/*
 * Shows its sprite only while the object's z rotation reads above 200 degrees, checked in
 * LateUpdate after the frame's movement and animation.
 */
using UnityEngine;

namespace zenvitra
{
    public class DialSprite : MonoBehaviour
    {

        private SpriteRenderer sRenderer;

        // Use this for initialization
        void Start()
        {

            // この場合は NullPo チェックしておく
            sRenderer = transform.GetComponent<SpriteRenderer>();
            if (sRenderer == null)
            {
                Debug.LogError("DialSprite.cs Start : SpriteRendere is not attached!");
                return;
            }
        }

        // Update is called once per frame
        void LateUpdate()
        {
            // eulerAngles gives z in the 0 to 360 range, so a rotation of -90 reads 270 and shows
            // the sprite, while 90 hides it.
            float rotZ = transform.eulerAngles.z;

            if (rotZ < 0 || rotZ > 200)
            {
                sRenderer.enabled = true;
            }
            else
            {
                sRenderer.enabled = false;
            }
        }
    }
}
