/*
 * Pauses the game while the frame-skip manager reports skipping and resumes it when skipping
 * stops, acting only while the given window is closed. isInFrameSkip makes each Pause and Resume
 * happen once per change.
 */
using UnityEngine;

namespace zenvitra
{
    public class sub_FrameSkip : MonoBehaviour 
    {
        public GUI_WindowButton window;

        bool isInFrameSkip;

        void Update()
        {
            if (window.GetWindow().state != GUI_Window.STATE.CLOSE) return;

            if(submit.FrameSkipManager.Instance.isFrameSkip)
            {
                if(!isInFrameSkip)
                {
                    isInFrameSkip = true;
                    Pauser.Pause();
                }
            }
            else
            {
                if(isInFrameSkip)
                {
                    isInFrameSkip = false;
                    Pauser.Resume();
                }
            }
        }
    }
}
