/*
 * Shows a stage's named ranking on score and name objects and lets the player cycle through the
 * stages with wrap-around. UpdateRanking loads a table sized by scoreObjs, so nameObjs must be at
 * least as long.
 */
using UnityEngine;

namespace zenvitra
{
	public class RankingManager : MonoBehaviour
	{
		//----------------------------
		// ランキング表示クラス管理
		//----------------------------
		public NumberDisplay stageNumberDisplay;
		public GameObject[] scoreObjs;
		public GameObject[] nameObjs;
		
		public int StageNumber;
	
		//----------------------------
		// ランキング表示クラス管理
		//----------------------------
		public void Start()
		{
		}
		
		// 開かれた時にランキング表示を更新する
		private void OnOpenWindow()
		{
			StageNumber = GameManager.I.mStageNumger;
			UpdateRanking(StageNumber);
		}

		//--------------------------------------
		// ランキング情報を更新
		//--------------------------------------
		public void UpdateRanking(int stageNumber)
		{
			int[] 	scores = new int[scoreObjs.Length]; // ローカルのランキング
			string[] names = new string[nameObjs.Length];
			Ranking.LoadScore(stageNumber, scores, names);

			
			// テクスチャを更新
			for(int i = 0; i < scoreObjs.Length; i++)
			{
                scoreObjs[i].GetComponent<NumberDisplay>().SetDisp(scores[i]);

                if (names[i].Length == 0)
                    names[i] = "None";

                nameObjs[i].GetComponent<TextMesh>().text = names[i];
			}
            
		    // Stage numbers are zero-based internally and shown one higher.
		    stageNumberDisplay.SetDisp( stageNumber + 1 );
		}
		
		// 左側を選択
		public void LeftSelect()
		{
			// 今は表示だけなので加算
            StageNumber = (StageNumber + 1) % GameManager.I.getStageNum(); 
			// Stepping up wraps past the last stage to 0; with 4 stages, 3 becomes 0. RightSelect
			// wraps the other way, from 0 to 3.
			UpdateRanking(StageNumber);
		}
	
	
		// 右側を選択
		public void RightSelect()
		{
			StageNumber--;
			if(StageNumber < 0)
				StageNumber = GameManager.I.getStageNum()-1;

			UpdateRanking(StageNumber);
		}
	}

}
