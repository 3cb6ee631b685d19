/*
 * Colors a sprite from a gradient every frame. curve first remaps the timer's rate, so a curve
 * value of 0.8 picks the gradient's color at 0.8.
 */
using UnityEngine;

namespace zenvitra
{
    // もろもろ使いやすくしたかったので作りました＆アニメーションで色を変えられませんでした！
    [RequireComponent(typeof(SpriteRenderer))]
    public class ColorShift : MonoBehaviour
    {
        public GameTimer timer;     // タイマー
        public Gradient gradientColor;//グラデーションに用いる色群
        public AnimationCurve curve;
        private SpriteRenderer sptRenderer;
        public bool isLoop = true;

        // Use this for initialization
        void Awake()
        {
            sptRenderer = GetComponent<SpriteRenderer>();
        }

        // Update is called once per frame
        void Update()
        {
            timer.update(isLoop);
            float tim = curve.Evaluate(timer.mTimeRate);
            // The whole color, alpha included, is replaced each frame.
            sptRenderer.color = gradientColor.Evaluate(tim);
        }
    }
}
