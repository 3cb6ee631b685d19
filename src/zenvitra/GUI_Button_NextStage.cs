/*
 * Advances GameManager.I.mStageNumger on tap. Once that index plus one reaches getStageNum()
 * (index 4 of 5 stages, for example), it disables guiButton and dims the listed renderers to half
 * grey.
 */
using UnityEngine;

namespace zenvitra
{
    public class GUI_Button_NextStage : MonoBehaviour
    {
        public GUI_Button guiButton;
        public SpriteRenderer[] buttonRenderer = new SpriteRenderer[2];

        void Update()
        {
            if ((GameManager.I.mStageNumger + 1 >= GameManager.I.getStageNum()) && guiButton.enabled)
            {
                // A disabled GUI_Button gets no Update calls and so sends no further taps; the
                // enabled check makes this block run once.
                guiButton.enabled = false;

                Color col = Color.white * 0.5f;
                col.a = 1.0f;

                for (int i = 0; i < buttonRenderer.Length; i++)
                {
                    buttonRenderer[i].color = col;
                }
            }
        }

        void OnTap()
        {
            GameManager.I.mStageNumger++;
        }
    }
}
