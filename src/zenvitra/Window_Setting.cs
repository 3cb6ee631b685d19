/*
 * Holds inspector settings for a settings window: button size, close button, item and standard
 * positions, and offset size. Its open handler does nothing.
 */
using UnityEngine;

namespace zenvitra {
    public class Window_Setting : MonoBehaviour 
    {
		public bool isSmallButton = false; //true小さなボタン false大きなボタン

		public bool isCloseButton = true;

		public Vector3 windowItemPos = Vector3.zero;

		public Vector3 standardPos = new Vector3(50.0f, 50.0f);
		public Vector3 offsetSize = new Vector3(50.0f, 50.0f);

		public void OnOpenWindow()
		{

		}
	}
}
