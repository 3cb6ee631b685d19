/*
 * Tracks every live cargo piece in one shared static list and drives the pieces as a group. Start
 * adds a piece to the list and raises maxCargo; OnDestroy removes it, while maxCargo is only reset
 * by Init. Static methods such as Freeze, Release, Clear, AntiGravity and ForceMove loop over the
 * list, and Export takes out the oldest entry, shrinks it away and counts it. For each piece,
 * trigger zones set isSafe and ground-layer collisions set isGround; a piece that stays unsafe and
 * lands on ground long enough is destroyed with an effect.
 */
using UnityEngine;
using System.Collections.Generic;

namespace zenvitra
{
    public class Cargo : MonoBehaviour
    {
        /// <summary>
        /// Holds the pieces whose Start has run and that are neither destroyed nor exported, in the
        /// order they were added, so Export always takes the earliest one left.
        /// </summary>
        private static List<Cargo> mCargos = new List<Cargo>();

        /// <summary>
        /// Counts the pieces started since the last Init. Unlike the list it never goes down, so it
        /// stays the stage total that scoring compares against.
        /// </summary>
        public static int maxCargo = 0;
        /// <summary>
        /// Counts the pieces taken out by Export since the last Init. It is added to the safe count
        /// once the stage is cleared.
        /// </summary>
        public static int mExportCargos = 0;

        private GameObject mPlayer;
        private GameObject mStrage;
        /// <summary>
        /// The wrapper object that holds this piece. Re-parenting and destroying act on the
        /// wrapper, not on this object.
        /// </summary>
        public GameObject mParent;
        [HideInInspector]
        public bool isGround;
        [HideInInspector]
        public bool isSafe = true;
        /// <summary>
        /// True while the piece is inside the exit area trigger. It decides how leaving the safety
        /// area is handled.
        /// </summary>
        private bool mIsExiting;
        public float DeleteTime = 3f;

        private RigidbodyCollisionAssister mAssister;

        /// <summary>
        /// Bit mask of the three ground layers, built in Start. The next three fields hold single
        /// layer indices that are compared directly.
        /// </summary>
        private int mGroundMask;
        private int mSafetyArea;
        private int mDestroyArea;
        private int mExitArea;

        /// <summary>
        /// Seconds spent unsafe, counted from the first grounded frame and reset to zero on every
        /// safe frame.
        /// </summary>
        private float mTimer = 0f;

        public GameTimer mExportTimer = new GameTimer(0.5f);

        public bool mIsExport = false;

        // Use this for initialization
        protected void Start()
        {
            if (transform.parent != null)
            {
                mParent = transform.parent.gameObject;
            }
            else
            {
                Debug.LogError("Cargo.cs Start : Cargo needs parent object");
            }

            mStrage = GameObject.Find("CargoStrage").gameObject;
            if (mStrage == null)
            {
                Debug.LogError("Cargo.cs Start : CargoStrage is not found");
            }

            mPlayer = GameObject.Find("Minecart").gameObject;
            if (mPlayer == null)
            {
                Debug.LogError("Cargo.cs Start : Minecart is not found");
            }

            // Adding the piece here makes it visible to every static group operation and counts it
            // toward maxCargo.
            mCargos.Add(this);
            maxCargo++;

            // These three layers count as ground.
            mGroundMask += 1 << LayerManager.I.getLayerIndex("Ground");
            mGroundMask += 1 << LayerManager.I.getLayerIndex("CollisionGimmick");
            mGroundMask += 1 << LayerManager.I.getLayerIndex("NotCollisionGimmick");
            mSafetyArea = LayerManager.I.getLayerIndex("SafetyArea");
            mDestroyArea = LayerManager.I.getLayerIndex("CargoDestroyArea");
            mExitArea = LayerManager.I.getLayerIndex("MinecartStrageExitArea");

            mAssister = transform.GetComponent<RigidbodyCollisionAssister>();
        }

        protected void OnDestroy()
        {
            mCargos.Remove(this);
        }

