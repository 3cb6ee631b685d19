/*
 * Bridges the game to a native Android plugin object that handles audio focus, mute and dialogs.
 * Awake fetches the plugin into a static field, so every static method here does nothing until
 * Awake has run, or while the plugin is null. StartWait arms a frame counter that Update uses to
 * request audio focus again and again for a few seconds. Dialog button presses come back through
 * SetResult, which stores them in PopupUtility for polling.
 */
using UnityEngine;

public class AndroidInterface : MonoBehaviour
{
    /**
     * 再生待機をするフレーム数
     */
    const int checkFrame = 180;
    /**
     * 指数関数的に再生できるか調査するインターバルのフレーム数
     */
    const int intervalFrame = 10;
    /**
     * フレームの計測
     */
    private int frameTimer;
    /**
     * 再生待機が有効
     */
    private bool isWait;
    /**
     * ネイティブのオーディオを操作するためのプラグイン
     */
    private static AndroidJavaObject m_plugin = null;
    /**
     * Unityのインスタンスを取得
     */
    private static GameObject m_instance;

    // Use this for initialization
    public void Awake()
    {
        m_instance = gameObject;

        AndroidJavaClass javaObj =
            new AndroidJavaClass("jp.co.fennefen.android.calcuboid.AndroidInterfaceCapTsukuren1406");

        // The plugin is read from a static field of the Java class; if that field is null, all
        // later plugin calls are skipped.
        m_plugin = javaObj.GetStatic<AndroidJavaObject>("mInstans");

        if (m_plugin != null)
        {
            m_plugin.Call("initHeadPhonePluggedOut");
        }
    }

    /**
     * 処理の待機
     * 外部から実行する必要がある
     */
    public void StartWait()
    {
        // Calling this during a wait resets the count, so the full 180-frame window starts again.
        isWait = true;
        frameTimer = 0;
    }

    /**
     * 毎Frame処理
     * 再生可能かチェックする
     * 待機中のみ処理が実行される
     */
    private void Update()
    {
        if (isWait == true)
        {
            // The count starts at 1. With intervalFrame 10 and checkFrame 180, focus is requested
            // on frames 10, 20, ..., 180 and once more on frame 181, when waiting ends, for 19
            // calls in all.
            ++frameTimer;

            if (frameTimer < intervalFrame)
            {
                return;
            }

            if (frameTimer % intervalFrame == 0)
            {
                SetAudioForcus();
            }

            if (frameTimer > checkFrame)
            {
                SetAudioForcus();
                isWait = false;
            }
        }
    }

    /**
     * 他のアプリを停止させる
     * 遅れて再生された場合、再度実行する必要がある
     */
    public static void SetAudioForcus()
    {
        if (m_plugin != null)
        {
            m_plugin.Call("setAudioFocus");
        }
    }

    /**
     * 他のアプリを継続
     */
	public static void RestoreAudioForcus () {
		if (m_plugin != null){
			m_plugin.Call("restoreAudioFocus");
		}
	}
	
	public static void DeleteJavaInstatns(){
		if (m_plugin != null){
		}
	}


    public static void SetMuteOFF()
    {
        if (m_plugin != null)
        {
            m_plugin.Call("SetMuteOFF");
        }
    }

    //ダイアログを生成
    ////YES, NO, NotToDispayNextの順に表示される
    ////nullを入れればそのボタンは表示されない
    ///StatCdで表示からの情報をゲット。
    ///false->pause ,true ->cancel (StateChange_Finirshのとき)
    ///パラメタの説明
    /// (android)
    ///  1. ダイアログのタイトル分
    ///  2. ダイアログメッセージ
    ///  3. yes
    ///  4. no
    ///  5. notToDispayNext(すぐに閉じることがない用のボタン)
    /// (ios)
    ///  1. ダイアログのタイトル分
    ///  2. ダイアログメッセージ
    ///  3. yes
    ///  4. no
    public static void GeneratePop(string title, string mess, string yes, string no, string nextNo)
    {
        if (m_plugin != null){
            m_plugin.Call("GeneratePop", title, mess, yes, no, nextNo);
        }
    }

    //C# からみて、publicにしないと見えないはず
    public void SetResult(string state){
        // The codes match the RESULT enum values; any other string is ignored and the stored
        // result is left as it was.
        switch (state){
            // -1
            case "-1":
                PopupUtility.setResult(PopupUtility.RESULT.STAY);
                break;
            // 0
            case "0":
                PopupUtility.setResult(PopupUtility.RESULT.YES);
                break;
            // 1
            case "1":
                PopupUtility.setResult(PopupUtility.RESULT.NO);
                break;
            // 2
            case "2":
                PopupUtility.setResult(PopupUtility.RESULT.NOT_DISPLAY_NEXT);
                break;
            default:
                break;
        }
    }
}
