namespace JukeBox.Properties
{
    /// <summary>
    /// nジュークボックスの設定です。ユーザーごとに保存されます。
    /// </summary>
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>サウンドエンジン</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Windows Media Player")]
        public string SoundEngine
        {
            get { return ((string)(this["SoundEngine"])); }
            set { this["SoundEngine"] = value; }
        }

        /// <summary>音量</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("50")]
        public int BaseVolume
        {
            get { return ((int)(this["BaseVolume"])); }
            set { this["BaseVolume"] = value; }
        }

        /// <summary>曲格納フォルダ</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string BaseMusicFolder
        {
            get { return ((string)(this["BaseMusicFolder"])); }
            set { this["BaseMusicFolder"] = value; }
        }

        /// <summary>ユーザーが変更できる最大音量</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public int UserMaxvolume
        {
            get { return ((int)(this["UserMaxvolume"])); }
            set { this["UserMaxvolume"] = value; }
        }

        /// <summary>ユーザーが変更できる最小音量</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int UserMinvolume
        {
            get { return ((int)(this["UserMinvolume"])); }
            set { this["UserMinvolume"] = value; }
        }

        /// <summary>次のリクエストまでの時間(秒)</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("60")]
        public int ReqestTime
        {
            get { return ((int)(this["ReqestTime"])); }
            set { this["ReqestTime"] = value; }
        }

        /// <summary>ニコ動の再生モード</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int PlayMode
        {
            get { return ((int)(this["PlayMode"])); }
            set { this["PlayMode"] = value; }
        }

        /// <summary>運営コメントで知らせる</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool CommentTalk
        {
            get { return ((bool)(this["CommentTalk"])); }
            set { this["CommentTalk"] = value; }
        }

        /// <summary>ジュークボックス機能を使う</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool JukeBoxAlive
        {
            get { return ((bool)(this["JukeBoxAlive"])); }
            set { this["JukeBoxAlive"] = value; }
        }

        /// <summary>リクエストしたユーザーのみ操作できる</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool UserCommandOnly
        {
            get { return ((bool)(this["UserCommandOnly"])); }
            set { this["UserCommandOnly"] = value; }
        }

        /// <summary>ヒットした曲を一覧に表示する</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool HitMusicList
        {
            get { return ((bool)(this["HitMusicList"])); }
            set { this["HitMusicList"] = value; }
        }

        /// <summary>Vista/7の列番号でタグを読む</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool win7User
        {
            get { return ((bool)(this["win7User"])); }
            set { this["win7User"] = value; }
        }

        /// <summary>曲が見つかったときのメッセージ</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("「{0}」で{1}曲見つかりました")]
        public string HitMessage
        {
            get { return ((string)(this["HitMessage"])); }
            set { this["HitMessage"] = value; }
        }

        /// <summary>曲が見つからなかったときのメッセージ</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("「{0}」は見つかりませんでした")]
        public string NothingMessage
        {
            get { return ((string)(this["NothingMessage"])); }
            set { this["NothingMessage"] = value; }
        }

        /// <summary>次のリクエストまでの待機メッセージ</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("次のリクエストまであと{0}秒お待ちください")]
        public string RequestMachi
        {
            get { return ((string)(this["RequestMachi"])); }
            set { this["RequestMachi"] = value; }
        }

        /// <summary>曲を停止した時のメッセージ</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("曲を停止しました")]
        public string MusicStopMessage
        {
            get { return ((string)(this["MusicStopMessage"])); }
            set { this["MusicStopMessage"] = value; }
        }

        /// <summary>音量を変更した時のメッセージ</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("音量を{0}に変更しました")]
        public string VolumeChangeMessage
        {
            get { return ((string)(this["VolumeChangeMessage"])); }
            set { this["VolumeChangeMessage"] = value; }
        }

        /// <summary>リクエストの受付開始メッセージ</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("リクエストを受け付けます")]
        public string RequestStartMsg
        {
            get { return ((string)(this["RequestStartMsg"])); }
            set { this["RequestStartMsg"] = value; }
        }

        /// <summary>リクエストワードの最小文字数</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int RequestMinLength
        {
            get { return ((int)(this["RequestMinLength"])); }
            set { this["RequestMinLength"] = value; }
        }

