// Stand-in for Shell32, the Windows shell's file details. GetDetailsOf reads the file's tags with
// TagLibSharp at the columns that JukeBox reads: artist, title, album at 9, 10, 17 (XP) and
// at 13, 21, 14 (Vista and 7); "" elsewhere and where a tag is empty.
using System.IO;

namespace Shell32
{
    /// <summary>シェル</summary>
    public class Shell
    {
        /// <summary>フォルダを開きます。</summary>
        public Folder NameSpace(string folder)
        {
            return new Folder(folder);
        }
    }

    /// <summary>フォルダ内のファイル</summary>
    public class FolderItem
    {
        internal string Path;
    }

    /// <summary>フォルダ</summary>
    public class Folder
    {
        private string _path;

        internal Folder(string path)
        {
            _path = path;
        }

        /// <summary>フォルダ内のファイルを取得します。無ければnullです。</summary>
        public FolderItem ParseName(string name)
        {
            string path = System.IO.Path.Combine(_path, name);
            if (!File.Exists(path))
            {
                return null;
            }
            FolderItem item = new FolderItem();
            item.Path = path;
            return item;
        }

        /// <summary>ファイルの詳細の列の値を取得します。</summary>
        public string GetDetailsOf(FolderItem item, int column)
        {
            if (item == null)
            {
                return "";
            }
            try
            {
                using (TagLib.File file = TagLib.File.Create(item.Path))
                {
                    string value = null;
                    switch (column)
                    {
                        case 9:
                        case 13:
                            value = file.Tag.FirstPerformer;
                            break;
                        case 10:
                        case 21:
                            value = file.Tag.Title;
                            break;
                        case 14:
                        case 17:
                            value = file.Tag.Album;
                            break;
                    }
                    return value ?? "";
                }
            }
            catch (TagLib.UnsupportedFormatException)
            {
                return "";
            }
            catch (TagLib.CorruptFileException)
            {
                return "";
            }
        }
    }
}
