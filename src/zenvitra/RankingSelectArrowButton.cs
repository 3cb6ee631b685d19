/*
 * On tap, plays a touch sound and steps the RankingManager on the parent object: LEFT calls
 * RightSelect, which lowers the stage, and RIGHT calls LeftSelect, which raises it.
 */
using UnityEngine;

namespace zenvitra
{
	// ランキング選択矢印ボタンクラス
	public class RankingSelectArrowButton : MonoBehaviour
	{
		public enum TYPE{
			LEFT,
			RIGHT
		}
		
		public TYPE type;	// 矢印の指す先 ( 0:LEFT = 左側、1:RIGHT = 右側 )
		
		void OnTap()
		{
			Sound.SE.PlayByOrder(Sound.SEList.GUI_TOUCH, Vector3.zero, -1);
			
			// タップされたら仕様に応じた動きさせる
			if(type == TYPE.LEFT)
				transform.parent.GetComponent<RankingManager>().RightSelect();
			else
				transform.parent.GetComponent<RankingManager>().LeftSelect();

		}
	}
}