        /// <summary>リクエストワードが短いときのメッセージ</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("リクエストは{0}文字以上で入力してください")]
        public string RequestMinLenMsg
        {
            get { return ((string)(this["RequestMinLenMsg"])); }
            set { this["RequestMinLenMsg"] = value; }
        }

        /// <summary>一覧のNoの幅</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("50")]
        public int DsWidth1
        {
            get { return ((int)(this["DsWidth1"])); }
            set { this["DsWidth1"] = value; }
        }

        /// <summary>一覧の曲名の幅</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("200")]
        public int DsWidth2
        {
            get { return ((int)(this["DsWidth2"])); }
            set { this["DsWidth2"] = value; }
        }

        /// <summary>一覧のアルバムの幅</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("150")]
        public int DsWidth3
        {
            get { return ((int)(this["DsWidth3"])); }
            set { this["DsWidth3"] = value; }
        }

        /// <summary>一覧のアーティストの幅</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("150")]
        public int DsWidth4
        {
            get { return ((int)(this["DsWidth4"])); }
            set { this["DsWidth4"] = value; }
        }

        /// <summary>184のユーザーのリクエストを断る</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IyayoUser
        {
            get { return ((bool)(this["IyayoUser"])); }
            set { this["IyayoUser"] = value; }
        }

        /// <summary>184付ユーザーがリクエストした時のメッセージ</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("184ではリクエストできません")]
        public string IyayoUserMessage
        {
            get { return ((string)(this["IyayoUserMessage"])); }
            set { this["IyayoUserMessage"] = value; }
        }

        /// <summary>サブウインドウのフォント名</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string fontName
        {
            get { return ((string)(this["fontName"])); }
            set { this["fontName"] = value; }
        }

        /// <summary>サブウインドウのフォントインデックス</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int fontIndex
        {
            get { return ((int)(this["fontIndex"])); }
            set { this["fontIndex"] = value; }
        }

        /// <summary>サブウインドウの文字サイズ</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("12")]
        public int fontSize
        {
            get { return ((int)(this["fontSize"])); }
            set { this["fontSize"] = value; }
        }

        /// <summary>サブウインドウの背景色</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Black")]
        public global::System.Drawing.Color back_color
        {
            get { return ((global::System.Drawing.Color)(this["back_color"])); }
            set { this["back_color"] = value; }
        }

        /// <summary>サブウインドウの文字色</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("White")]
        public global::System.Drawing.Color text_color
        {
            get { return ((global::System.Drawing.Color)(this["text_color"])); }
            set { this["text_color"] = value; }
        }

        /// <summary>サブウインドウに曲名を表示する</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SubScreenDisp_Enable
        {
            get { return ((bool)(this["SubScreenDisp_Enable"])); }
            set { this["SubScreenDisp_Enable"] = value; }
        }

        /// <summary>サブウインドウの文字スタイル</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("標準")]
        public string FontStyle
        {
            get { return ((string)(this["FontStyle"])); }
            set { this["FontStyle"] = value; }
        }

        /// <summary>サブウインドウを常に最前面に表示する</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool TopMost_Enable
        {
            get { return ((bool)(this["TopMost_Enable"])); }
            set { this["TopMost_Enable"] = value; }
        }

        /// <summary>サブウインドウの位置X</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int SubWindow_X
        {
            get { return ((int)(this["SubWindow_X"])); }
            set { this["SubWindow_X"] = value; }
        }

        /// <summary>サブウインドウの位置Y</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int SubWindow_Y
        {
            get { return ((int)(this["SubWindow_Y"])); }
            set { this["SubWindow_Y"] = value; }
        }

        /// <summary>ランダムに再生する</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool RandamMusic
        {
            get { return ((bool)(this["RandamMusic"])); }
            set { this["RandamMusic"] = value; }
        }

        /// <summary>プラグイン起動時にWinampも起動する</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool WinampKidou
        {
            get { return ((bool)(this["WinampKidou"])); }
            set { this["WinampKidou"] = value; }
        }

        /// <summary>Winampのパス</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string WinampEXE
        {
            get { return ((string)(this["WinampEXE"])); }
            set { this["WinampEXE"] = value; }
        }
    }
}
