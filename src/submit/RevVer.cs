using UnityEngine;

namespace submit
{
	/// <summary>
	/// Declares an empty MonoBehaviour component with no behavior.
	/// </summary>
	public class RevVer : MonoBehaviour
	{
	}
}
