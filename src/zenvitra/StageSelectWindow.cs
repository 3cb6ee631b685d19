/*
 * One card of the stage select carousel. Init shows a stage's number, high score and perfect mark
 * and takes that stage's preview. The manager sets the start and end position and scale, and
 * UpdatePos blends between them by a rate. FixedUpdate keeps the preview under the card by
 * projecting the card through the GUI camera into the main camera's world at a fixed depth, then
 * spins it.
 */
using UnityEngine;

namespace zenvitra
{
    public class StageSelectWindow : MonoBehaviour
    {
        public int StageNumber; // ステージ番号
        public NumberDisplay stageNumberDisplay;
        public NumberDisplay scoreNumberDisplay;
        public SpriteRenderer perfectSpriteRenderer;  // 成功表示
        private GameObject stageMeshObj;
        public Vector3 stageOffsetPos = Vector3.zero;
        /// <summary>
        /// Depth used for the screen point, which places the preview this far in front of the main
        /// camera.
        /// </summary>
        public float stagePosZ = 140.0f;
        /// <summary>
        /// Degrees per second of spin about the preview's own up axis.
        /// </summary>
        public float stageRotateAngle = 100.0f;

        Vector3 StartPos = new Vector3();
        Vector3 EndPos = new Vector3();
        Vector3 StartScale = new Vector3();
        Vector3 EndScale = new Vector3();

        public void FixedUpdate()
        {
            if ( stageMeshObj == null )
            {
                return;
            }
            Vector3 screenPos = Singleton<GUICameraManager>.I.camera.WorldToScreenPoint(transform.position);
            screenPos.z = stagePosZ;
            Vector3 worldPos = Singleton<MainCameraManager>.I.camera.ScreenToWorldPoint(screenPos);
            stageMeshObj.transform.position = worldPos + stageOffsetPos;
            stageMeshObj.transform.Rotate(Vector3.up, stageRotateAngle * Time.deltaTime);
        }

        /// <summary>
        /// ウィンドウの初期化。
        /// ステージ番号等設定して、現在のウィンドウ位置をデフォルトにする。
        /// </summary>
        public void Init(int stageNumber)
        {
            StageNumber = stageNumber;
            // Stage numbers are zero-based here and shown one-based.
            stageNumberDisplay.SetDisp(StageNumber + 1);
            // スコア表示初期化
            scoreNumberDisplay.SetDisp(Ranking.GetHighScore(StageNumber));
            // ステージメッシュ初期化
            stageMeshObj = Singleton<StageSelectManager>.I.stageObject[StageNumber];
            stageMeshObj.SetActive(true);
            // パーフェクト表示初期化
            string key = PrefKeys.RankingPerfect + stageNumber.ToString();
            bool isPerfect = PlayerPrefs.GetInt(key, PrefKeys.IntFalse) == PrefKeys.IntTrue;
            perfectSpriteRenderer.enabled = isPerfect;
        }

        public void setMovePos(Vector3 from, Vector3 to)
        {
            StartPos = from;
            EndPos = to;
        }

        public void setScale(Vector3 from, Vector3 to)
        {
            StartScale = from;
            EndScale = to;
        }

        /// <summary>
        /// A t of 0 gives the start values and 1 gives the end values; Lerp clamps curve values
        /// outside 0..1.
        /// </summary>
        public void UpdatePos(float t)
        {
            transform.position = Vector3.Lerp(StartPos, EndPos, t);
            transform.localScale = Vector3.Lerp(StartScale, EndScale, t);
        }
    }
}
