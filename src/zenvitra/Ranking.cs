/*
 * Keeps a top-10 score table for each stage in PlayerPrefs, with one int key per rank and, for the
 * named variant, one string key per rank. Keys join PrefKeys.RankingInt or RankingName_int with
 * the stage number and the zero-based rank, so index 0 holds the highest score. SetScore inserts
 * into the descending list by carrying each displaced value down, and the last entry drops off.
 */
using UnityEngine;


namespace zenvitra
{
	public class Ranking : MonoBehaviour 
	{
		// ランキングの総数
		public static int rankNum = 10;

		// スコアの登録
		public static void SetScore(int stage, int score )
		{
			int[] local_scores = new int[rankNum];
			LoadScore_Local(stage, ref local_scores);
			
			
			int tmpScore = score;
			
			// 設定するスコアとのランキングを比べていく(登録)
			for(int i = 0; i < rankNum; ++i)
			{
				var rankTurn = local_scores[i];
				
				// Example with the table 50, 30, 10, … and score 40: slot 1 takes 40 and carries
				// 30, slot 2 takes 30 and carries 10, and so on. Because the test is strict, an
				// equal score stays below the older entry.
				if( rankTurn < tmpScore )
				{
					local_scores[i] = tmpScore;		// スコア代入
					tmpScore = rankTurn;			// 次ランキング用に退避
				}
			}
			SaveScore_Local(stage, local_scores);
		}
		
		
		// ローカルにスコアを保存
		public static void SaveScore_Local(int stage, int[] scores)
		{
			for(int i = 0; i < scores.Length; ++i)
			{
				PlayerPrefs.SetInt(PrefKeys.RankingInt + stage.ToString() + i.ToString(), scores[i]);
			}
		}
		// ローカルからスコアを読込
		public static void LoadScore_Local(int stage, ref int[] scores)
		{
			// 配列の長さはセットしてある状態で渡す
			for(int i = 0; i < scores.Length; ++i)
			{
				scores[i] = PlayerPrefs.GetInt(PrefKeys.RankingInt + stage.ToString() + i);
			}
		}
		
		// ランキング最大値の取得(ローカル)
		public static int GetHighScore_Local( int stage )
		{
			var highest = PlayerPrefs.GetInt(PrefKeys.RankingInt + stage.ToString() + "0");
			return highest;
		}
	
		// ランキング順位のスコアを取得(ローカル)
		public static int GetScore_Local( int stage, int rank )
		{
			// ランキングリストの取得
			int[] local_scores = new int[rankNum];		// ローカルスコア
			
			// ローカルのランキングを取得
			for(int i = 0; i < local_scores.Length; ++i)
			{
				local_scores[i] = PlayerPrefs.GetInt(PrefKeys.RankingInt + stage.ToString() + i);
			}
			
			// rank is the zero-based index; values outside 0..rankNum-1 throw
			// IndexOutOfRangeException.
			return local_scores[rank];
		}
		
		// 入力したスコアが何位か
		public static int GetRank( int stage, int score)
		{
			// 数値は降順になっているので、最初に見つかった順位が正解
			for(int i = 0; i < rankNum; i++)
			{
				var rank = PlayerPrefs.GetInt(PrefKeys.RankingInt + stage.ToString() + i);
				
				// Returns the 1-based place the score would take; for example, 40 against 50, 30
				// gives 2. When no stored score is lower, it returns rankNum.
				if(rank < score )
				{
					return i + 1;	// ランキング用に+1
				}
			}
			return rankNum;
		}
		
		// （名前付き）スコアの登録
		public static void SetScore(int stage, int score, string name)
		{
			int[] scores = new int[rankNum];
			string[] names = new string[rankNum];
			LoadScore(stage, scores, names);
			
			int tmpscore 	= score;
			string tmpname 	= name;
			bool regFlug 	= false;
			
		
			// 設定するスコアとのランキングを比べていく(登録)
			for(int i = 0; i < rankNum; ++i)
			{
				var rankTurn = scores[i];
                var rankNameTurn = names[i];

				// Once the new entry is placed, regFlug shifts every later entry down one slot
				// with its name, even when scores tie, so names stay paired with their scores.
				if( rankTurn < tmpscore || regFlug)
				{
					scores[i] = tmpscore;		// スコア代入
					names[i]  = tmpname;
					
					tmpscore = rankTurn;			// 次ランキング用に退避
					tmpname = rankNameTurn;	// 名前退避
					regFlug = true; 				// 登録フラグを立てる(それ以外が退避になる)
				}
			}
			
			SaveScore(stage, scores, names);
		}
	
		
		// ローカルにスコアを保存
		public static void SaveScore(int stage, int[] scores, string[] names)
		{
			for(int i = 0; i < scores.Length; ++i)
			{
				PlayerPrefs.SetInt(PrefKeys.RankingInt + stage.ToString() + i.ToString(), scores[i]);
				PlayerPrefs.SetString(PrefKeys.RankingName_int + stage.ToString() + i.ToString(), names[i]);
			}
		}
		// ローカルからスコアを読込
		public static void LoadScore(int stage, int[] scores, string[] names)
		{
			// 配列の長さはセットしてある状態で渡す
			for(int i = 0; i < scores.Length; ++i)
			{
				scores[i] = PlayerPrefs.GetInt(PrefKeys.RankingInt + stage.ToString() + i, 0);
				// Missing keys read as 0 and "None".
				names[i] = PlayerPrefs.GetString(PrefKeys.RankingName_int + stage.ToString() + i, "None");
			}
		}
		
		// ランキング最大値の取得(ローカル)
		public static int GetHighScore( int stage )
		{
			var highest = PlayerPrefs.GetInt(PrefKeys.RankingInt + stage.ToString() + "0");
			return highest;
		}
	
	
		
		//----------------------------
		// ランキング情報のリセット
		//----------------------------
		public static void ResetRanking()
		{
			// ローカルの場合
			PlayerPrefs.DeleteAll();
		}
	}
}
