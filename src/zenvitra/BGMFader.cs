/*
 * When tapped, fades out the main or title music through GameManager, or stops the game-over loop
 * sound effect, depending on the BGM value chosen in the inspector.
 */
using UnityEngine;

namespace zenvitra
{
	public class BGMFader : MonoBehaviour {
		private enum BGM{
			MAIN_BGM,
			TITLE_BGM,
			GAMEOVER_NOISE
		};

		// BGMフェードに必要な情報の初期化
		[SerializeField]
		private BGM FadeOutBGM;
		
		public void OnTap()
		{
			switch( FadeOutBGM ){
			case BGM.MAIN_BGM:
				Singleton<GameManager>.I.setFadeOutGameBGM();
				break;
			case BGM.TITLE_BGM:
				Singleton<GameManager>.I.setFadeOutTitleBGM();
				break;
			case BGM.GAMEOVER_NOISE:
				Sound.SE.StopByOrder(Sound.SEList.GUI_GAMEOVERLOOP, -1);
				break;
			}
		}
	}
}
