/*
 * Shows a number as a row of sprite children, one per character. Awake clears this object's own
 * sprite and calls SetDisp with the int field or the float field, depending on iscomma. SetDisp
 * makes the child count match the string length through SortDigit, places the children by anchor
 * in ResetDigitPosition, then sets each child's sprite in ResetDigit. Children copy this object's
 * sorting layer, sorting order, layer and color, so this object needs a SpriteRenderer, and
 * DigitPrefab needs both a Digit and a SpriteRenderer.
 */
using UnityEngine;

namespace zenvitra
{
    public class Digit : MonoBehaviour
    {
        public int dispDigit;                   //現在の桁の表示を表す
        private SpriteRenderer mRenderer;       //一つ一つの桁のレンダラー
        /// <summary>
        /// Indexes 0–9 hold the digit sprites and index 10 is used for the decimal point; DispDigit
        /// needs an index inside this array.
        /// </summary>
        public Sprite[] numberFont = new Sprite[11];
        void Awake()
        {
            mRenderer = this.gameObject.GetComponent<SpriteRenderer>();
        }

        //描画
        public void DispDigit(int num)
        {
            mRenderer.sprite = numberFont[num];
        }
    }
}

namespace zenvitra
{
    public class NumberDisplay : MonoBehaviour
    {
        public enum Anchor : int
        {
            RIGHT,
            CENTER,
            LEFT,
        };
        //存在しない記号
        public enum Symbol : int
        {
            /// <summary>
            /// COMMA starts at 10, so the symbol values continue after the digit indexes 0–9.
            /// </summary>
            COMMA = 10,
            PLUS,
            MINUS,
            SLASH,
            PERIOD,
            WRITEZERO,
        };

        public GameObject DigitPrefab;       //子オブジェクト
        public Anchor anchor = Anchor.LEFT;    //アンカー（基準点）の設定、LEFT基準が基本的に良い
        public bool iscomma;                   //表示数字がカンマを含むかどうか
        public int dispNum;                    //カンマじゃないときの表示数字
        public float dispNumFloat;             //カンマのときの表示数字
        public float margin;                   //文字の間隔
        public float offset;                   //いい感じにする変数
        public float scale;                    //スケール
        private bool mIsFloat;                 //一応bool型    

        void Awake()
        {
            // This object's own sprite is cleared; it is kept only as the source of sorting and
            // color settings for the children.
            this.gameObject.GetComponent<SpriteRenderer>().sprite = null;
            //親オブジェクトはからにして子を生成
            //カンマのときとそうでないときの数字の表示の仕方を分けている
            if (iscomma)
            {
                SetDisp(dispNumFloat);
            }
            else
            {
                SetDisp(dispNum);
            }

            ResetDigitPosition();
        }

        void Update()
        {
        }

        // Intの時の表示したい値をセットする
        public void SetDisp(int num)
        {
            dispNum = num;                      //入力された値をグローバル変数に保存

            // The length counts characters, so 305 gives 3, and three children show 3, 0 and 5.
            int length = num.ToString().Length; //表示したい値の長さを取得
            //ここの変更前、現在の桁数と変更後の桁数が異ならないと、桁の変更をしない
            if (length != transform.childCount)
            {
                SortDigit(length);              //子オブジェクトを整理する
            }

            ResetDigitPosition();   // 現在の桁数に応じて子オブジェクトのポジションを調整
            ResetDigit(dispNum);    // 現在の桁数に応じて子オブジェクトのスプライトを調整
        }

        // floatの時の表示したい値をセットする
        public void SetDisp(float num)
        {
            //小数点だから、一桁あります」というコトを保障するためのToString("f1")

            //小数点以下一桁で文字列にしたときの長さを取る
            int length = num.ToString("f1").Length;

            // The length uses "f1", one decimal place, so 12.34 becomes "12.3": four children, one
            // of which shows the point. ResetDigit formats with the invariant culture.
            dispNumFloat = num;             //入力された値をグローバル変数に保存
            mIsFloat = true;                //この数はここからは逃れられない…

            if (length != transform.childCount)
            {
                SortDigit(length);              //子オブジェクトを整理する
            }

            // The float layout ignores both iscomma and offset.
            ResetDigitPosition(num);    // 現在の桁数に応じて子オブジェクトのポジションを調整
            ResetDigit(num);            // 現在の桁数に応じて子オブジェクトのスプライトを調整
        }

