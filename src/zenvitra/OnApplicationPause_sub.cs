/*
 * Forwards Unity's pause and resume callback to OnApplicationPauseAdd on a GameObject named
 * "SoundEnvInterface", doing nothing when none exists.
 */
using UnityEngine;

namespace zenvitra
{
	/// <summary>
	/// Jukeboxとこのスクリプトは親子関係になっているはずが;
	/// なっていない場合に使うスクリプト;
	/// </summary>
	public class OnApplicationPause_sub : MonoBehaviour
	{
		void OnApplicationPause(bool pause)
		{
			if (GameObject.Find("SoundEnvInterface"))
			{
				Debug.Log("FInd!" + pause);
				GameObject.Find("SoundEnvInterface").GetComponent<SoundEnvInterface>().OnApplicationPauseAdd(pause);
			}
		}
	}
}
