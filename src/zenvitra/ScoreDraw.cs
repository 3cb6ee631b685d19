using UnityEngine;

namespace zenvitra
{
	/// <summary>
	/// Shows the game score, truncated to an int.
	/// </summary>
	public class ScoreDraw : MonoBehaviour {

		NumberDisplay number;

		// Use this for initialization
		void Start () {
			number = GetComponent<NumberDisplay>();
		}

		// Update is called once per frame
		void Update () {
			int score = (int)Singleton<GameManager>.I.getScore();

			// Updates the display only when the value has changed.
			if(number.dispNum != score)
				number.SetDisp(score);
		}
	}
}