        // 表示したい値の桁数に応じて子オブジェクトの整理(生成と削除)
        private void SortDigit(int length)
        {
            // When growing, new children are placed at this object's position, with scale, layer,
            // sorting and color copied from it.
            if (length > transform.childCount)
            {
                for (int i = transform.childCount; i < length; i++)    //子オブジェクトを生成…そして新たに出力する分
                {
                    //子生成
                    GameObject digit = (GameObject)Instantiate(DigitPrefab);
                    SpriteRenderer spr = digit.GetComponent<SpriteRenderer>();
                    digit.transform.parent = transform;
                    digit.transform.position = transform.position;
                    //表示調整
                    digit.transform.localScale = new Vector3(scale, scale, 1);
                    digit.layer = this.gameObject.layer;    //レイヤーをあわせる
                    //レンダラー調整
                    spr.sortingLayerID = gameObject.GetComponent<SpriteRenderer>().sortingLayerID;
                    spr.sortingOrder = gameObject.GetComponent<SpriteRenderer>().sortingOrder;
                    spr.color = this.gameObject.GetComponent<SpriteRenderer>().color;
                }
            }
            else if (length < transform.childCount)
            {
                // When shrinking, childCount minus length children are removed; 5 children with a
                // length of 3 lose two. Each child is detached before Destroy, so childCount drops
                // at once and index length - 1 names a new child on each pass.
                for (int i = transform.childCount, k = 0; k < i - length; k++)  //すでに生成されていたものを減らすとき
                {
                    Transform child = transform.transform.GetChild(length - 1);
                    child.parent = null;
                    Destroy(child.gameObject);
                }
            }

        }

        //桁のスプライトの描画用（ほとんどintのために作られた関数)
        private void ResetDigit(int num)
        {
            //生成された子オブジェクトを取り出し…（ここで逆から取っているのはそうしないと数が大きいとき表示がおかしくなるため）
            //レンダラーカラー処理とゲームオブジェクトカラー処理を同期させておかないと描画がおかしくなる
            for (int i = transform.childCount; i > 0; i--)
            {
                // Children are filled from last to first by taking num % 10 and then dividing, so
                // for 305 the last child gets 5, the middle 0 and the first 3. num must be
                // non-negative, because % keeps the sign and a negative index would fall outside
                // numberFont.
                transform.GetChild(i - 1).gameObject.GetComponent<Digit>().DispDigit(num % 10);
                transform.GetChild(i - 1).gameObject.GetComponent<SpriteRenderer>().color = this.gameObject.GetComponent<SpriteRenderer>().color;
                num /= 10;
            }
        }
        private void ResetDigit(float num)
        {
            // セットされた数値を文字列に変換
            string str = num.ToString("f1", System.Globalization.CultureInfo.InvariantCulture);
            // Child i shows character i of the "f1" string; '.' maps to sprite 10 and every other
            // character is parsed as a digit.
            for (int i = 0; transform.childCount > i; i++)
            {
                // 小数点の場合は子オブジェクトのスプライトを小数点にする
                if (str[i] == '.')
                {
                    transform.GetChild(i).gameObject.GetComponent<Digit>().DispDigit(10);
                    continue;
                }

                transform.GetChild(i).gameObject.GetComponent<Digit>().DispDigit(int.Parse(str[i].ToString()));
                transform.GetChild(i).gameObject.GetComponent<SpriteRenderer>().color = this.gameObject.GetComponent<SpriteRenderer>().color;
                num *= 10;
            }
        }

