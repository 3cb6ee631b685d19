/*
 * Plays sound effects at a given world position, either by index or by a random pick from
 * SubSetList. PlayByOrder moves the object, calls Setting, calls Reset first when PreferenceLater
 * is set and something is playing, and then starts the base-class PlayByOrder. A negative id with
 * random enabled is routed through RandomPlay instead, which picks an index and calls back in.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ralvato
{
    //キューに格納された音情報に従って
    //SE再生を行うクラス
    public class SEPlayer : SoundPlayer
    {
        [System.Serializable]
        public class RandomSetting
        {
            [Header("ランダム再生有効")]
            public bool IsRandom;
            [Header("同じ音を繰り返し再生させない")]
            public bool IsSmartRandom = true;
        }

        [Header("同時再生フェードアウト秒")]
        public float LaterFeadOutSec;
        [Header("同じ音が再び再生されるまでの秒数")]
        public float IntervalSec;
        [Header("単独再生")]
        public bool IsPlayOneShot;
        [Header("同時再生制限数")]
        public List<float> ParallelAttenuate = new List<float>();
        [Header("後発優先")]
        public bool PreferenceLater = true;
        [Header("ランダム設定")]
        public RandomSetting RandomSet = new RandomSetting();

        //同じ音を繰り返させないための変数
        //IsSmartRandom=trueの場合に機能する
        [HideInInspector]
        private int lastSelect = -1;

        private float attenuateVolume = 1.0f;

        public void PlayByOrder(Vector3 position, int id = -1)
        {
            // A negative id only means "random" when IsRandom is set; otherwise the -1 is passed
            // straight to Setting.
            if (id < 0 && RandomSet.IsRandom)
            {
                RandomPlay(position);
            }
            else
            {
                SetPosition(position);
                Setting(id);

                if (IsPlaying() && PreferenceLater)
                {
                    Reset();
                }

                PlayByOrder();
            }

        }

        public void RandomPlay(Vector3 position)
        {
            //ランダム値を作る、名称指定ではない場合
            int select = Random.Range(0, SubSetList.Count);

            // For example, with Count 3, lastSelect 2 and a roll of 2, select becomes (2+1)%3 = 0;
            // with Count 1 every roll is 0, so a repeat can't be avoided.
            if (RandomSet.IsSmartRandom && select == lastSelect)
            {//再生がかぶってしまったら、選んだ音の次の音にする
                select = (select + 1) % SubSetList.Count;
            }

            lastSelect = select;
            // The index here is never negative, so this call takes the else branch and doesn't
            // loop back into RandomPlay.
            PlayByOrder(position, select);
        }

        public void PlayOneShot(Vector3 position, int id = -1)
        {
            // Nothing is set up or played while MasterVolume is zero or below.
            if (MasterVolume > 0f)
            {
                SetPosition(position);
                Setting(id);
                Reset();
                VolumeUpdate();
                audio.PlayOneShot(audio.clip);
            }
        }

        public void LaterFadeOutStop()
        {
            StartCoroutine(FadeOutStop(LaterFeadOutSec));
        }

        public void SetPosition(Vector3 position)
        {
            //SourceObjectと同じ箇所から鳴らすようになるので
            //他から参照されないように気を付けましょう
            transform.position = position;
        }

        public void SetAttenuatePriority(int index)
        {
            // An out-of-range index leaves the previous factor in place, which starts at 1.0.
            if (0 <= index && index < ParallelAttenuate.Count)
            {
                attenuateVolume = ParallelAttenuate[index];
            }
        }

        protected override float AttenuateVolume
        {
            get
            {
                return attenuateVolume;
            }
        }

        protected override void Start()
        {
            base.Start();
        }

        protected override void Update()
        {
            base.Update();
        }
    }
}
