using UnityEngine;
using zenvitra;

namespace submit
{
	/// <summary>
	/// Receives OnTap, as GUI_Button sends, and tweets the stage number and displayed score from
	/// the result window, with PERFECT wording when set.
	/// </summary>
	public class TwitterButton : MonoBehaviour
	{
		public Window_Result m_ResultWindow;

		void OnTap()
		{
			if (!m_ResultWindow)
			{
				Debug.LogError("Missing Result Window!");
				return;
			}

			// Stays empty only if neither branch runs; both replace it.
			string message = string.Empty;

			// Stage
			int stageNumber = zenvitra.GameManager.I.mStageNumger + 1;

			// 表示スコア
			int dispScore = m_ResultWindow.NumberTotalScore.dispNum;

			// いろんな人にツイートすることでより注目され易くなります。
			if(m_ResultWindow.m_isPerfect)
			{
				// The stage is shown 1-based, so internal stage 0 reads as stage 1.
				message = "無料アプリ「CALCUBOID」のステージ" + stageNumber + "でPERFECTスコア" + dispScore + "点を取ったよ！\n自分より高得点で全１３ステージPERFECTクリアできるかな？\n";
			}
			else
			{
				message = "無料アプリ「CALCUBOID」のステージ" + stageNumber + "でスコア" + dispScore + "点獲得できたよ！\n自分より高得点で全１３ステージクリアできるかな？\n";
			}

			// A fixed link and hashtags follow either message.
			message += "公式→http://game.example/official/ #つくれん #CALCUBOID #FENNEFEN";

			Debug.Log(message);
			TwitterUtility.tweet(message);
		}
	}
}
