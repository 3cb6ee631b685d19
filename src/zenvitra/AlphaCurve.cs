/*
 * Fades a sprite's alpha over time. Start sets the timer length from curveTime, and each frame
 * samples curve at the timer's rate.
 */
using UnityEngine;

namespace zenvitra
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class AlphaCurve : MonoBehaviour
    {
        public AnimationCurve curve; //グラフを指定
        public float curveTime; // timeを0〜1で設定しているので、スケーリング
        [System.NonSerialized] public SpriteRenderer spriteRenderer;
        protected GameTimer curveTimer = new GameTimer();

        // Use this for initialization
        void Start()
        {
            curveTimer.mTimeLimit = curveTime;
            spriteRenderer = GetComponent<SpriteRenderer>();
        }

        // Update is called once per frame
        void Update()
        {
            curveTimer.update(true);
            // Color is a struct, so it is copied, its alpha is changed and the copy is written
            // back, leaving RGB as it was.
            Color tmp = spriteRenderer.color;
            tmp.a = curve.Evaluate(curveTimer.mTimeRate);
            spriteRenderer.color = tmp;
        }
    }
}
