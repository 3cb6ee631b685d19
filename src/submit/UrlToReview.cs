/*
 * Static text and a store link for a prompt asking players to write a review.
 */
using UnityEngine;

namespace submit
{
	public class UrlToReview
	{

		public static string url = "market://details?id=com.example.android.puzzlegame";

		public static string title = "【つくれん】";
		public static string mes = "遊んでくれてありがとう！\n各ステージの攻略法など\n感想待ってます！！";
		public static string yes = "感想を書く";

		public static string ios6Mes = "どのステージがお気に入り？\n感想待ってます(人>ω･)";
		public static string ios6Yes = "感想を書く";

		/// <summary>
		/// iOSのバージョンを求める
		/// 小数点以下三桁精度ぐらい.
		/// </summary>
		public static float GetiOSVersion()
		{
			// Always returns 10 without querying the device.
			return 10.0f;
		}
	}
}
