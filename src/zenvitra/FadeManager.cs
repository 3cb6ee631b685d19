/*
 * Fades the screen to a colour, switches scene and fades back, with SceneManager as the static
 * entry point. changeFadeScene stores the target scene and raises mIsEndFade, which stays true for
 * the whole transition. Update darkens the overlay over mFadeTime, clears shared game state and
 * loads the scene. Because the object survives the load, it then clears the overlay in the new
 * scene and lowers the flag.
 */
using UnityEngine;

namespace zenvitra
{
	public class Fade : MonoBehaviour
	{
		public Texture mTexture;
		public Color mFadeColor = Color.black;
		public float mFadeTime = 0.5f;
	 
		public bool mIsEndFade = true;
		/// <summary>
		/// Selects the half of the transition: true while alpha rises to 1, false while it falls
		/// back to 0.
		/// </summary>
		private bool mIsFadeSwitch = true;
		
		private GameTimer mFadeTimer = new GameTimer();
		private Color color;
		
		private string mNextScene;
	
		private BoxCollider2D mCollider;
	
		void Awake()
		{
			DontDestroyOnLoad(this.gameObject);
		}
		
		virtual public void OnGUI()
		{
			if (mTexture == null)
				return;
			
			Rect pos = new Rect(0, 0, Screen.width, Screen.height);
			GUI.color = color;
			GUI.depth = 0;						// 最前面に表示
			GUI.DrawTexture(pos, mTexture);
		}
		
		
		void Start()
		{
			this.mFadeTimer.mTimeLimit = mFadeTime;
			this.color = mFadeColor;	// 色	
			this.color.a = 0.0f;		// 透明
			
			this.mCollider = this.GetComponent<BoxCollider2D>();
		}
		
		void Update()
		{
			// ボタン不許可
			mCollider.enabled = mIsEndFade;
			
			if(!mIsEndFade)
				return;
			
			bool isTimeOut = mFadeTimer.update();
			
			if(mIsFadeSwitch)
			{
				// Mathf.Lerp clamps the timer rate to 0..1, so alpha never leaves that range.
				color.a = Mathf.Lerp(0, 1, mFadeTimer.mTimeRate);
	
				if(isTimeOut)
				{
					mIsFadeSwitch = false;
					mFadeTimer.reset();

					// シーン遷移前の後始末
					Cargo.Init();
					FXPool.I.PoolObjectAll();
					Sound.SE.AllStop();
					Pauser.Resume();
					GUI_WindowManager.I.clearWindowList();
					GameManager.I.initScore();
					
					// シーン遷移
					Application.LoadLevel(mNextScene);
				}
			}
			else
			{
				color.a = Mathf.Lerp(1, 0, mFadeTimer.mTimeRate);
				
				if(isTimeOut)
				{
					mIsFadeSwitch = true;
					mIsEndFade = false;
					mFadeTimer.reset();
				}
			}
		}
		
		
		public void changeFadeScene( string sceneName )
		{
			mNextScene = sceneName;
			this.mIsEndFade = true;
		}
	}
	
	
	public static class SceneManager
	{
	    // フェード処理を行うクラス
	    private static Fade mFade = null;
		
		public static void SceneChange( string sceneName )
		{
			if(mFade == null){
				// "Fade(Clone)" is the name Unity gives an instantiated copy of the prefab, so an
				// existing Fade is reused before a new one is loaded from Resources.
				GameObject obj = GameObject.Find("Fade(Clone)");
				if(obj == null){
					obj = Object.Instantiate(Resources.Load("zenvitra/Prefabs/Fade")) as GameObject;
				}
				mFade = obj.GetComponent<Fade>();
			}
			mFade.changeFadeScene( sceneName );
		}
		
		public static bool isEndSceneChange()
		{
			// Also reports a finished change when no scene change was ever requested through
			// SceneManager.
			if(mFade == null){
				return true;	
			}
			
			return !mFade.mIsEndFade;
		}
	}
	
}
