// Stand-in for Microsoft.VisualBasic's Strings.StrConv, which Mono here lacks and no served package
// holds. Uppercase, Wide and Narrow do the real conversion: ASCII and space to and from full width,
// and half-width katakana (with its voiced marks) to and from full width.
using System.Globalization;
using System.Text;

namespace Microsoft.VisualBasic
{
    /// <summary>StrConv の変換の種類</summary>
    public enum VbStrConv
    {
        Uppercase = 1,
        Wide = 4,
        Narrow = 8
    }

    /// <summary>文字列の関数</summary>
    public static class Strings
    {
        private const string HalfKana = "｡｢｣､･ｦｧｨｩｪｫｬｭｮｯｰｱｲｳｴｵｶｷｸｹｺｻｼｽｾｿﾀﾁﾂﾃﾄﾅﾆﾇﾈﾉﾊﾋﾌﾍﾎﾏﾐﾑﾒﾓﾔﾕﾖﾗﾘﾙﾚﾛﾜﾝﾞﾟ";
        private const string FullKana = "。「」、・ヲァィゥェォャュョッーアイウエオカキクケコサシスセソタチツテトナニヌネノハヒフヘホマミムメモヤユヨラリルレロワン゛゜";
        private const string Voiced = "ガギグゲゴザジズゼゾダヂヅデドバビブベボヴ";
        private const string VoicedBase = "カキクケコサシスセソタチツテトハヒフヘホウ";
        private const string SemiVoiced = "パピプペポ";
        private const string SemiVoicedBase = "ハヒフヘホ";

        /// <summary>文字列を変換します。</summary>
        public static string StrConv(string str, VbStrConv conversion, int localeID)
        {
            if (str == null)
            {
                return null;
            }
            if ((conversion & VbStrConv.Uppercase) != 0)
            {
                str = str.ToUpper(CultureInfo.InvariantCulture);
            }
            if ((conversion & VbStrConv.Wide) != 0)
            {
                str = toWide(str);
            }
            if ((conversion & VbStrConv.Narrow) != 0)
            {
                str = toNarrow(str);
            }
            return str;
        }

        private static string toWide(string str)
        {
            StringBuilder sb = new StringBuilder(str.Length);
            for (int i = 0; i < str.Length; i++)
            {
                char c = str[i];
                int kana = HalfKana.IndexOf(c);
                if (c == ' ')
                {
                    sb.Append('\u3000');
                }
                else if (c > ' ' && c <= '~')
                {
                    sb.Append((char)(c - '!' + '！'));
                }
                else if (kana >= 0)
                {
                    char full = FullKana[kana];
                    char mark = i + 1 < str.Length ? str[i + 1] : '\0';
                    int voiced = VoicedBase.IndexOf(full);
                    int semiVoiced = SemiVoicedBase.IndexOf(full);
                    if (mark == 'ﾞ' && voiced >= 0)
                    {
                        full = Voiced[voiced];
                        i++;
                    }
                    else if (mark == 'ﾟ' && semiVoiced >= 0)
                    {
                        full = SemiVoiced[semiVoiced];
                        i++;
                    }
                    sb.Append(full);
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        private static string toNarrow(string str)
        {
            StringBuilder sb = new StringBuilder(str.Length);
            foreach (char c in str)
            {
                int kana = FullKana.IndexOf(c);
                int voiced = Voiced.IndexOf(c);
                int semiVoiced = SemiVoiced.IndexOf(c);
                if (c == '\u3000')
                {
                    sb.Append(' ');
                }
                else if (c >= '！' && c <= '～')
                {
                    sb.Append((char)(c - '！' + '!'));
                }
                else if (kana >= 0)
                {
                    sb.Append(HalfKana[kana]);
                }
                else if (voiced >= 0)
                {
                    sb.Append(HalfKana[FullKana.IndexOf(VoicedBase[voiced])]).Append('ﾞ');
                }
                else if (semiVoiced >= 0)
                {
                    sb.Append(HalfKana[FullKana.IndexOf(SemiVoicedBase[semiVoiced])]).Append('ﾟ');
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }
    }
}
