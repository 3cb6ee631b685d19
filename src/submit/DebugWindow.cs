/*
 * Declares an empty MonoBehaviour component with no behavior.
 */
using UnityEngine;

namespace submit
{
	public class DebugWindow : MonoBehaviour
	{
	}
}
