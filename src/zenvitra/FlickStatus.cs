using UnityEngine;

namespace zenvitra
{
	/// <summary>
	/// ステータス
	/// </summary>
	public enum FlickStatus{
		/// <summary>
		/// none is last; new directions go before it to keep the ordinals.
		/// </summary>
		up,
		left,
		down,
		right,
		none,
	}
}
