/*
 * Tapping returns pooled effects, disables buttons, stops all sounds and reloads the current
 * scene.
 */
using UnityEngine;

namespace zenvitra
{
	public class ResetButtonTest : MonoBehaviour {
	
	    public void OnTap ()
	    {
			Singleton<FXPool>.I.PoolObjectAll();
			GUI_Button.DisableButton();
			Sound.SE.AllStop();
			Sound.SE.PlayByOrder(Sound.SEList.GUI_TOUCH, Vector3.zero, -1);
			Application.LoadLevel(Application.loadedLevel);
	    }
	}
}
