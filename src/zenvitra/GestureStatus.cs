using UnityEngine;

namespace zenvitra
{
	/// <summary>
	/// ステータス
	/// </summary>
	public enum GestureStatus{
		/// <summary>
		/// Same order as FlickStatus, so the two enums can be cast between each other by ordinal.
		/// </summary>
		up,
		left,
		down,
		right,
		none,
	}
}
