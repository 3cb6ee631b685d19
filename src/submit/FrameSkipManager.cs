/*
 * Each frame, compares Time.time with the previous frame's and sets isFrameSkip when more than
 * safeTime passed. For example, a 0.25 s gap flags that one frame. Instance finds the component
 * lazily and is cleared on destroy.
 */
using UnityEngine;

namespace submit
{
	public class FrameSkipManager : MonoBehaviour
	{
		static FrameSkipManager mInstance;
		public static FrameSkipManager Instance
		{
			get
			{
				if (mInstance == null)
				{
					mInstance = FindObjectOfType<FrameSkipManager>();
				}
				return mInstance;
			}
		}


		void OnDestroy()
		{
			mInstance = null;
		}

		float oldTime;
		//フレームスキップとみなす経過時間の上限
		public readonly float safeTime = 0.2f;
		
		[System.NonSerialized]
		public bool isFrameSkip = false;

		void Awake()
		{
			oldTime = Time.time;
		}

		void Update()
		{
			float nowTime = Time.time;

			float spwanTime = nowTime - oldTime;

			if (spwanTime > safeTime)
			{
				isFrameSkip = true;
			}
			else
			{
				isFrameSkip = false;
			}

			oldTime = Time.time;
		}
		int cnt = 0;
	}
}
