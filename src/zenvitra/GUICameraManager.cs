/*
 * Keeps one persistent GUI camera. At startup it applies the saved BGM and SE volume steps and
 * scales its orthographic size to fit the screen aspect against DefaultResolution.
 */
using UnityEngine;

namespace zenvitra
{
	public class GUICameraManager : Singleton<GUICameraManager>
	{
		public static readonly float[] VolumeScale = {1.0f, 0.6f, 0.3f, 0.0f};
		[HideInInspector] public Vector2 ScreenResolution;
		[HideInInspector] public float ScreenRate;
		[SerializeField] public Vector2 DefaultResolution = new Vector2(640.0f, 960.0f);
		
		private float mSize = 480;
		public float DefaultBGMVolume = 1.0f;
		public float DefaultSEVolume = 1.0f;

		// Use this for initialization
		void Awake()
		{
			// 既に存在しているシングルトンのインスタンスを削除する
			if (this != Singleton<GUICameraManager>.I)
			{
				Destroy(this.gameObject);
				return;
			}
			DontDestroyOnLoad(this.gameObject);
			DefaultBGMVolume = Sound.BGM.MasterVolume;
			DefaultSEVolume = Sound.SE.MasterVolume;
			// The saved setting picks a step from VolumeScale: 0 keeps full volume, 1 gives 60%, 2
			// gives 30% and 3 mutes.
			Sound.BGM.MasterVolume = DefaultBGMVolume * VolumeScale[PlayerPrefs.GetInt(PrefKeys.BGMSwitch, 0)];
			Sound.SE.MasterVolume = DefaultSEVolume * VolumeScale[PlayerPrefs.GetInt(PrefKeys.SESwitch, 0)];
			
			ScreenResolution.x = Screen.width;
			ScreenResolution.y = Screen.height;
			float screen = ScreenResolution.x / ScreenResolution.y;
			float def = DefaultResolution.x / DefaultResolution.y;
			
			// e.g. a 1080×1920 screen against 640×960 gives 0.667 / 0.5625 ≈ 1.185, so the
			// orthographic size becomes about 569.
			ScreenRate =  def / screen;
			
			camera.orthographicSize = mSize * ScreenRate;
		}

		public float getScaleRate()
		{
			// Equals 1 / ScreenRate, about 0.84 in that example.
			return mSize / camera.orthographicSize;
		}

	}
}
