/*
 * Shows a switch button at full brightness when the reverse-control setting matches it and at half
 * brightness otherwise, and on tap sets that setting and plays the touch sound. The ON button
 * turns reverse control off, so it is lit exactly when reverse control is off.
 */
using UnityEngine;

namespace zenvitra
{
    public class GUI_Button_Rotate : MonoBehaviour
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

            // 非アクティブかつこのボタンがON
            if (isOnButton && GravityControllerKnob.isReverseControl())
            {
                col *= 0.5f;
            }
            // アクティブかつこのボタンがOFF
            else if (!isOnButton && !GravityControllerKnob.isReverseControl())
            {
                col *= 0.5f;
            }

            // Halving white also halves alpha to 0.5, so alpha is reset to keep the dimmed button
            // opaque.
            col.a = 1.0f;
            sptRenderer.color = col;
        }


        void OnTap()
        {
            // Reverse control is the inverse of this button's state.
            GravityControllerKnob.setReverseControll(!isOnButton);

            Sound.SE.PlayByOrder(Sound.SEList.GUI_TOUCH, Vector3.zero);

        }
    }
}
