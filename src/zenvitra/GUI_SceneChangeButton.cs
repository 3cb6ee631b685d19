/*
 * On tap, unless submit.PopupWindow reports an open popup, plays the touch sound, changes to the
 * scene named by nexstScene and then hides GUI_TouchProtect's screen cover.
 */
using UnityEngine;

namespace zenvitra
{
    public class GUI_SceneChangeButton : MonoBehaviour
    {
        public string nexstScene;

        void OnTap()
        {
            // 配信ダイアログが出ているとシーンチェンジだめだめ
            if (submit.PopupWindow.Instance != null &&
                submit.PopupWindow.Instance.IsPopupWindow())
            {
                return;
            }

            Sound.SE.PlayByOrder(Sound.SEList.GUI_TOUCH, Vector3.zero);

            SceneManager.SceneChange(nexstScene);

            GUI_TouchProtect.I.DisableProtect();
        }
    }
}
