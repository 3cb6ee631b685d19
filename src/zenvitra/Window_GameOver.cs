/*
 * When the game-over window opens, records the current score in the current stage's ranking under
 * the stored player name, or PLAYER if none is stored.
 */
using UnityEngine;

namespace zenvitra
{
    public class Window_GameOver : MonoBehaviour
    {
        private void OnOpenWindow()
        {
            // ハイスコア保存
            int score = (int)Singleton<GameManager>.I.getScore();
            string name = PlayerPrefs.GetString(PrefKeys.PlayerName, "PLAYER");
            Ranking.SetScore(Singleton<GameManager>.I.mStageNumger, score, name);
        }
    }
}
