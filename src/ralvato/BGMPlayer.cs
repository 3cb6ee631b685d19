using UnityEngine;

namespace ralvato
{
    /// <summary>
    /// Has no logic of its own. Start and Update only forward to SoundPlayer.
    /// </summary>
    public class BGMPlayer : SoundPlayer
    {
        // Use this for initialization
        override protected void Start()
        {
            base.Start();
        }

        // Update is called once per frame
        override protected void Update()
        {
            base.Update();
        }
    }
}
