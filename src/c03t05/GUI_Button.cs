/*
 * Makes a sprite act as a button by hit-testing the pointer in world space through a GUI camera.
 * On press, if the collider under the pointer is this object's own, it scales the object to the
 * pressed size and marks it pressed. On release while pressed, it restores the scale and default
 * color. Only if the release point still hits the same collider does it send OnTap to the scripts
 * on this object. Start picks the camera: a GameObject named "GUICamera", else Camera.main.
 */
using UnityEngine;

namespace c03t05
{
	/// <summary>
	/// GUIに表示するボタン.
	/// SpriteRenderer,Colliderはないと動かないので先にアタッチされているPrefabから生成する
	/// Prefabはオブジェクト→Prefabs→GUI内に		
	/// <para>引数：behavior_Button</para>
	/// </summary>
	[RequireComponent(typeof(SpriteRenderer))]
	[RequireComponent(typeof(BoxCollider2D))]
	public class GUI_Button : MonoBehaviour
	{
		public enum UISound
		{
			UI_ENTER,
			UI_CANCEL,
		}


		/// <summary>
		/// GUIを表示するCamera
		/// なくとも動くように初期化時に適切なカメラ);探して入れる
		/// </summary>
		public Camera GUICamera;
		/// <summary>
		/// 通常状態のボタンのColor
		/// </summary>
		[HideInInspector]
		public Color defaultColor;
		private Collider2D mGotButton;
		private bool mIsPush;
		private Vector3 mPushScale;
		public float PushScale;
		void Awake()
		{
			defaultColor = GetComponent<SpriteRenderer>().color;
			// Computed once in Awake from the starting scale, and release divides by PushScale, so
			// PushScale must not be zero: scale 1 with PushScale 0.9 gives 0.9 pressed and 0.9 /
			// 0.9 = 1 on release.
			mPushScale = transform.localScale * PushScale;
		}
		void Start()
		{
			if (!GUICamera)
			{
				GameObject obj = GameObject.Find("GUICamera");
				if (obj)
				{
					GUICamera = obj.GetComponent<Camera>();
				}
				if (!GUICamera)
				{
					GUICamera = Camera.main;
				}
			}
		}
		void Update()
		{
			//押した瞬間に反応
			if (Input.GetMouseButtonDown(0))
			{
				//カメラ情報とRayで当たり判定とる
				Vector3 vec = GUICamera.ScreenToWorldPoint(Input.mousePosition);
				mGotButton = Physics2D.OverlapPoint(vec);
				if (object.Equals(mGotButton, gameObject.GetComponent<Collider2D>()))
				{
					mGotButton.transform.localScale = mPushScale;
					Color col = mGotButton.gameObject.GetComponent<SpriteRenderer>().color;
					mGotButton.gameObject.GetComponent<SpriteRenderer>().color = col;
					mIsPush = true;
				}
			}
			//離した瞬間に反応
			if (Input.GetMouseButtonUp(0) && mIsPush)
			{
				mGotButton.transform.localScale = mPushScale / PushScale;
				mGotButton.gameObject.GetComponent<SpriteRenderer>().color = defaultColor;
				//カメラ情報とRayで当たり判定とる
				Vector3 vec = GUICamera.ScreenToWorldPoint(Input.mousePosition);
				Collider2D col = Physics2D.OverlapPoint(vec);
				mIsPush = false;
				// A drag that ends off the button restores its look but sends no OnTap.
				if (object.Equals(mGotButton, col))
				{

					SendMessage("OnTap");
				}
			}
		}
	}
}
