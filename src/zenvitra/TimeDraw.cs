/*
 * Shows the remaining stage time in whole seconds by adding 0.9 and truncating (3.2 shows 4, 3.05
 * shows 3), and refreshes the display only when the value changes.
 */
using UnityEngine;

namespace zenvitra
{
	public class TimeDraw : MonoBehaviour
	{
		NumberDisplay number;
		
		void Start()
		{
			number = GetComponent<NumberDisplay>();
		}

		// Update is called once per frame
		void Update()
		{
			int time = (int)( Singleton<StageManager>.I.getTimesLeft() + 0.9f );
			if( number.dispNum != time )
			{
				number.SetDisp( time );
			}
		}
	}
}