        public static void Init()
        {
            maxCargo = 0;
            mExportCargos = 0;
        }

        // Update is called once per frame
        void Update()
        {
            // Once the piece is unsafe, the timer only starts on a grounded frame. After that it
            // keeps running while airborne, but deletion needs the piece grounded again. Example
            // with DeleteTime 3: it lands at 0, bounces, and lands again at 3.2, so it is deleted
            // then.
            if (!isSafe)
            {
                if (mTimer == 0f && !isGround)
                {
                    return;
                }
                mTimer += Time.deltaTime;
                if (isGround && mTimer >= DeleteTime)
                {
                    OnDelete();
                }
            }
            else
            {
                mTimer = 0f;
            }

            // An exported piece slerps its scale 20% toward zero each frame until the export timer
            // reports done, and then its wrapper is destroyed.
            if (mIsExport)
            {
                if (mExportTimer.update())
                {
                    Destroy(mParent);
                }
                transform.localScale = Vector3.Slerp(transform.localScale, Vector3.zero, 0.2f);
            }
        }

        void FixedUpdate()
        {

        }

        /// <summary>
        /// Placing the wrapper under the Minecart makes the piece follow the cart's transform.
        /// </summary>
        void OnFreeze()
        {
            mParent.transform.parent = mPlayer.transform;
        }

        /// <summary>
        /// Safe pieces go back under the storage object; unsafe pieces are deleted.
        /// </summary>
        void OnRelease()
        {
            if (isSafe)
            {
                mParent.transform.parent = mStrage.transform;
            }
            else
            {
                OnDelete();
            }
        }

        /// <summary>
        /// At stage clear, pieces that are outside the safety area or resting on ground are
        /// deleted. Safe airborne pieces stay and are counted by getSafetyCargo.
        /// </summary>
        void OnClear()
        {
            if (!isSafe || isGround)
            {
                OnDelete();
            }
        }

        /// <summary>
        /// Object.Destroy takes effect at frame end, so the group loops that call this do not
        /// change mCargos while they iterate; OnDestroy removes the entry later.
        /// </summary>
        void OnDelete()
        {
            Singleton<FXPool>.I.GenerateCargoDisappearFX(transform.position);
            Destroy(mParent);
        }

        /// <summary>
        /// Disabling the collider and forcing isSafe true and isGround false stops the trigger and
        /// ground logic from deleting the piece while it shrinks.
        /// </summary>
        void OnExport()
        {
            Singleton<FXPool>.I.GenerateCargoExportFX(transform.position);
            mIsExport = true;
            collider.enabled = false;
            isSafe = true;
            isGround = false;
        }

        public static void Freeze()
        {
            foreach (Cargo i in mCargos)
            {
                i.OnFreeze();
            }
        }

        public static void Release()
        {
            foreach (Cargo i in mCargos)
            {
                i.OnRelease();
            }
        }

        public static void AllDelete()
        {
            foreach (Cargo i in mCargos)
            {
                i.OnDelete();
            }
        }

        /// <summary>
        /// Turning gravity off also zeroes velocity, so the piece stops in place. Turning gravity
        /// back on leaves velocity as it is.
        /// </summary>
        void OnAntiGravity(bool flg)
        {
            if (flg)
            {
                rigidbody.useGravity = false;
                rigidbody.velocity = Vector3.zero;
            }
            else
            {
                rigidbody.useGravity = true;
            }
        }

        public static void AntiGravity(bool flg)
        {
            foreach (Cargo i in mCargos)
            {
                i.OnAntiGravity(flg);
            }
        }

        public static void Clear()
        {
            foreach (Cargo i in mCargos)
            {
                i.OnClear();
            }
        }

