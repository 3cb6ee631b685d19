/*
 * Animates a sign sprite depending on whether it is judged to be in front of the camera.
 * OnFrontCheck sets isFront, and each Update then either slides the sprite and fades it along two
 * curves, or darkens it while keeping its current alpha. OnHit marks the sign as checked once,
 * which switches both modes to checkColor and plays a sound.
 */
using UnityEngine;

namespace zenvitra
{
    public class Sankaku : MonoBehaviour
    {
        private GameObject Cam;

        public bool isCheck = false;
        public GameTimer animationTimer;
        public Color normalColor;
        public Color checkColor;

        public AnimationCurve moveCuve;
        public AnimationCurve alphaCuve;

        public float moveRenge = 0.5f;
        public float backColorScale = 0.2f;

        private Vector3 initPos;
        private SpriteRenderer sptRenderer;

        private bool isFront = false;
        
        void Start()
        {
            if (Application.loadedLevelName == "zenvitra_stageselect")
            {
                Destroy(this);
                return;
            }
            initPos = transform.localPosition;
            sptRenderer = GetComponent<SpriteRenderer>();
            // The camera can also be fetched later in the front checks, in case it was not
            // available here.
            Cam = MainCameraManager.I.gameObject;
        }

        void Update()
        {
            if (isFront)
            {
                frontUpdate();
            }
            else
            {
                backUpdate();
            }
            
        }

        /// <summary>
        /// Order matters: FrontCheck sets isFront by distance, then FrontCheckNorm can only clear
        /// it.
        /// </summary>
        void OnFrontCheck()
        {
            FrontCheck();
            FrontCheckNorm();
        }

        void FrontCheck()
        {
            if (Cam == null)
            {
                Cam = MainCameraManager.I.gameObject;
            }
            // Each offset component is scaled by the matching component of the camera's forward
            // vector. With forward (0,0,1) and an offset of (3,4,5), only 5 remains, and that is
            // compared with the mask's camera length.
            Vector3 dist = transform.position - Cam.transform.position;
            dist.x *= Cam.transform.forward.x;
            dist.y *= Cam.transform.forward.y;
            dist.z *= Cam.transform.forward.z;

            float distLen = Vector3.Magnitude(dist);
            if (distLen < StageMask.I.getCamLength())
            {
                isFront = true;
            }
            else
            {
                isFront = false;
            }

        }

        void FrontCheckNorm()
        {
            if (Cam == null)
            {
                Cam = MainCameraManager.I.gameObject;
            }
            float dotF = Vector3.Dot(Cam.transform.forward, transform.forward);
            // |dot| below 0.5 means the sign faces more than 60 degrees away from the camera axis,
            // and a facing from behind also counts. A sign that is not already in front stays out.
            if (Mathf.Abs(dotF) < 0.5f || !isFront)
            {
                isFront = false;
            }
        }
        void frontUpdate()
        {
            // Offset and alpha both come from the same timer rate, so movement and fading stay in
            // step.
            animationTimer.update(true);
            float moveRate = moveCuve.Evaluate(animationTimer.mTimeRate);
            float alphaRate = alphaCuve.Evaluate(animationTimer.mTimeRate);
            Color col = normalColor;
            if (isCheck)
            {
                col = checkColor;
            }
            col.a = alphaRate;
            sptRenderer.color = col;
            transform.localPosition = initPos + (Vector3.right * moveRenge) * moveRate;
        }

        void backUpdate()
        {
            Color col = normalColor;
            if (isCheck)
            {
                col = checkColor;
            }
            // Multiplying a Color scales its alpha too, so the previous alpha is restored on the
            // next line.
            col *= backColorScale;
            col.a = sptRenderer.color.a;
            sptRenderer.color = col;
        }

        void OnHit()
        {
            // Only the first hit plays the sound; later hits change nothing.
            if (!isCheck)
            {
                isCheck = true;
                Sound.SE.PlayByOrder(Sound.SEList.ARROW_TOUCHED, transform.position, -1);
            }
        }
    }

}
