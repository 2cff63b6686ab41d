// Stand-in for FNF.Utility.BouyomiChanRemoting, the client of the Bouyomi-chan speech program.
// JukeBox only constructs it.
namespace FNF.Utility
{
    /// <summary>棒読みちゃんへの接続</summary>
    public class BouyomiChanRemoting
    {
    }
}
