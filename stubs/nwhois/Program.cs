// Stand-in for the nwhois host program. It loads the plug-in DLLs named on its command line,
// reads comments from standard input, one a line as "<user id> <comment>", and hands each to
// every plug-in through NicoApi's Live debug mode, as a real comment stream would.
// Broadcaster comments are printed and sent back into the same stream. It exits at the end of input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using NicoApi;
using nwhois.plugin;

namespace nwhois.app
{
    /// <summary>
    /// プラグインに渡すホストです。放送主コメントは表示してからコメントの流れに戻します。
    /// </summary>
    public class PluginHost : IPluginHost
    {
        private Live _live;

        public PluginHost(Live live)
        {
            _live = live;
        }

        public bool CanPostMessage
        {
            get { return true; }
        }

        public void PostOwnerMessage(string message, string command)
        {
            Console.WriteLine(string.Format("{0} [{1}]", message, command));
            _live.PostDebugOwnerComment(message, command, "owner");
        }
    }

    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            Console.OutputEncoding = new UTF8Encoding(false);
            Control invoker = new Control();
            IntPtr handle = invoker.Handle;

            Live live = new Live();
            PluginHost host = new PluginHost(live);
            List<IPlugin> plugins = new List<IPlugin>();
            foreach (string path in args)
            {
                foreach (Type type in Assembly.LoadFrom(Path.GetFullPath(path)).GetTypes())
                {
                    if (typeof(IPlugin).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface)
                    {
                        plugins.Add((IPlugin)Activator.CreateInstance(type));
                    }
                }
            }

            //視聴者のコメントが各プラグインに渡ったら次の行を読む
            AutoResetEvent delivered = new AutoResetEvent(false);
            live.ReceiveChat += delegate(object sender, ChatReceiveEventArgs e)
            {
                try
                {
                    invoker.Invoke((MethodInvoker)delegate
                    {
                        foreach (IPlugin plugin in plugins)
                        {
                            plugin.OnComment(e.Chat);
                        }
                    });
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex.Message);
                }
                if (e.Chat.Premium != 3)
                {
                    delivered.Set();
                }
            };
            live.StartDebugMode();

            foreach (IPlugin plugin in plugins)
            {
                plugin.Host = host;
                plugin.Run();
            }

            Thread reader = new Thread(delegate()
            {
                StreamReader input = new StreamReader(Console.OpenStandardInput(), Encoding.UTF8);
                string line;
                while ((line = input.ReadLine()) != null)
                {
                    int space = line.IndexOf(' ');
                    if (space < 1)
                    {
                        continue;
                    }
                    live.PostDebugComment(line.Substring(space + 1), "", line.Substring(0, space), false);
                    delivered.WaitOne(10000, false);
                }
                Thread.Sleep(1000);
                invoker.BeginInvoke((MethodInvoker)delegate { Application.Exit(); });
            });
            reader.IsBackground = true;
            reader.Start();
            Application.Run();
        }
    }
}