        //つまるところ、右詰め処理…アンカー（計数の基準点)
        // 子オブジェクトの位置の調整
        private void ResetDigitPosition()
        {
            for (int j = 0; j < transform.childCount; j++)
            {
                Digit tmp = transform.GetChild(j).gameObject.GetComponent<Digit>();
                SpriteRenderer tmp2 = transform.GetChild(j).gameObject.GetComponent<SpriteRenderer>();
                tmp2.color = this.gameObject.GetComponent<SpriteRenderer>().color;
                float size = tmp.GetComponent<Digit>().numberFont[0].bounds.size.x / 2.2f;

                // Each child starts at step × j, where step is the first digit sprite's width /
                // 2.2 plus margin. RIGHT then shifts every child by step × (count - 1) so the last
                // one sits at 0, CENTER shifts by half of that, and LEFT keeps the first child at
                // 0. With three children, RIGHT gives -2·step, -step and 0.
                tmp.transform.localPosition = new Vector3((size + margin) * j, 0, 0);
                switch (anchor)
                {
                    case Anchor.RIGHT:
                        if (iscomma)
                        {
                            // With iscomma and more than four children, every child except the
                            // last four moves a further offset to the left, so with six children,
                            // children 0 and 1 move. The same rule applies under CENTER, and under
                            // LEFT it sets x = step × j - offset.
                            if (transform.childCount > 4 && j < transform.childCount - 4)
                            {
                                tmp.transform.localPosition -= new Vector3((size + margin) * (transform.childCount - 1) + offset, 0, 0);
                            }
                            else
                            {
                                tmp.transform.localPosition -= new Vector3((size + margin) * (transform.childCount - 1), 0, 0);
                            }
                        }
                        else
                        {
                            tmp.transform.localPosition -= new Vector3((size + margin) * (transform.childCount - 1), 0, 0);
                        }
                        break;
                    case Anchor.CENTER:
                        if (iscomma)
                        {
                            if (transform.childCount > 4 && j < transform.childCount - 4)
                            {
                                tmp.transform.localPosition -= new Vector3((size + margin) * (transform.childCount - 1) * 0.5f + offset, 0, 0);
                            }
                            else
                            {
                                tmp.transform.localPosition -= new Vector3((size + margin) * (transform.childCount - 1) * 0.5f, 0, 0);
                            }
                        }
                        else
                        {
                            tmp.transform.localPosition -= new Vector3((size + margin) * (transform.childCount - 1) * 0.5f, 0, 0);
                        }
                        break;
                    case Anchor.LEFT:
                        if (iscomma)
                        {
                            if (transform.childCount > 4 && j < transform.childCount - 4)
                            {
                                tmp.transform.localPosition = new Vector3((size + margin) * j - offset, 0, 0);
                            }
                        }
                        break;
                }
            }
        }

        // オーバーロード…intの時はカンマがないので今までの処理で問題がない
        private void ResetDigitPosition(float num)
        {
            for (int j = 0; j < transform.childCount; j++)
            {
                Digit tmp = transform.GetChild(j).gameObject.GetComponent<Digit>();
                SpriteRenderer tmp2 = transform.GetChild(j).gameObject.GetComponent<SpriteRenderer>();
                tmp2.color = this.gameObject.GetComponent<SpriteRenderer>().color;
                float size = tmp.GetComponent<Digit>().numberFont[0].bounds.size.x / 2.2f;

                tmp.transform.localPosition = new Vector3((size + margin) * j, 0, 0);
                switch (anchor)
                {
                    case Anchor.RIGHT:
                        tmp.transform.localPosition -= new Vector3((size + margin) * (transform.childCount - 1), 0, 0);
                        break;
                    case Anchor.CENTER:
                        tmp.transform.localPosition -= new Vector3((size + margin) * (transform.childCount - 1) * 0.5f, 0, 0);
                        break;
                    case Anchor.LEFT:
                        break;
                }
            }
        }
    }
}
