using UnityEngine;

namespace zenvitra
{
	/// <summary>
	/// ステータス
	/// </summary>
	public enum InputStatus
	{
		/// <summary>
		/// A touch runs down, then stay, then up.
		/// </summary>
		down, ///< 押した時
		stay, ///< 押しっぱなしの時
		up, ///< 離した時
		disable, ///< 何の入力もない時
	}
}
