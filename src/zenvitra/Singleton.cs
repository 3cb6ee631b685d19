using UnityEngine;

/// <summary>
/// シングルトンインスタンスを作成するジェネリッククラス
/// 型TはMonoBehaviour型であること
/// 使用例) 
/// // SampleManager.cs ←ファイル名
/// public class SampleManager : Singleton<SampleManager> // これでSampleManager.Iが使える
/// </summary>
namespace zenvitra
{
	/// <summary>
	/// Never creates an instance. It returns null when none is in the scene.
	/// </summary>
	public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T instance;
	
		/// <summary>
		/// シングルトンインスタンス
		/// 慣例でstaticプロパティはパスカルケース(Styling UNITY CodeでC#編に記載)
		/// </summary>
		public static T I
		{
			get
			{
				// インスタンスが破棄されていたり、初期化時の場合は取得しなおす
				if (instance == null)
				{
					// Searches again whenever the cached instance is null or has been destroyed.
					// With duplicates, whichever is found first wins, and subclasses compare
					// against it in Awake.
					instance = (T)FindObjectOfType(typeof(T));
					if (instance == null)
					{
						return null;
					}
				}
	 
				return instance;
			}
		}
	}
}
