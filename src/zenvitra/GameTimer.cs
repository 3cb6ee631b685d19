/*
 * Counts frame time toward a limit, up with update or down with inverseUpdate, and exposes
 * progress as a 0 to 1 rate; callers call one per frame, and the looping overloads restart the
 * count once the end is reached.
 */
using UnityEngine;
namespace zenvitra
{

	[System.Serializable]
	public class GameTimer
	{
		public float mTimeLimit,mTimeCnt,mTimeRate;
		
		public GameTimer()
		{
			reset();
		}

		public GameTimer(float timeLimit)
		{
			reset();
			mTimeLimit=timeLimit;
		}
		
		public void reset()
		{
			mTimeCnt=0;
			mTimeRate=0;
		}

		public bool update(bool isLoop)
		{
			bool b=update();
			if(b&&isLoop)
			{
				mTimeCnt=0;
			}
			return b;
		}

		public bool update()
		{
			// A zero limit counts as already finished, which also avoids dividing by zero below.
			if(mTimeLimit==0)
			{
				return true;
			}
				
			mTimeCnt+=Time.deltaTime;
			// Clamping keeps the rate at most 1; with limit 2, count 1.9 and delta 0.2, the count
			// becomes 2.
			mTimeCnt=Mathf.Min(mTimeCnt,mTimeLimit);
			mTimeRate=mTimeCnt/mTimeLimit;
			
			if(mTimeCnt>=mTimeLimit)
			{
				return true;
			}
			
			return false;
		}

		public bool inverseUpdate(bool isLoop)
		{
			bool b=inverseUpdate();
			if(b&&isLoop)
			{
				// Refills the count so the countdown restarts.
				mTimeCnt=mTimeLimit;
			}
			return b;
		}

		public bool inverseUpdate()
		{
			if(mTimeLimit==0)
			{
				return true;
			}
			
			mTimeCnt-=Time.deltaTime;
			
			mTimeCnt=Mathf.Max(mTimeCnt,0);
			
			mTimeRate=mTimeCnt/mTimeLimit;
			
			if(mTimeCnt<=0)
			{
				return true;
			}
			
			return false;
		}
		
	}
}
