/*
 * Draws itself at half brightness when the gyro state in GravityControllerKnob differs from the
 * state this button stands for (isOnButton). On tap, it sets that state and plays the touch sound.
 */
using UnityEngine;

namespace zenvitra
{
    public class GUI_Button_Gyro : MonoBehaviour
    {

        public bool isOnButton = true;        // 回転スイッチのON,OFF
        private SpriteRenderer sptRenderer;


        void Awake()
        {
            sptRenderer = GetComponent<SpriteRenderer>();
        }


        // Update is called once per frame
        void Update()
        {
            Color col = Color.white;

            if (isOnButton && !GravityControllerKnob.isActiveGyro())
            {
                col *= 0.5f;
            }
            else if (!isOnButton && GravityControllerKnob.isActiveGyro())
            {
                col *= 0.5f;
            }

            // Multiplying by 0.5 also halved alpha, so alpha is put back to opaque.
            col.a = 1.0f;
            sptRenderer.color = col;
        }


        void OnTap()
        {
            GravityControllerKnob.setActiveGyro(isOnButton);

            Sound.SE.PlayByOrder(Sound.SEList.GUI_TOUCH, Vector3.zero);

        }
    }
}
