/*
 * Edits the player name kept in PlayerPrefs through the on-screen keyboard. OnTap opens the
 * keyboard and sets GUI_WindowManager's isCloseWindow to false, which also holds off GUI_Button
 * presses while the player types. Each frame, the keyboard text is lowercased, stripped of half-
 * and full-width spaces and cut to maxNameLength. A changed name is saved only if it is all
 * letters and digits; otherwise the last accepted name in mText is restored. Once the keyboard is
 * done, inactive or cancelled, the flag is set back and the name saved, with an empty name
 * becoming "player".
 */
using UnityEngine;

namespace zenvitra
{
    public class GUI_NameInput : MonoBehaviour
    {
        public TouchScreenKeyboard keyboard;
        string mText                  = string.Empty;                // 現在決定している名前を表示
        string mTextField             = string.Empty;
        
        public int maxNameLength             = 5;   // 文字数

        public float width  = 100;    // 横の長さ
        public float height = 30;     // 縦の長さ

        public TextMesh textMesh; // 実際に表示されるTextMesh

        int DefaultTextSize;

        void Start()
        {
            // Falls back to "Player" only when no name is stored; a stored empty string becomes
            // "player" below.
            mTextField = PlayerPrefs.GetString(PrefKeys.PlayerName, "Player");

            if (mTextField == string.Empty)
            {
                mTextField = "player";
                PlayerPrefs.SetString(PrefKeys.PlayerName, mTextField);
            }

            mText = mTextField;
            textMesh.text = mTextField;
        }

        void Update()
        {
            if ((keyboard != null))
            {
                if (keyboard.done || !keyboard.active || keyboard.wasCanceled)
                {
                    GUI_WindowManager.I.isCloseWindow = true;
                    keyboard = null;

                    // もし１文字も入力されていない場合は空文字列をはじくため
                    if (mTextField.Length <= 0)
                    {
                        textMesh.text = mText = mTextField = "player";
                        PlayerPrefs.SetString(PrefKeys.PlayerName, mTextField);
                    }
                    else
                    {
                        PlayerPrefs.SetString(PrefKeys.PlayerName, mTextField);
                    }
                }
                else
                {
                    // The raw keyboard text is compared with the cleaned name, so text that needed
                    // cleaning is reprocessed every frame with the same result.
                    if (mTextField != keyboard.text)
                    {
                        mTextField = keyboard.text.ToLower();
                        
                        // 半角、全角のスペースを削除する
                        mTextField = mTextField.Replace(" ", string.Empty);
                        mTextField = mTextField.Replace("　", string.Empty);
                        //　文字数に応じて文字を切り揃える
                        if (mTextField.Length > maxNameLength)
                        {
                            // For example, with maxNameLength 5, "Ab Cdefg" becomes "abcdefg" and
                            // then "abcde".
                            mTextField = mTextField.Substring(0, maxNameLength);

                        }

                        //　名前を変更した場合のみ
                        if (mTextField != mText)
                        {
                            // 英数字のみのとき
                            if (UseAtoZ(mTextField))
                            {
                                PlayerPrefs.SetString(PrefKeys.PlayerName, mTextField);
                                mText = mTextField;
                            }
                            else
                            {
                                // Rejected text puts the shown name back to the last accepted one;
                                // the keyboard's own text is left unchanged.
                                mTextField = mText;
                            }
                        }

                        textMesh.text = mTextField;
                    }
                }

            }
        }

        void OnTap()
        {
            if (keyboard == null)
            {
            //GUIも閉じてない判定
                GUI_WindowManager.I.isCloseWindow = false;

                keyboard = TouchScreenKeyboard.Open(mTextField, TouchScreenKeyboardType.EmailAddress);
            }
        }

        /// <summary>
        /// Returns true only when every character is an ASCII letter or digit, and also for an
        /// empty string. An empty name is therefore saved while typing and replaced by "player" on
        /// close.
        /// </summary>
        bool UseAtoZ(string str)
        {
            char[] ch = str.ToCharArray();

            for (int i = 0; i < ch.Length; i++)
            {
                // A～Zの文字またはそれ以外の文字が含まれていないかどうか
                if ((ch[i] >= 'a' && ch[i] <= 'z') || (ch[i] >= 'A' && ch[i] <= 'Z') ||
                    (ch[i] >= '0' && ch[i] <= '9'))
                {
                    continue;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }
    }
}