        /// <summary>
        /// Takes the oldest piece out of the list before it is destroyed, so it no longer counts
        /// for getCargosLeft or any group operation. Returns false when no pieces remain.
        /// </summary>
        public static bool Export()
        {
            if (mCargos.Count > 0)
            {
                mCargos[0].OnExport();
                mCargos.RemoveAt(0);
                mExportCargos++;
                Singleton<GameManager>.I.addExportCargo();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Counts the safe, airborne pieces, and adds the exported count during CLEAR or CLEAR_FX.
        /// Example: 4 safe airborne, 1 grounded and 6 exported give 10 at clear and 4 otherwise.
        /// </summary>
        public static int getSafetyCargo()
        {
            int count = 0;
            STAGE_STATE status = Singleton<StageManager>.I.getNowStageState();
            if (status == STAGE_STATE.CLEAR || status == STAGE_STATE.CLEAR_FX)
            {
                foreach (Cargo i in mCargos)
                {
                    if (i.isSafe && !i.isGround)
                    {
                        count++;
                    }
                }
                count += mExportCargos;
            }
            else
            {
                foreach (Cargo i in mCargos)
                {
                    if (i.isSafe && !i.isGround)
                    {
                        count++;
                    }
                }
            }

            return count;
        }

        /// <summary>
        /// Only safe pieces move, by 70% of the offset, through MovePosition. Example: dif (1,0,0)
        /// moves each safe piece 0.7 along x.
        /// </summary>
        public static void ForceMove(Vector3 dif)
        {
            foreach (Cargo i in mCargos)
            {
                if (i.isSafe)
                {
                    i.rigidbody.MovePosition(i.transform.position + dif * 0.7f);
                }
            }
        }

        public static int getCargosLeft()
        {
            return mCargos.Count;
        }

        /// <summary>
        /// Ground contact is recorded only while the piece is unsafe. Leaving ground clears the
        /// flag in either state.
        /// </summary>
        void OnCollisionEnter(Collision col)
        {
            if (isSafe)
            {
                return;
            }
            int layerIndex = col.gameObject.layer;
            if (((1 << layerIndex) & mGroundMask) > 0)
            {
                Sound.SE.PlayParallel(Sound.SEList.CARGO_LANDING, transform.position);
                isGround = true;
            }
        }

        void OnCollisionExit(Collision col)
        {
            int layerIndex = col.gameObject.layer;
            if (((1 << layerIndex) & mGroundMask) > 0)
            {
                isGround = false;
            }
        }

        void OnTriggerEnter(Collider col)
        {
            int layerIndex = col.gameObject.layer;
            if (layerIndex == mSafetyArea)
            {
                isSafe = true;
            }
            else if (layerIndex == mExitArea)
            {
                mIsExiting = true;
            }
        }

        /// <summary>
        /// When the piece leaves the safety area through the exit area, it simply becomes unsafe.
        /// Otherwise a non-kinematic piece is moved half a unit above the Minecart along the cart's
        /// up axis, stopped, and its assister's old position is set to the same point before it
        /// becomes unsafe. A kinematic piece just becomes unsafe.
        /// </summary>
        void OnTriggerExit(Collider col)
        {
            int layerIndex = col.gameObject.layer;
            if (layerIndex == mSafetyArea)
            {
                if (mIsExiting)
                {
                    isSafe = false;
                }
                else if (!rigidbody.isKinematic)
                {
                    Transform player = FindObjectOfType<Minecart>().transform;
                    Vector3 pos = player.position + player.up * 0.5f;
                    transform.position = pos;
                    rigidbody.velocity = Vector3.zero;
                    mAssister.updateOldPosition(pos);
                    isSafe = false;
                }
                else
                {
                    isSafe = false;
                }
            }
            else if (layerIndex == mDestroyArea)
            {
                OnDelete();
            }
            else if (layerIndex == mExitArea)
            {
                mIsExiting = false;
            }
        }

        /// <summary>
        /// Reading material on a collider gives that collider its own material instance, so other
        /// pieces keep their bounciness.
        /// </summary>
        public void SetPhysicMaterialBounciness(float bounciness)
        {
            GetComponent<BoxCollider>().material.bounciness = bounciness;
        }
    }
}
