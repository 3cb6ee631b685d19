/*
 * Handles taps on the stage select arrows: plays the swipe sound, then the left arrow calls
 * RightFlick to step to the previous stage and the right arrow calls LeftFlick to step to the
 * next.
 */
using UnityEngine;

namespace zenvitra
{
    public class StageSelectArrowButton : MonoBehaviour
    {
        public enum TYPE
        {
            LEFT,
            RIGHT,
        };

        public TYPE type;

        void OnTap()
        {
            Sound.SE.PlayByOrder(Sound.SEList.GUI_SWIPE, Vector3.zero);
            if (type == TYPE.LEFT)
            {
                Singleton<StageSelectManager>.I.RightFlick();
            }
            else
            {
                Singleton<StageSelectManager>.I.LeftFlick();
            }
        }
    }
}
