/*
 * Runs the stage select carousel with two windows that swap roles. Awake creates each stage prefab
 * once as an inactive, collider-free, scaled and tilted preview parked far away. It also sets the
 * home, left and right slide positions and fills the first window. A flick or arrow tap changes
 * the stage number with wrap-around, sends the current window out and brings the other in with the
 * new stage. Update then animates both windows along the curve until the timer ends. Flick input
 * is ignored while another GUI window is open, and all input is ignored during a slide.
 */
using UnityEngine;

namespace zenvitra
{
    public class StageSelectManager : Singleton<StageSelectManager>
    {
        /// <summary>
        /// Anchor and offset passed to GUIPositioner.AdjustPos in Awake; the result becomes the x
        /// and y of flickDecisionRect.
        /// </summary>
        public Vector2 AdjustPosition;
        public Vector2 Offset;
        /// <summary>
        /// Two windows. MainWindowIndex names the one at the home position, and 1 - MainWindowIndex
        /// is the spare.
        /// </summary>
        public StageSelectWindow[] window = new StageSelectWindow[2];

        public Vector3 DefaultScale = Vector3.one;
        public Vector3 MinScale = Vector3.one;

        /// <summary>
        /// Home position of window 0, plus the same position shifted one Screen.width to each side,
        /// all set in Awake.
        /// </summary>
        private Vector3 DefaultPos;
        private Vector3 RightPos;
        private Vector3 LeftPos;

        public Rect flickDecisionRect;
        public GameTimer StageChangeTimer;
        public AnimationCurve StageChangeCuve;
        private bool isMoveFlg = false;
        private int MainWindowIndex = 0;

        /// <summary>
        /// One preview instance per stage, indexed by stage number and read by
        /// StageSelectWindow.Init.
        /// </summary>
        [System.NonSerialized]
        public GameObject[] stageObject;
        public Material stageMaterial;

        // Use this for initialization
        void Awake()
        {
            Vector3 vec = GUIPositioner.AdjustPos(AdjustPosition, Offset);
            flickDecisionRect.x = vec.x;
            flickDecisionRect.y = vec.y;
            DefaultPos = RightPos = LeftPos = window[0].transform.position;
            RightPos.x += Screen.width;
            LeftPos.x -= Screen.width;

            stageObject = new GameObject[Singleton<GameManager>.I.getStageNum()];
            for (int i = 0; i < stageObject.Length; i++)
            {
                stageObject[i] = Instantiate(Singleton<GameManager>.I.getStagePrefab(i)) as GameObject;
                // ステージの幅に合わせて調整
                var destroyArea = stageObject[i].transform.FindChild("DestroyArea").GetComponent<BoxCollider>();
                // The scale is 2 minus the DestroyArea's scaled width divided by 48. Example:
                // localScale.x 1 and size.x 60 give 60 / 48 = 1.25, so the scale is 0.75; a width
                // of 48 keeps the scale at 1.
                float scale = 1.0f - (destroyArea.transform.localScale.x * destroyArea.size.x / 48f - 1.0f);
                var colliders = stageObject[i].GetComponentsInChildren<Collider>();
                for (int k = 0; k < colliders.Length; k++)
                {
                    colliders[k].enabled = false;
                }
                stageObject[i].transform.localScale = new Vector3(scale, scale, scale);
                // Previews sit far out along x and inactive until StageSelectWindow.Init activates
                // one and its FixedUpdate moves it into view.
                stageObject[i].transform.position = Vector3.right * 5000;
                stageObject[i].transform.Rotate(Vector3.right, -45f);
                var renderers = stageObject[i].GetComponentsInChildren<MeshRenderer>();
                for (int k = 0; k < renderers.Length; k++)
                {
                    // Only meshes on the Ground layer get stageMaterial.
                    if (renderers[k].gameObject.layer == LayerManager.I.getLayerIndex("Ground"))
                    {
                        renderers[k].material = stageMaterial;
                    }
                }
                stageObject[i].SetActive(false);
            }

            // Window 0 starts at home on the current stage, and window 1 waits to the right.
            window[0].Init(Singleton<GameManager>.I.mStageNumger);
            window[1].transform.position = RightPos;
        }
        void Update()
        {
            if (isMoveFlg)
            {
                // The timer advances first, so the frame that ends the slide still applies the
                // final rate before the timer resets.
                bool isEnded = StageChangeTimer.update();
                float rate = StageChangeCuve.Evaluate(StageChangeTimer.mTimeRate);
                window[0].UpdatePos(rate);
                window[1].UpdatePos(rate);
                if (isEnded)
                {
                    isMoveFlg = false;
                    StageChangeTimer.reset();
                }
            }
            else
            {
                // Flicks are read only when no slide is running.
                int id = Singleton<InputManager>.I.getFlickedInRect(flickDecisionRect);
                if (id != InputManager.DISABLE_ID)
                {
                    if (Singleton<GUI_WindowManager>.I.getActiveWindow() == null)
                    {
                        FlickStatus status = Singleton<InputManager>.I.getFlick(id);
                        if (status == FlickStatus.left)
                        {
                            Sound.SE.PlayByOrder(Sound.SEList.GUI_SWIPE, Vector3.zero);
                            LeftFlick();
                        }
                        else if (status == FlickStatus.right)
                        {
                            Sound.SE.PlayByOrder(Sound.SEList.GUI_SWIPE, Vector3.zero);
                            RightFlick();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves to the next stage, wrapping past the last one (with 5 stages, 4 becomes 0). The
        /// home window slides out to the left while the spare enters from the right showing the new
        /// stage, then the roles swap.
        /// </summary>
        public void LeftFlick()
        {
            if (isMoveFlg)
            {
                return;
            }
            Singleton<GameManager>.I.mStageNumger++;
            Singleton<GameManager>.I.mStageNumger = Singleton<GameManager>.I.mStageNumger % Singleton<GameManager>.I.getStageNum();
            window[MainWindowIndex].setMovePos(DefaultPos, LeftPos);
            window[MainWindowIndex].setScale(DefaultScale, MinScale);
            window[1 - MainWindowIndex].setMovePos(RightPos, DefaultPos);
            window[1 - MainWindowIndex].setScale(MinScale, DefaultScale);
            window[1 - MainWindowIndex].Init(Singleton<GameManager>.I.mStageNumger);
            MainWindowIndex = 1 - MainWindowIndex;
            isMoveFlg = true;
        }

        /// <summary>
        /// Mirrors LeftFlick: moves to the previous stage, wrapping 0 to the last one (4 with 5
        /// stages). The home window leaves to the right and the spare enters from the left.
        /// </summary>
        public void RightFlick()
        {
            if (isMoveFlg)
            {
                return;
            }
            Singleton<GameManager>.I.mStageNumger--;
            if (Singleton<GameManager>.I.mStageNumger < 0)
            {
                Singleton<GameManager>.I.mStageNumger = Singleton<GameManager>.I.getStageNum() - 1;
            }
            window[MainWindowIndex].setMovePos(DefaultPos, RightPos);
            window[MainWindowIndex].setScale(DefaultScale, MinScale);
            window[1 - MainWindowIndex].setMovePos(LeftPos, DefaultPos);
            window[1 - MainWindowIndex].setScale(MinScale, DefaultScale);
            window[1 - MainWindowIndex].Init(Singleton<GameManager>.I.mStageNumger);
            MainWindowIndex = 1 - MainWindowIndex;
            isMoveFlg = true;
        }
    }
}
