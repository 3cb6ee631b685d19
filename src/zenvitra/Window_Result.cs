/*
 * Builds the stage result screen in Start. It reads the stage score, remaining time and exported
 * cargo, computes a bonus multiplier and total, and shows each figure. It stores a perfect flag
 * when every piece was exported and submits the total to the ranking, marking a new record when
 * the total would rank first.
 */
using UnityEngine;

namespace zenvitra
{
    public class Window_Result : MonoBehaviour
    {
        public NumberDisplay NumberStage;
        public NumberDisplay NumberTime;
        public NumberDisplay NumberTimeScore;
        public NumberDisplay NumberCube;
        public NumberDisplay NumberCubeScore;
        public NumberDisplay NumberBonus;
        public NumberDisplay NumberTotalScore;
        public GameObject NewRecord;

        /// <summary>
        /// Start replaces these inspector values with the current stage's rates.
        /// </summary>
        public int timeScore = 100;
        public int cubeScore = 100;

        [HideInInspector]
        public bool m_isPerfect { get; private set; }

        void Start()
        {
            timeScore = (int)Singleton<GameManager>.I.getCurrentStageTimeScoreRate();
            cubeScore = (int)Singleton<GameManager>.I.getCurrentStageCargoScoreRate();
            int exportCargos = Singleton<GameManager>.I.getExportCargos();
            int stageScore = (int)Singleton<GameManager>.I.getScore();
            int time = (int)(Singleton<StageManager>.I.getTimesLeft() + 0.9f);

            // 半分以上運んだ分をボーナス倍率にする
            float bonus = 1.0f + Mathf.Max(exportCargos - Cargo.maxCargo * 0.5f, 0.0f) / (Cargo.maxCargo * 0.5f);
            // The bonus adds the share of exported pieces beyond half of maxCargo, relative to
            // that half, truncated to a tenth. Example with maxCargo 20: exporting 17 gives 1 +
            // 7/10 = 1.7, exporting 10 or fewer gives 1.0, and exporting all 20 gives 2.0.
            bonus = Mathf.Floor(bonus * 10.0f) / 10.0f;
            // Example: score 500, 30 s at rate 100, 17 pieces at rate 100 and bonus 1.7 give (500
            // + 3000 + 1700) × 1.7 = 8840.
            int totalScore = (int)((stageScore + time * timeScore + exportCargos * cubeScore) * bonus);

            NumberStage.SetDisp(stageScore);
            NumberTime.SetDisp(time);
            NumberTimeScore.SetDisp(timeScore);
            NumberCube.SetDisp(exportCargos);
            NumberCubeScore.SetDisp(cubeScore);
            NumberBonus.SetDisp(bonus);
            NumberTotalScore.SetDisp(totalScore);

            // パーフェクト保存
            m_isPerfect = exportCargos == Cargo.maxCargo;
            string key = PrefKeys.RankingPerfect + Singleton<GameManager>.I.mStageNumger.ToString();
            bool isPerfect = PlayerPrefs.GetInt(key, PrefKeys.IntFalse) == PrefKeys.IntTrue;
            // The flag is only ever written as true, so a later run that is not perfect never
            // clears it.
            if (!isPerfect && m_isPerfect)
            {
                PlayerPrefs.SetInt(key, PrefKeys.IntTrue);
            }

            // ハイスコア保存
            if (Ranking.GetRank(Singleton<GameManager>.I.mStageNumger, totalScore) == 1)
            {
                NewRecord.SetActive(true);
                Sound.SE.PlayByOrder(Sound.SEList.GUI_RANKIN, Vector3.zero);
                submit.PopupWindow.Instance.DisplayPopupWindowHighScore();
            }
            string name = PlayerPrefs.GetString(PrefKeys.PlayerName, "PLAYER");
            Ranking.SetScore(Singleton<GameManager>.I.mStageNumger, totalScore, name);

            submit.PopupWindow.Instance.DisplayPopupWindow();
            submit.PopupWindow.Instance.AddResultCount();
        }
    }
}
