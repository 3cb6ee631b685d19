/*
 * Turns a sprite with a 2D collider into a touch button seen through the GUI camera. Update
 * hit-tests touches that went down against this object's layer, shows press feedback and locks
 * that touch in InputManager. When the same touch goes up over the same collider, it sends OnTap
 * to the object's components, unless a GUI_WindowManager window is open. The feedback either
 * shrinks and fades the sprite or swaps in pushOnSprite, and OnButtonUp undoes it.
 */
using UnityEngine;
using System.Collections.Generic;


namespace zenvitra
{
    [RequireComponent(typeof(BoxCollider2D))]
    public class GUI_Button : MonoBehaviour
    {
        public enum TYPE
        {
            SCALE,
            SPRITE,
            NONE
        }

        public TYPE type;
        public bool isEnabled = true;
        public Sprite pushOnSprite;

        private Camera GUICamera;
        private Sprite mPushWait;
        private Collider2D mGotButton;
        private bool mIsPush;
        private LayerMask mLayer;
        /// <summary>
        /// Holds every button that has awakened and not yet been destroyed: Awake adds to it,
        /// OnDestroy removes from it, and DisableButton and EnableButton walk it.
        /// </summary>
        private static List<GUI_Button> mTargets = new List<GUI_Button>();

        /// <summary>
        /// Global switch: while it is false, presses show no feedback and releases send no OnTap.
        /// </summary>
        public static bool isButtonEnable = true;
        /// <summary>
        /// Set by the first button to fire OnTap in a frame and cleared in LateUpdate after every
        /// Update has run, so at most one tap goes out per frame.
        /// </summary>
        private static bool isAnyButtonUsed = false;

        /// <summary>
        /// Taken off the scale on press and added back on release, so a scale of 1 goes to 0.85 and
        /// back.
        /// </summary>
        private Vector3 mPushScale = Vector3.one * 0.15f;
        private float mPushAlpha = 0.6f;

        private int mTouchId = InputManager.DISABLE_ID;

        void Awake()
        {
            mPushWait = gameObject.GetComponent<SpriteRenderer>().sprite;
            GUICamera = GameObject.Find("GUICamera").camera;

            if (GUICamera == null)
            {
                Debug.LogError("GUICamera is not found.");
            }
            // Mask with only this object's layer bit; layer 5 gives 32, so OverlapPoint hits only
            // colliders on that layer.
            mLayer = 1 << gameObject.layer;

            mTargets.Add(this);
            isEnabled = true;
        }

        void OnDestroy()
        {
            mTargets.Remove(this);
        }

        void Update()
        {
            if (!isEnabled) return;

            if (InputManager.I.isTouchDown() && !mIsPush)
            {
                Vector3[] touchPos = InputManager.I.getTouches(InputStatus.down);

                for (int i = 0; i < touchPos.Length; i++)
                {
                    Vector2 touchTmp = touchPos[i];
                    Vector3 worldPosP = GUICamera.ScreenToWorldPoint(touchTmp);

                    mGotButton = Physics2D.OverlapPoint(worldPosP, mLayer);
                    // The hit counts when it is an object with this button's name, which need not
                    // be this very object.
                    if (mGotButton && mGotButton.gameObject.name == gameObject.name)
                    {
                        OnButtonDown();
                        // The touch's z carries its ID; locking that ID in InputManager ties the
                        // finger to this button until release.
                        mTouchId = (int)touchPos[i].z;
                        InputManager.I.setLock(mTouchId, true);
                        break;
                    }
                }
            }
            else if (mIsPush && InputManager.I.isUp(mTouchId))
            {
                // A tap needs three things: no other button has fired this frame, buttons are
                // globally enabled, and the touch is not marked as a flick.
                if (!isAnyButtonUsed && isButtonEnable && !InputManager.I.isFlicked(mTouchId))
                {
                    Vector3 touchTmp = InputManager.I.getTouch(mTouchId);
                    Vector3 worldPosP = GUICamera.ScreenToWorldPoint(touchTmp);
                    Collider2D curButton = Physics2D.OverlapPoint(worldPosP, mLayer);

                    // Releasing over another collider, or over none, cancels the tap.
                    if (object.Equals(mGotButton, curButton))
                    {
                        // GUI_WindowManager がある場合はウィンドウが閉じている場合のみ
                        // 閉じているときはいつでも
                        if (GUI_WindowManager.I != null && GUI_WindowManager.I.isCloseWindow)
                        {
                            isAnyButtonUsed = true;
                            // SendMessage calls OnTap on every component of this GameObject, such
                            // as GUI_Button_Gyro or GUI_SceneChangeButton.
                            SendMessage("OnTap");
                        }
                        else if (GUI_WindowManager.I == null)
                        {
                            isAnyButtonUsed = true;
                            SendMessage("OnTap");
                        }
                    }
                }

                // Every release undoes the press look and frees the touch ID, whether or not OnTap
                // went out.
                OnButtonUp();
                mTouchId = InputManager.DISABLE_ID;
            }
            else if (mIsPush && !InputManager.I.isStay(mTouchId))
            {
                // Covers a touch that is neither reported up nor still held, so the button does
                // not stay pressed.
                OnButtonUp();
            }
        }

        void LateUpdate()
        {
            isAnyButtonUsed = false;
        }

        void OnButtonDown()
        {
            // These early returns leave mIsPush false, so no release handling follows this press.
            if (!isButtonEnable)
            {
                return;
            }

            // GUIWindowが開いているとき
            if (GUI_WindowManager.I != null && GUI_WindowManager.I.isCloseWindow == false)
            {
                return;
            }

            switch (type)
            {
                case TYPE.SCALE:
                    mGotButton.transform.localScale -= mPushScale;

                    Color tmpCol = mGotButton.gameObject.GetComponent<SpriteRenderer>().color;
                    tmpCol.a = mPushAlpha;
                    mGotButton.gameObject.GetComponent<SpriteRenderer>().color = tmpCol;
                    break;
                case TYPE.SPRITE:
                    mGotButton.gameObject.GetComponent<SpriteRenderer>().sprite = pushOnSprite;
                    break;
            }
            mIsPush = true;
        }
        void OnButtonUp()
        {
            switch (type)
            {
                case TYPE.SCALE:
                    mGotButton.transform.localScale += mPushScale;
                    // The colour is reset to plain white, so any earlier tint on the sprite is
                    // replaced.
                    mGotButton.gameObject.GetComponent<SpriteRenderer>().color = Color.white;
                    break;
                case TYPE.SPRITE:
                    mGotButton.gameObject.GetComponent<SpriteRenderer>().sprite = mPushWait;
                    break;
            }
            mIsPush = false;
        }

        /// <summary>
        /// Releases held buttons first, so none stays shrunk or swapped while its Update is
        /// skipped.
        /// </summary>
        public static void DisableButton()
        {
            foreach (GUI_Button button in mTargets)
            {
                if (button.mIsPush)
                {
                    button.OnButtonUp();
                }
                button.isEnabled = false;
            }
        }

        public static void EnableButton()
        {
            foreach (GUI_Button button in mTargets)
            {
                button.isEnabled = true;
            }
        }

        /// <summary>
        /// Only stores the sprites for the next press and release; the sprite shown now is left
        /// alone.
        /// </summary>
        public void SetSprite(Sprite wait, Sprite push)
        {
            pushOnSprite = push;
            mPushWait = wait;
        }

        public void SetSprite(Sprite wait)
        {
            mPushWait = wait;
        }



    }
}
