using UnityEngine;

/**
 * Android/iOSのネイティブの機能を使用してつぶやく処理
 */
public class TwitterUtility
{
    private static AndroidJavaObject unityPlayer;
    private static AndroidJavaObject currentActivity;

    /// <summary>
    /// Runs on first use of the class. On Android it fetches the current Unity activity once and
    /// reuses it for every share; the Java bridge is there on Android alone.
    /// </summary>
    static TwitterUtility()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        }
    }

    /**
     * Android用のつぶやく処理
     */
    private static void androidTwitter(string packageName, string str)
    {
        // An ACTION_SEND intent with a plain-text type opens the system share sheet.
        AndroidJavaObject intent = new AndroidJavaObject(
                "android.content.Intent",
                new object[1] { "android.intent.action.SEND" }
        );

        //TWITTER向け固定でツイートの内容
        intent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.TEXT", str).Dispose();
        intent.Call<AndroidJavaObject>("setType", "text/plain").Dispose();

        currentActivity.Call("startActivity", intent);
        // Releases the Java reference once the share activity has been started.
        intent.Dispose();
    }

    /**
     * Twitterにつぶやく
     */
    public static void tweet(string text)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            androidTwitter("com.twitter.android", text);
        }
    }

}
