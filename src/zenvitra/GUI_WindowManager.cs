/*
 * Keeps one persistent instance that stacks open GUI_Window objects. Each registered window is
 * reparented under it and placed further along z than the one before, and touch protection sits
 * just behind the topmost window. The last registered window counts as active. Removing a window
 * moves protection to the new top or disables it when none remain.
 */
using UnityEngine;
using System.Collections.Generic;

namespace zenvitra
{
	public class GUI_WindowManager : Singleton<GUI_WindowManager>
	{
		public GameObject PopupWindowObj;

		private List <GUI_Window> WindowList = new List<GUI_Window>();
		public float initPosZ = -20.0f;
		public float intervalPosZ = -20.0f;

		[System.NonSerialized]
		public bool isCloseWindow=true;

		void Awake()
		{
			// A second instance destroys its own object, so only the first survives scene loads.
			if(this != Singleton<GUI_WindowManager>.I)
			{
				Debug.Log("GUI_WindowManager.cs Awake() : GUI_WindowManager is already instantiated.");
				Destroy(this.gameObject);
				return;
			}
			DontDestroyOnLoad (this.gameObject);
		}

		public GUI_Window getActiveWindow()
		{
			if(WindowList.Count==0)
				return null;
			return WindowList[WindowList.Count - 1];
		}

		public void clearWindowList()
		{
			// Walks children backwards and deactivates each before Destroy, since Destroy takes
			// effect only after the current frame.
			for(int i=transform.childCount-1; i>=0; --i)
			{
				transform.GetChild(i).gameObject.SetActive(false);
				Destroy(transform.GetChild(i).gameObject);
			}
			WindowList.Clear ();
		}
		
		public void NoticeWindowOpen(GUI_Window openWindow)
		{
			Vector3 pos = openWindow.transform.position;
			// Example: initPosZ −20, intervalPosZ −20 and two windows already listed give z = −60,
			// with protection at −59.
			pos.z = initPosZ + intervalPosZ * WindowList.Count;
			openWindow.transform.position = pos;
			openWindow.transform.parent = this.transform;

			GUI_TouchProtect.I.EnableProtect(pos.z + 1.0f);

			WindowList.Add(openWindow);
		}
		
		public void NoticeWindowClose(GUI_Window closeWindow)
		{
			WindowList.Remove(closeWindow);

			if(WindowList.Count != 0)
			{
				// Protection depth is recomputed from the remaining count, not from the removed
				// window's actual z.
				GUI_TouchProtect.I.EnableProtect(initPosZ + intervalPosZ * (WindowList.Count - 1) + 1.0f);
			}
			else
			{
				GUI_TouchProtect.I.DisableProtect();
			}
		}

		public GUI_Window CreateWindow(GameObject WindowItemPrefab, Vector2 startPos, Vector2 offsetPos, string OpenSE)
		{
			if(PopupWindowObj == null)
			{
				Debug.LogError("GUI_WindowManager.cs : function CreateWindow() : null reference WindowItemPrefab");
				return null;
			}

			if(OpenSE==null)
				OpenSE = Sound.SEList.GUI_POPUP;

			// The prefab root must carry GUI_Window; the window stays inactive until OpenWindow
			// activates it.
			GUI_Window window = (Instantiate(PopupWindowObj) as GameObject).GetComponent<GUI_Window>();
			window.gameObject.SetActive(false);
			window.init(WindowItemPrefab, startPos, offsetPos);
			window.OpenWindow(OpenSE);
			
			return window;
		}

		/// <summary>
		/// Returns true when protection is off or this z is at least as deep. Protection at −59 and
		/// a button at −30 gives 59 &gt; 30, so false.
		/// </summary>
		public bool isOpenWindow(float z)
		{
			if(!GUI_TouchProtect.I.isEnable)
				return true;

			if(Mathf.Abs(GUI_TouchProtect.I.transform.position.z) > Mathf.Abs(z))
				return false;
			return true;
		}


		// Update is called once per frame
		void Update ()
		{
			
		}
	}
}
