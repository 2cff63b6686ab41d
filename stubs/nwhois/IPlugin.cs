// Stand-in for the plug-in interfaces of nwhois, the comment viewer that loads plug-ins.
// Only the members that nジュークボックス and the stand-in host call.
namespace nwhois.plugin
{
    /// <summary>nwhois が読み込むプラグインです。</summary>
    public interface IPlugin
    {
        /// <summary>プラグインを読み込んだホストを取得または設定します。</summary>
        IPluginHost Host { get; set; }

        /// <summary>プラグインを起動します。</summary>
        void Run();

        /// <summary>放送のコメントを受け取ります。</summary>
        void OnComment(NicoApi.Chat chat);
    }

    /// <summary>プラグインから使うホストの機能です。</summary>
    public interface IPluginHost
    {
        /// <summary>放送主コメントを送れるかどうかを取得します。</summary>
        bool CanPostMessage { get; }

        /// <summary>放送主コメントを送ります。</summary>
        void PostOwnerMessage(string message, string command);
    }
}
