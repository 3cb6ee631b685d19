using UnityEngine;

// ゲーム中、時間とか動的な値じゃ、なければここに設定する
namespace zenvitra {
    public static class PrefKeys
    {
        /// <summary>
        /// Prefix shared by every key below so saved values stay separate from other keys in the
        /// same store.
        /// </summary>
        public static string  TeamName = "zenvitra_";
        /// <summary>
        /// Boolean settings are stored as ints with these two values.
        /// </summary>
        public static int IntFalse = 0;
        public static int IntTrue = 1;

        // index.html呼出しで使用する可能性のある値
        public static string PlayerName = TeamName + "PlayerName";                              // プレイヤー名                "Player"
        /// <summary>
        /// Full key is the prefix plus the name, e.g. "zenvitra_BGMSwitch"; the trailing comment
        /// shows only the unprefixed part.
        /// </summary>
        public static string BGMSwitch = TeamName + "BGMSwitch";                                // BGMのオンオフ               "BGMSwitch" 
        public static string SESwitch = TeamName + "SESwitch";                                  // SEのオンオフ                "SESwitch"
        public static string GyroSwitch = TeamName + "GyroSwitch";                              // ジャイロのオンオフ          "GyroSwitch"
        public static string RotationReverseSwitch = TeamName + "RotationReverseSwitch";        // 回転操作の左右反転のオンオフ "RotationReverseSwitch"

        // ランキング
        public static string RankingInt = TeamName + "RankingScore";        //                           "RankingScore"                            
        /// <summary>
        /// Key text is "RankingName" while the field name ends in _int.
        /// </summary>
        public static string RankingName_int = TeamName + "RankingName";
        public static string RankingPerfect = TeamName + "RankingPerfect";  // "RankingPerfect"
    }
}
