/*
 * Shows a native dialog through AndroidInterface and keeps its last button result in a static
 * field that callers poll with getResult.
 */
using UnityEngine;

public class PopupUtility
{

    public enum RESULT
	{
		STAY = -1,
		YES = 0,
		NO = 1,
		NOT_DISPLAY_NEXT = 2,
	};

	private static RESULT androidResult  = RESULT.STAY;

	public static void OpenPopupWindow(string title_str, string message_str, string yes_str)
    {
        OpenPopupWindow(title_str, message_str, yes_str, "あとで", "ごめん\n書かない");
    }

    private static void OpenPopupWindow(string title_str, string message_str, string yes_str, string no_str, string etc_str)
    {
        // The result is reset to STAY first, so polling sees no answer until SetResult stores the
        // button that was pressed.
        androidResult = RESULT.STAY;
        AndroidInterface.GeneratePop(title_str, message_str, yes_str, no_str, etc_str);
    }

	public static RESULT getResult(){
		return androidResult;
	}

	public static void setResult(RESULT result){
		androidResult = result;
        Debug.Log(result);
	}
}
