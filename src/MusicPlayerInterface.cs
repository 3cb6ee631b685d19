/*
 * Wraps native iOS functions for headphone state, music playback and system volume, calling them
 * only on the iPhone player and returning fixed fallbacks elsewhere.
 */
using UnityEngine;
using System.Runtime.InteropServices;


public class MusicPlayerInterface
{
    [DllImport("__Internal")]
    private static extern bool _IsHeadphonePlugged();

    [DllImport("__Internal")]
    private static extern int _IsMusicPlaying();

    [DllImport("__Internal")]
    private static extern float _GetIOSVolume();

    /**
     * イヤホンが挿されているか取得
     */
    public static bool IsHeadPhonePlugged()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            bool result = _IsHeadphonePlugged();
            return result;
        }

        // On any platform but iOS, headphones are always reported as unplugged.
        return false;
    }

    /**
     * ミュージックプレイヤーのアプリが再生しているかを取得
     */
    public static bool IsMusicPlaying()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            int result = _IsMusicPlaying();

            // The native call returns an int; only 1 counts as playing.
            if (result == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        return false;
    }

    /**
     * iOSのシステムボリュームを取得
     */
    public static float GetOSVolume()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            float result = _GetIOSVolume();

            return result;
        }

        // Returned on every platform but iOS, so callers can tell that no volume was read.
        return -1.0f;
    }

}
