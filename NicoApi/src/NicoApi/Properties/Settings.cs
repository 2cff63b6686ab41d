namespace NicoApi.Properties
{
    /// <summary>
    /// ライブラリの設定です。
    /// </summary>
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>ユーザーページからニックネームを取り出す正規表現。グループ1がニックネームです。</summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<h2><strong>([^<>]+)</strong>さん</h2>")]
        public string UserProfileNameRegPattern
        {
            get { return ((string)(this["UserProfileNameRegPattern"])); }
        }
    }
}
