using System;
using System.Drawing;
using System.Windows.Forms;

namespace JukeBox
{
    /// <summary>
    /// 曲情報を表示するサブウインドウです。
    /// </summary>
    public class MiniForm : Form
    {
        public System.Windows.Forms.TextBox txtMusicInfo;

        public MiniForm()
        {
            this.txtMusicInfo = new System.Windows.Forms.TextBox();
            this.txtMusicInfo.Dock = DockStyle.Fill;
            this.txtMusicInfo.Multiline = true;
            this.txtMusicInfo.ReadOnly = true;
            this.Controls.Add(this.txtMusicInfo);
            this.ClientSize = new Size(480, 60);
            this.StartPosition = FormStartPosition.Manual;
            this.ShowInTaskbar = false;
            this.Name = "MiniForm";
            this.Text = "曲情報";
            this.LocationChanged += new EventHandler(this.MiniForm_LocationChanged);
        }

        /// <summary>
        /// 曲情報を表示します。
        /// </summary>
        public void SetMusicInfo(string info)
        {
            txtMusicInfo.Text = info;
        }

        /// <summary>
        /// 移動した位置を設定に書き込みます。表示前に置かれた位置は書きません。
        /// </summary>
        private void MiniForm_LocationChanged(object sender, EventArgs e)
        {
            if (this.Visible == false) return;
            JukeBoxSettings._SubWindow_X = this.Left;
            JukeBoxSettings._SubWindow_Y = this.Top;
        }
    }
}
