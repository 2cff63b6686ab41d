using System;
using nwhois.plugin;

namespace JukeBox
{
    /// <summary>
    /// nwhois から呼ばれる nジュークボックス のプラグインです。
    /// </summary>
    public class JukeBoxPlugin : IPlugin
    {
        private IPluginHost _host;
        private JukeBoxSettings _settings;

        public IPluginHost Host
        {
            get { return _host; }
            set { _host = value; }
        }

        /// <summary>
        /// 設定画面を表示します。閉じられた画面は隠れているだけなので、再び表示します。
        /// </summary>
        public void Run()
        {
            if (_settings == null)
            {
                _settings = new JukeBoxSettings(_host);
            }
            _settings.Show();
        }

        /// <summary>
        /// コメントをリクエストとして処理します。
        /// </summary>
        public void OnComment(NicoApi.Chat chat)
        {
            if (_settings != null)
            {
                _settings.MusicSerch(chat.Message, chat.UserId, false, chat.IsCaster);
            }
        }
    }
}
