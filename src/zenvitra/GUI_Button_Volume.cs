/*
 * Cycles the BGM or SE volume through as many steps as volumeSprite holds and shows the sprite for
 * the current step. Awake reads the step from PlayerPrefs. Each tap advances the step, scales the
 * default volume by the matching VolumeScale entry, stores the step back and plays the touch
 * sound.
 */
using UnityEngine;

namespace zenvitra
{
    public class GUI_Button_Volume : MonoBehaviour
    {
        public enum TYPE
        {
            BUTTON_SE,
            BUTTON_BGM,
        }

        public TYPE buttonType = TYPE.BUTTON_BGM;

        public Sprite[] volumeSprite = new Sprite[4];

        /// <summary>
        /// Current volume step; it indexes both volumeSprite and GUICameraManager.VolumeScale.
        /// </summary>
        private int value;
        private SpriteRenderer sptRenderer;


        // Use this for initialization
        void Awake()
        {

            // BGM
            if (buttonType == TYPE.BUTTON_BGM)
            {
                // A stored value outside 0 to volumeSprite.Length - 1 would throw in the sprite
                // lookup below.
                value = PlayerPrefs.GetInt(PrefKeys.BGMSwitch);
            }
            // SE
            else if (buttonType == TYPE.BUTTON_SE)
            {
                value = PlayerPrefs.GetInt(PrefKeys.SESwitch);
            }

            sptRenderer = GetComponent<SpriteRenderer>();
            // PlayerPrefs.GetInt yields 0 for a missing key, so with nothing stored the button
            // starts on the first sprite.
            sptRenderer.sprite = volumeSprite[value];
        }

        /// <summary>
        /// With four sprites, the step goes 0, 1, 2, 3 and back to 0.
        /// </summary>
        void OnTap()
        {
            // ボタンのタイプに合わせ、それそれのボリユームを変更する
            value = (value + 1) % volumeSprite.Length;

            // BGM
            if (buttonType == TYPE.BUTTON_BGM)
            {
                // GUICameraManager.VolumeScale must have at least as many entries as volumeSprite.
                Sound.BGM.MasterVolume = GUICameraManager.I.DefaultBGMVolume * GUICameraManager.VolumeScale[value];
                PlayerPrefs.SetInt(PrefKeys.BGMSwitch, value);
            }
            // SE
            else if (buttonType == TYPE.BUTTON_SE)
            {
                Sound.SE.MasterVolume = GUICameraManager.I.DefaultSEVolume * GUICameraManager.VolumeScale[value];
                PlayerPrefs.SetInt(PrefKeys.SESwitch, value);
            }


            sptRenderer.sprite = volumeSprite[value];


            Sound.SE.PlayByOrder(Sound.SEList.GUI_TOUCH, Vector3.zero);

        }
    }
}
