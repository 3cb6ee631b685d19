/*
 * Spawns cargo pieces into the storage object above the Minecart. After StartGenerateOffset
 * seconds, Update starts one coroutine every StartGenerateSpan seconds until StartGenerateNum have
 * been requested. Each coroutine plays an effect, waits half a second while respecting pause, then
 * creates the piece; isFilled turns true once all pieces exist. The static GenerateCargo queues
 * positions that Update drains one per frame. New pieces start with their collider off, and
 * UpdateCargo turns it on during the next Update.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace zenvitra
{
    public class CargoGenerator : MonoBehaviour
    {
        [SerializeField]
        private GameObject CargoObject;
        private GameObject mPlayer;
        private GameObject mStrage;

        [SerializeField, Header("開始時生成数")]
        private int StartGenerateNum = 30;
        /// <summary>
        /// Pieces actually created. mRequiredGenerateNum counts coroutines started, so requests
        /// reach the target before creations do, and isFilled waits for the created count.
        /// </summary>
        private int mStartGeneratedNum = 0;
        private int mRequiredGenerateNum = 0;

        [SerializeField, Header("開始時生成時間オフセット")]
        private float StartGenerateOffset = 1.0f;
        [Header("開始時生成スパン"), SerializeField]
        private float StartGenerateSpan = 0.1f;
        private GameTimer mStartGenerationTimer = new GameTimer();

        [SerializeField, Header("生成時の生成位置のブレ率")]
        private float mPositionOffsetRate = 0.1f;
        /// <summary>
        /// Sideways offset along the camera's right axis, cycled by AddCargo.
        /// </summary>
        private float mGenerateOffset = 0f;

        private List<GameObject> mGeneratedCargo = new List<GameObject>();

        private Material mCargoMaterial;

        /// <summary>
        /// Shared by all generators and only drained in Update, so queued positions wait until some
        /// generator consumes them.
        /// </summary>
        private static List<Vector3> mPregeneratePosition = new List<Vector3>();

        public static float StartTime = 0f;
        public static float Timer = 0f;
        public static bool isFilled = false;

        void Awake()
        {
            // StartTime estimates how long the opening sequence lasts. Example: offset 1, span 0.1
            // and 30 pieces give 1 + 3 = 4 seconds. It reads StartGenerateOffset before Update
            // starts counting it down.
            StartTime = StartGenerateOffset + StartGenerateSpan * StartGenerateNum;
            Timer = 0f;
        }

        // Use this for initialization
        void Start()
        {
            Minecart player = FindObjectOfType<Minecart>();
            if (player == null)
            {
                Debug.LogError("CargoGenerator.cs Start : Minecart is not found!");
                return;
            }
            mPlayer = player.gameObject;
            mStrage = GameObject.Find("CargoStrage");
            if (mStrage == null)
            {
                Debug.LogError("CargoGenerator.cs Start : CargoStrage is not found!");
            }

            mStartGenerationTimer.mTimeLimit = StartGenerateSpan;
            isFilled = false;

            mCargoMaterial = Singleton<GameManager>.I.getCurrentStageCargoMaterial();
        }

        // Update is called once per frame
        void Update()
        {
            // Colliders of pieces created on the previous frame are turned on first, so each new
            // piece spends one frame without a collider.
            UpdateCargo();
            Timer += Time.deltaTime;
            // Only one queued position is used per frame, so several queued together appear over
            // consecutive frames.
            if (mPregeneratePosition.Count > 0)
            {
                AddCargo(mPregeneratePosition[0]);
                mPregeneratePosition.RemoveAt(0);
            }

            // StartGenerateOffset works as a countdown, and queued positions are still served
            // while it runs.
            if (StartGenerateOffset > 0)
            {
                StartGenerateOffset -= Time.deltaTime;
                return;
            }
            StartGeneration();
        }

        /// <summary>
        /// Pause is checked before the effect, on every frame of the half-second delay and before
        /// creation, so the delay only advances on unpaused frames.
        /// </summary>
        IEnumerator GenerateCargo()
        {
            GameTimer DelayTimer = new GameTimer(0.5f);
            while (Pauser.isPause)
            {
                yield return null;
            }
            Singleton<FXPool>.I.GenerateCargoGenerateFX(
                mPlayer.transform.position +
                Singleton<MainCameraManager>.I.transform.up * 2f +
                Singleton<MainCameraManager>.I.transform.right * mGenerateOffset);
            while (!DelayTimer.update())
            {
                while (Pauser.isPause)
                {
                    yield return null;
                }
                yield return null;
            }

            while (Pauser.isPause)
            {
                yield return null;
            }
            AddCargo();
            mStartGeneratedNum++;
            yield break;
        }

        void StartGeneration()
        {
            if (mStartGeneratedNum < StartGenerateNum)
            {
                // Once every piece has been requested, this returns early while the outstanding
                // coroutines finish creating.
                if (mRequiredGenerateNum >= StartGenerateNum)
                {
                    return;
                }
                if (mStartGenerationTimer.update(true))
                {
                    StartCoroutine(GenerateCargo());
                    mRequiredGenerateNum++;
                }
            }
            else
            {
                isFilled = true;
            }
        }
        
        void AddCargo()
        {
            GameObject i = Instantiate(CargoObject) as GameObject;
            mGeneratedCargo.Add(i.transform.GetChild(0).gameObject);
            i.transform.parent = mStrage.transform;
            i.transform.position = 
                mPlayer.transform.position +
                Singleton<MainCameraManager>.I.transform.up * 2f +
                Singleton<MainCameraManager>.I.transform.right * mGenerateOffset;
            // Offsets cycle 0, +rate, -rate. With rate 0.1: 0 becomes 0.1, then 0.2 exceeds 0.1
            // and wraps to -0.1, then back to 0.
            mGenerateOffset += mPositionOffsetRate;
            if (mGenerateOffset > mPositionOffsetRate)
            {
                mGenerateOffset = -mPositionOffsetRate;
            }
            i.transform.localScale = Vector3.one;
            i.transform.rotation = transform.rotation;
            GameObject child = i.transform.GetChild(0).gameObject;
            // The collider stays off until the next UpdateCargo. The stage cargo material is
            // applied here but not in the overload that takes a position.
            child.collider.enabled = false;
            child.renderer.material = mCargoMaterial;
        }

        /// <summary>
        /// Used for queued positions: there is no sideways offset and no counter change, and the
        /// effect plays at the moment of creation instead of half a second before it.
        /// </summary>
        void AddCargo(Vector3 pos)
        {
            GameObject i = Instantiate(CargoObject) as GameObject;
            mGeneratedCargo.Add(i.transform.GetChild(0).gameObject);
            i.transform.parent = mStrage.transform;
            i.transform.position = pos;
            i.transform.localScale = Vector3.one;
            i.transform.rotation = transform.rotation;
            i.transform.GetChild(0).collider.enabled = false;
            Singleton<FXPool>.I.GenerateCargoGenerateFX(pos);
        }

        /// <summary>
        /// 指定した座標にカーゴを生成する
        /// </summary>
        /// <param name="position">生成する座標</param>
        public static void GenerateCargo(Vector3 position)
        {
            mPregeneratePosition.Add(position);
        }

        /// <summary>
        /// Turns on the collider of each piece added since the last call, then forgets those
        /// pieces.
        /// </summary>
        void UpdateCargo()
        {
            foreach (GameObject i in mGeneratedCargo)
            {
                i.collider.enabled = true;
            }
            mGeneratedCargo.Clear();
        }
    }
}
