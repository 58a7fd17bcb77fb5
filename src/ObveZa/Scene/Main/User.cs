/*
 * Plain data classes for server responses, with no logic. Each holds public fields that a JSON
 * reader fills, as QuestListManager does with GetJson<EggList>, so the field names and types here
 * shape how a response is read. Nested lists are arrays, and the user and egg responses end with
 * status and eof fields.
 */
namespace ObveZa.Scene.Main {
    #region user_status

    // ver2.0.0

    // user/updateUserStatus より取得できる、
    // ユーザーステータスのパラメータを格納するクラス

    public class UserStatus {
        /// <summary>
        /// Response to the request built by Service.UpdateUserStatus, which sends most of these
        /// fields as fixed zeros or empty strings.
        /// </summary>
        public int      userId;                 // ユーザーID
        public string   userPass;               // ユーザーパスワード
        public string   deviceId;               // デバイスID
        public string   countryCode;            // 国コード
        public string   userName;               // ユーザー名
        public int      iconId;                 // アイコンID
        public int      userLevel;              // ユーザーレベル
        public int      userState01;            // ユーザー状態1（　不明　）
        public int      userState02;            // ユーザー状態2（　不明　）
        public int      userState03;            // ユーザー状態3（　不明　）
        public int      userState04;            // ユーザー状態4（　不明　）
        public int      userState05;            // ユーザー状態5（　不明　）
        public int      appVer;                 // APPバージョン
        public string   model;                  // デバイス型番
        public string   resisteredId;           // リソース
        public string   comment;                // コメント
        public bool     status;                 // ステータス
        public bool     eof;                    // EOF
    }

    #endregion

    #region egg_status

    // ver2.0.0

    // egg/loadCurrentEggStatus
    // egg/loadEggStatusById

    // 上記２つのURLにリクエストを送信し、取得したJsonデータを、CSにMappingするための中間クラス

    public class EggStatus {

        /*
         * JsonArray countDownListのMappingクラス
         */
        public class CountDown {
            /// <summary>
            /// One entry of countDownList; both values are kept as raw strings, the time included.
            /// </summary>
            public string  userText;
            public string  updateDatetime;
        }

        public int      eggId;                  // タマゴID
        public string   eggName;                // タマゴ名
        /// <summary>
        /// QuestListManager treats a value of 0 or less as a cleared quest and shows questClearText
        /// instead of the number.
        /// </summary>
        public int      eggCount;               // タマゴ叩き残数
        public int      eggCountMax;            // タマゴ叩き最大数
        public string   insertDatetime;         // インターネット日時
        public string   updateDatetime;         // 更新日時 (現在使用していない)
        public string   eventStart;             // 開始日
        public string   eventEnd;               // 終了日
        public bool     isEvent;                // イベント開催フラグ
        public int      eggState01;             // 状態1
        public int      eggState02;             // 状態2
        public int      eggState03;             // 状態3
        public int      eggState04;             // 状態4
        public int      eggState05;             // 状態5
        public string   eggUrl01;               // タマゴ切り替え用Url1
        public string   eggUrl02;               // タマゴ切り替え用Url2
        public string   eggUrl03;               // タマゴ切り替え用Url3
        public string   imageName01;            // イメージ名（仕様変更により使用しない）
        public string   imageName02;            // イメージ名（仕様変更により使用しない）
        public string   imageName03;            // イメージ名（仕様変更により使用しない）
        public string   pieceUrl01;             // 孵化アニメーション箇所1
        public string   pieceUrl02;             // 孵化アニメーション箇所2
        public string   pieceUrl03;             // 孵化アニメーション箇所3
        public string   pieceName01;            // 孵化アニメーション名1
        public string   pieceName02;            // 孵化アニメーション名2
        public string   pieceName03;            // 孵化アニメーション名3
        public string   bgUrl;                  // 背景リソースパス
        public string   libUrl;                 // ライブラリーリソースパス
        public CountDown[]  countDownList;      // ユーザータッチ情報
        public bool     status;                 // ステータス
        public bool     eof;                    // Eof
        public int      lastEggCount;           // 卵の残数をタッチ後でなにも情報が無いやつ。0が入っていて、このままでは使用不可能（通信後も0が入っているときがある）
    }

    #region egg_list

        // ver2.0.0
        // タマゴの連続データの場合は、上記のタマゴステータスリストを参照して下記クラスに取りまとめられる。

        // egg/loadPastEggsStatus
        // egg/loadEggsStatus
        // これを使います！
        public class EggList {
            /// <summary>
            /// Filled by GetJson&lt;EggList&gt; in QuestListManager, which skips null elements and
            /// treats a null or empty array as a failed load.
            /// </summary>
            public EggStatus[]      eggList;            // タマゴステータスリスト
        }

    #endregion

    #endregion

    #region ranking

    // ver2.0.0
    // useregg/loadEggRankingList

    // 上記URLにリクエストを送信し、取得したJsonデータを、CSにMappingするためのクラス

    public class RankingStatus {
        /// <summary>
        /// Rank and points are strings, so sorting or arithmetic on them needs parsing first.
        /// </summary>
        public string   rankNo;         // 順位
        public string   point;          // 得点
        public string   userName;       // ユーザー名
        public string   countryCode;    // 国コード
        public string   updateTime;     // 更新日時
    }

    public class RankingStatusList {
        public string           rankName;           // ランキング名
        public RankingStatus[]  rankList;           // ランキングステータスリスト
    }

    #endregion

    #region ranking_category

    // ver2.0.0+
    // useregg/loadRankingCategoryList

    // 上記URLにリクエストを送信し、取得したJsonデータを、CSにMappingするためのクラス

    public class RankingCategoryStatus {
        public int      catId;              // カテゴリID
        public string   catName;            // カテゴリ名
    }

    public class RankingCategoryStatusList {
        /// <summary>
        /// The RankingCategoryStatus array sits in a field named eggList, the same name EggList
        /// uses for its egg array.
        /// </summary>
        public RankingCategoryStatus[] eggList;     // ランキングタマゴステータスリスト
    }

    #endregion
}
