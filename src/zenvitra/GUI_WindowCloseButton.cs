/*
 * Tapping closes the manager's topmost window, if any, and always plays the touch sound.
 */
using UnityEngine;

namespace zenvitra
{
	public class GUI_WindowCloseButton : MonoBehaviour
	{
		void OnTap()
		{
			GUI_Window activeWindow = Singleton<GUI_WindowManager>.I.getActiveWindow();
			if(activeWindow!=null)
				activeWindow.CloseWindow();
			
			Sound.SE.PlayByOrder(Sound.SEList.GUI_TOUCH, Vector3.zero, -1);
		}
	}
}
