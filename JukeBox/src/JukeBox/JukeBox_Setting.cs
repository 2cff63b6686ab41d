/*
 * Runs a chat-driven jukebox inside a plugin form: it keeps every option in fields mirrored from
 * the controls and Properties.Settings, builds a searchable song database from a music folder, and
 * plays matches through either Windows Media Player or Winamp. Chat text goes to MusicSerch, which
 * tests prefix commands in a fixed order (telop text, stop video, stop, replay, next, previous,
 * request, volume, video IDs) and replies through the host's PostOwnerMessage. A request queries
 * the DataSet loaded from MusicInfoData.xml, fills MusicLib with 'TITLE|ARTIST|ALBUM|path' entries
 * and picks _musicPosition either in order or through the UniqueRandom/urand shuffle. Play,
 * MakeDispInfo, WriteMusicList and the optional MiniForm then show the song. A 5-second timer
 * (CheckMusic) advances through MusicLib whenever the active player is idle. Settings load in the
 * constructor and are saved by the save button or a non-user close, while a user close only hides
 * the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using WMPLib;
using System.IO;
using System.Text.RegularExpressions;
using Shell32;
using nwhois.app;

using System.Diagnostics;

using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;

using FNF.Utility;
using nwhois.plugin;

namespace JukeBox
{
    /// <summary>
    /// Form that doubles as the jukebox engine: besides the option controls it holds the playlist
    /// (MusicLib), the cursor into it, both player back ends and the chat-command parser, so hiding
    /// the window does not stop playback or command handling.
    /// </summary>
    public class JukeBoxSettings : Form
    {
        private const string SETTING_FILE_NAME = "nJukeBox.bin";
        /// <summary>
        /// Host that receives replies through PostOwnerMessage; callers test CanPostMessage first
        /// in most paths and swallow any exception the post throws.
        /// </summary>
        private IPluginHost _host;

        #region Windows フォーム デザイナーで生成されたコード

        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Timer timTimer;
        private System.Windows.Forms.CheckBox chkWin7;
        private System.Windows.Forms.Button btnDBMake;
        private System.Windows.Forms.CheckBox chkHitMusicList;
        private System.Windows.Forms.Label lblMusicInfo;
        public System.Windows.Forms.TextBox txtMusicInfo;
        private System.Windows.Forms.Button btnTsugi;
        private System.Windows.Forms.Button btnMae;
        private System.Windows.Forms.CheckBox chkUserOnly;
        private System.Windows.Forms.Button btnJukeStop;
        private System.Windows.Forms.CheckBox chkJukeBox;
        private System.Windows.Forms.CheckBox chkUneiComment;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox cboPlayMode;
        private System.Windows.Forms.Label lblUserMinVol;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtReqTime;
        private System.Windows.Forms.Label lblUserMaxVol;
        public System.Windows.Forms.DataGridView lsbFileList;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblPitch;
        private System.Windows.Forms.Label lblVolume;
        private System.Windows.Forms.TrackBar tbrVolume;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.TextBox txtFile;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.TextBox txtMusicFolder;
        private System.Windows.Forms.Label lblMusicFolder;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label lblHit;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox txtHitMessage;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox txtNothingMessage;
        private System.Windows.Forms.TextBox txtRequestMachi;
        private System.Windows.Forms.TextBox txtMusicStopMessage;
        private System.Windows.Forms.TextBox txtVolumeChangeMessage;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column2;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column3;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column4;
        private System.Windows.Forms.CheckBox chkIyayoUser;
        private System.Windows.Forms.TextBox txtIyayoMessage;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Button btnMusicMute;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.ComboBox cboFont;
        private System.Windows.Forms.NumericUpDown mFontSize;
        private System.Windows.Forms.CheckBox chkSubScreen;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label mTextColor;
        private System.Windows.Forms.ColorDialog mColorDialog;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label mBackColor;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.ComboBox cboFontStyle;
        private System.Windows.Forms.CheckBox chkTopMost_Enable;
        private System.Windows.Forms.CheckBox chkRandamMusic;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.ComboBox cboSoundEngine;
        private System.Windows.Forms.TabPage tabPage4;
        private System.Windows.Forms.CheckBox chkWinampKidou;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.TextBox txtWinamp_EXE;
        private System.Windows.Forms.Button btnWinamp;
        private System.Windows.Forms.Button btnSettingSave;
        private System.Windows.Forms.TextBox txtRequestStartMsg;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.NumericUpDown numUserMaxVol;
        private System.Windows.Forms.NumericUpDown numUserMinVol;
        private System.Windows.Forms.NumericUpDown numRequestMinLength;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.TextBox txtRequestMinLenMsg;
        private System.Windows.Forms.Label label19;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Any exception thrown while disposing the components or the base form is swallowed,
            // so Dispose never passes an error back to its caller.
            try
            {
                if (disposing && (components != null))
                {
                    components.Dispose();
                }
                base.Dispose(disposing);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Designer layout. Besides placing controls it wires every change handler, so later value
        /// assignments in loadSettings raise those handlers. It also creates timTimer already
        /// enabled with a 5000 ms interval, so CheckMusic starts polling once the message loop
        /// runs.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(JukeBoxSettings));
            this.timTimer = new System.Windows.Forms.Timer(this.components);
            this.chkWin7 = new System.Windows.Forms.CheckBox();
            this.btnDBMake = new System.Windows.Forms.Button();
            this.chkHitMusicList = new System.Windows.Forms.CheckBox();
            this.lblMusicInfo = new System.Windows.Forms.Label();
            this.txtMusicInfo = new System.Windows.Forms.TextBox();
            this.btnTsugi = new System.Windows.Forms.Button();
            this.btnMae = new System.Windows.Forms.Button();
            this.chkUserOnly = new System.Windows.Forms.CheckBox();
            this.btnJukeStop = new System.Windows.Forms.Button();
            this.chkJukeBox = new System.Windows.Forms.CheckBox();
            this.chkUneiComment = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cboPlayMode = new System.Windows.Forms.ComboBox();
            this.lblUserMinVol = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.txtReqTime = new System.Windows.Forms.TextBox();
            this.lblUserMaxVol = new System.Windows.Forms.Label();
            this.lsbFileList = new System.Windows.Forms.DataGridView();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.label1 = new System.Windows.Forms.Label();
            this.lblPitch = new System.Windows.Forms.Label();
            this.lblVolume = new System.Windows.Forms.Label();
            this.tbrVolume = new System.Windows.Forms.TrackBar();
            this.button1 = new System.Windows.Forms.Button();
            this.txtFile = new System.Windows.Forms.TextBox();
            this.button3 = new System.Windows.Forms.Button();
            this.txtMusicFolder = new System.Windows.Forms.TextBox();
            this.lblMusicFolder = new System.Windows.Forms.Label();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.btnSettingSave = new System.Windows.Forms.Button();
            this.label14 = new System.Windows.Forms.Label();
            this.cboSoundEngine = new System.Windows.Forms.ComboBox();
            this.chkRandamMusic = new System.Windows.Forms.CheckBox();
            this.btnMusicMute = new System.Windows.Forms.Button();
            this.chkIyayoUser = new System.Windows.Forms.CheckBox();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.txtIyayoMessage = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.txtVolumeChangeMessage = new System.Windows.Forms.TextBox();
            this.txtMusicStopMessage = new System.Windows.Forms.TextBox();
            this.txtRequestMachi = new System.Windows.Forms.TextBox();
            this.txtNothingMessage = new System.Windows.Forms.TextBox();
            this.txtHitMessage = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.lblHit = new System.Windows.Forms.Label();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.chkTopMost_Enable = new System.Windows.Forms.CheckBox();
            this.label13 = new System.Windows.Forms.Label();
            this.cboFontStyle = new System.Windows.Forms.ComboBox();
            this.label12 = new System.Windows.Forms.Label();
            this.mBackColor = new System.Windows.Forms.Label();
            this.mTextColor = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.cboFont = new System.Windows.Forms.ComboBox();
            this.mFontSize = new System.Windows.Forms.NumericUpDown();
            this.chkSubScreen = new System.Windows.Forms.CheckBox();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.chkWinampKidou = new System.Windows.Forms.CheckBox();
            this.label15 = new System.Windows.Forms.Label();
            this.txtWinamp_EXE = new System.Windows.Forms.TextBox();
            this.btnWinamp = new System.Windows.Forms.Button();
            this.mColorDialog = new System.Windows.Forms.ColorDialog();
            this.label16 = new System.Windows.Forms.Label();
            this.txtRequestStartMsg = new System.Windows.Forms.TextBox();
            this.numUserMaxVol = new System.Windows.Forms.NumericUpDown();
            this.numUserMinVol = new System.Windows.Forms.NumericUpDown();
            this.label17 = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.numRequestMinLength = new System.Windows.Forms.NumericUpDown();
            this.txtRequestMinLenMsg = new System.Windows.Forms.TextBox();
            this.label19 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.lsbFileList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbrVolume)).BeginInit();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tabPage3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mFontSize)).BeginInit();
            this.tabPage4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numUserMaxVol)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numUserMinVol)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numRequestMinLength)).BeginInit();
            this.SuspendLayout();
            // 
            // timTimer
            // 
            this.timTimer.Enabled = true;
            this.timTimer.Interval = 5000;
            this.timTimer.Tick += new System.EventHandler(this.CheckMusic);
            // 
            // chkWin7
            // 
            this.chkWin7.AutoSize = true;
            this.chkWin7.ForeColor = System.Drawing.Color.Blue;
            this.chkWin7.Location = new System.Drawing.Point(13, 215);
            this.chkWin7.Margin = new System.Windows.Forms.Padding(2);
            this.chkWin7.Name = "chkWin7";
            this.chkWin7.Size = new System.Drawing.Size(348, 17);
            this.chkWin7.TabIndex = 104;
            this.chkWin7.Text = "Vista、Win7ユーザーの方はここをチェック・オンしてください";
            this.chkWin7.UseVisualStyleBackColor = true;
            this.chkWin7.CheckedChanged += new System.EventHandler(this.chkWin7_CheckedChanged);
            // 
            // btnDBMake
            // 
            this.btnDBMake.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnDBMake.ForeColor = System.Drawing.Color.FromArgb(192, 0, 0);
            this.btnDBMake.Location = new System.Drawing.Point(378, 170);
            this.btnDBMake.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnDBMake.Name = "btnDBMake";
            this.btnDBMake.Size = new System.Drawing.Size(111, 60);
            this.btnDBMake.TabIndex = 103;
            this.btnDBMake.Text = "＊曲DB作成＊ \u3000 曲を追加した際は必ずポチッとなしましょう";
            this.btnDBMake.UseVisualStyleBackColor = true;
            this.btnDBMake.Click += new System.EventHandler(this.btnDBMake_Click);
            // 
            // chkHitMusicList
            // 
            this.chkHitMusicList.AutoSize = true;
            this.chkHitMusicList.Location = new System.Drawing.Point(13, 197);
            this.chkHitMusicList.Margin = new System.Windows.Forms.Padding(2);
            this.chkHitMusicList.Name = "chkHitMusicList";
            this.chkHitMusicList.Size = new System.Drawing.Size(325, 17);
            this.chkHitMusicList.TabIndex = 102;
            this.chkHitMusicList.Text = "ヒットした曲の一覧を表示する(CPU負荷がかかります)";
            this.chkHitMusicList.UseVisualStyleBackColor = true;
            this.chkHitMusicList.CheckedChanged += new System.EventHandler(this.chkHitMusicList_CheckedChanged);
            // 
            // lblMusicInfo
            // 
            this.lblMusicInfo.AutoSize = true;
            this.lblMusicInfo.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblMusicInfo.Location = new System.Drawing.Point(15, 256);
            this.lblMusicInfo.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblMusicInfo.Name = "lblMusicInfo";
            this.lblMusicInfo.Size = new System.Drawing.Size(103, 13);
            this.lblMusicInfo.TabIndex = 101;
            this.lblMusicInfo.Text = "現在演奏中の曲";
            // 
            // txtMusicInfo
            // 
            this.txtMusicInfo.Font = new System.Drawing.Font("MS UI Gothic", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.txtMusicInfo.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.txtMusicInfo.Location = new System.Drawing.Point(15, 271);
            this.txtMusicInfo.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.txtMusicInfo.Name = "txtMusicInfo";
            this.txtMusicInfo.Size = new System.Drawing.Size(638, 26);
            this.txtMusicInfo.TabIndex = 100;
            // 
            // btnTsugi
            // 
            this.btnTsugi.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnTsugi.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.btnTsugi.Location = new System.Drawing.Point(567, 202);
            this.btnTsugi.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnTsugi.Name = "btnTsugi";
            this.btnTsugi.Size = new System.Drawing.Size(70, 28);
            this.btnTsugi.TabIndex = 99;
            this.btnTsugi.Text = "次の曲＞";
            this.btnTsugi.UseVisualStyleBackColor = true;
            this.btnTsugi.Click += new System.EventHandler(this.btnTsugi_Click);
            // 
            // btnMae
            // 
            this.btnMae.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnMae.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.btnMae.Location = new System.Drawing.Point(497, 202);
            this.btnMae.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnMae.Name = "btnMae";
            this.btnMae.Size = new System.Drawing.Size(70, 28);
            this.btnMae.TabIndex = 98;
            this.btnMae.Text = "＜前の曲";
            this.btnMae.UseVisualStyleBackColor = true;
            this.btnMae.Click += new System.EventHandler(this.btnMae_Click);
            // 
            // chkUserOnly
            // 
            this.chkUserOnly.AutoSize = true;
            this.chkUserOnly.Location = new System.Drawing.Point(13, 162);
            this.chkUserOnly.Margin = new System.Windows.Forms.Padding(2);
            this.chkUserOnly.Name = "chkUserOnly";
            this.chkUserOnly.Size = new System.Drawing.Size(328, 17);
            this.chkUserOnly.TabIndex = 97;
            this.chkUserOnly.Text = "リクエストした人のみ次、前、音量コマンドを有効にする";
            this.chkUserOnly.UseVisualStyleBackColor = true;
            this.chkUserOnly.CheckedChanged += new System.EventHandler(this.chkUserOnly_CheckedChanged);
            // 
            // btnJukeStop
            // 
            this.btnJukeStop.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnJukeStop.ForeColor = System.Drawing.Color.Red;
            this.btnJukeStop.Location = new System.Drawing.Point(497, 170);
            this.btnJukeStop.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnJukeStop.Name = "btnJukeStop";
            this.btnJukeStop.Size = new System.Drawing.Size(140, 28);
            this.btnJukeStop.TabIndex = 96;
            this.btnJukeStop.Text = "■全曲停止";
            this.btnJukeStop.UseVisualStyleBackColor = true;
            this.btnJukeStop.Click += new System.EventHandler(this.btnJukeStop_Click_1);
            // 
            // chkJukeBox
            // 
            this.chkJukeBox.AutoSize = true;
            this.chkJukeBox.Font = new System.Drawing.Font("MS UI Gothic", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.chkJukeBox.ForeColor = System.Drawing.Color.Red;
            this.chkJukeBox.Location = new System.Drawing.Point(13, 141);
            this.chkJukeBox.Margin = new System.Windows.Forms.Padding(2);
            this.chkJukeBox.Name = "chkJukeBox";
            this.chkJukeBox.Size = new System.Drawing.Size(305, 19);
            this.chkJukeBox.TabIndex = 95;
            this.chkJukeBox.Text = "JukeBoxの有効(ﾁｪｯｸ有)\u3000無効(ﾁｪｯｸ無)";
            this.chkJukeBox.UseVisualStyleBackColor = true;
            this.chkJukeBox.CheckedChanged += new System.EventHandler(this.chkJukeBox_CheckedChanged);
            // 
            // chkUneiComment
            // 
            this.chkUneiComment.AutoSize = true;
            this.chkUneiComment.Location = new System.Drawing.Point(13, 179);
            this.chkUneiComment.Margin = new System.Windows.Forms.Padding(2);
            this.chkUneiComment.Name = "chkUneiComment";
            this.chkUneiComment.Size = new System.Drawing.Size(302, 17);
            this.chkUneiComment.TabIndex = 94;
            this.chkUneiComment.Text = "曲名、アーティスト名を運営コメントとして出力する";
            this.chkUneiComment.UseVisualStyleBackColor = true;
            this.chkUneiComment.CheckedChanged += new System.EventHandler(this.chkUneiComment_CheckedChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(327, 147);
            this.label3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(124, 13);
            this.label3.TabIndex = 93;
            this.label3.Text = "ニコ動URL受信再生";
            // 
            // cboPlayMode
            // 
            this.cboPlayMode.FormattingEnabled = true;
            this.cboPlayMode.Items.AddRange(new object[] {
            "0：サブ\u3000動画・音共に再生",
            "1：サブ\u3000音のみ再生",
            "2：再生しない",
            "3：メイン\u3000動画・音共に再生",
            "4：メイン\u3000音のみ再生"});
            this.cboPlayMode.Location = new System.Drawing.Point(456, 144);
            this.cboPlayMode.Margin = new System.Windows.Forms.Padding(2);
            this.cboPlayMode.Name = "cboPlayMode";
            this.cboPlayMode.Size = new System.Drawing.Size(183, 21);
            this.cboPlayMode.TabIndex = 92;
            this.cboPlayMode.SelectedIndexChanged += new System.EventHandler(this.ChangePlayMode);
            // 
            // lblUserMinVol
            // 
            this.lblUserMinVol.AutoSize = true;
            this.lblUserMinVol.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblUserMinVol.Location = new System.Drawing.Point(222, 92);
            this.lblUserMinVol.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblUserMinVol.Name = "lblUserMinVol";
            this.lblUserMinVol.Size = new System.Drawing.Size(185, 13);
            this.lblUserMinVol.TabIndex = 90;
            this.lblUserMinVol.Text = "ユーザーが設定できる最低音量";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(461, 70);
            this.label2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(138, 13);
            this.label2.TabIndex = 89;
            this.label2.Text = "リクエスト待機時間(秒)";
            // 
            // txtReqTime
            // 
            this.txtReqTime.Location = new System.Drawing.Point(601, 66);
            this.txtReqTime.Margin = new System.Windows.Forms.Padding(2);
            this.txtReqTime.Name = "txtReqTime";
            this.txtReqTime.Size = new System.Drawing.Size(34, 20);
            this.txtReqTime.TabIndex = 88;
            this.txtReqTime.TextChanged += new System.EventHandler(this.ReqestChange);
            // 
            // lblUserMaxVol
            // 
            this.lblUserMaxVol.AutoSize = true;
            this.lblUserMaxVol.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblUserMaxVol.Location = new System.Drawing.Point(222, 72);
            this.lblUserMaxVol.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblUserMaxVol.Name = "lblUserMaxVol";
            this.lblUserMaxVol.Size = new System.Drawing.Size(185, 13);
            this.lblUserMaxVol.TabIndex = 87;
            this.lblUserMaxVol.Text = "ユーザーが設定できる最大音量";
            // 
            // lsbFileList
            // 
            this.lsbFileList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.lsbFileList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column1,
            this.Column2,
            this.Column3,
            this.Column4});
            this.lsbFileList.Location = new System.Drawing.Point(15, 300);
            this.lsbFileList.Margin = new System.Windows.Forms.Padding(2);
            this.lsbFileList.Name = "lsbFileList";
            this.lsbFileList.RowHeadersVisible = false;
            this.lsbFileList.RowTemplate.Height = 21;
            this.lsbFileList.Size = new System.Drawing.Size(637, 199);
            this.lsbFileList.TabIndex = 85;
            // 
            // Column1
            // 
            this.Column1.HeaderText = "No";
            this.Column1.Name = "Column1";
            this.Column1.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Column1.Width = 40;
            // 
            // Column2
            // 
            this.Column2.HeaderText = "タイトル";
            this.Column2.Name = "Column2";
            this.Column2.Width = 300;
            // 
            // Column3
            // 
            this.Column3.HeaderText = "アルバム";
            this.Column3.Name = "Column3";
            this.Column3.Width = 200;
            // 
            // Column4
            // 
            this.Column4.HeaderText = "アーティスト";
            this.Column4.Name = "Column4";
            this.Column4.Width = 200;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label1.Location = new System.Drawing.Point(10, 44);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(117, 13);
            this.label1.TabIndex = 84;
            this.label1.Text = "コマンド(デバッグ用)";
            // 
            // lblPitch
            // 
            this.lblPitch.AutoSize = true;
            this.lblPitch.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblPitch.Location = new System.Drawing.Point(50, 95);
            this.lblPitch.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblPitch.Name = "lblPitch";
            this.lblPitch.Size = new System.Drawing.Size(165, 13);
            this.lblPitch.TabIndex = 83;
            this.lblPitch.Text = "0                50             100";
            // 
            // lblVolume
            // 
            this.lblVolume.AutoSize = true;
            this.lblVolume.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblVolume.Location = new System.Drawing.Point(7, 69);
            this.lblVolume.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblVolume.Name = "lblVolume";
            this.lblVolume.Size = new System.Drawing.Size(35, 13);
            this.lblVolume.TabIndex = 82;
            this.lblVolume.Text = "音量";
            // 
            // tbrVolume
            // 
            this.tbrVolume.Location = new System.Drawing.Point(42, 68);
            this.tbrVolume.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.tbrVolume.Maximum = 100;
            this.tbrVolume.Name = "tbrVolume";
            this.tbrVolume.Size = new System.Drawing.Size(172, 42);
            this.tbrVolume.SmallChange = 5;
            this.tbrVolume.TabIndex = 81;
            this.tbrVolume.TickFrequency = 10;
            this.tbrVolume.Scroll += new System.EventHandler(this.ChangeVolume);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(547, 42);
            this.button1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(46, 20);
            this.button1.TabIndex = 80;
            this.button1.Text = "発行";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // txtFile
            // 
            this.txtFile.Location = new System.Drawing.Point(127, 42);
            this.txtFile.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.txtFile.Name = "txtFile";
            this.txtFile.Size = new System.Drawing.Size(417, 20);
            this.txtFile.TabIndex = 79;
            this.txtFile.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtFile_KeyDown);
            // 
            // button3
            // 
            this.button3.Image = ((System.Drawing.Image)(resources.GetObject("button3.Image")));
            this.button3.Location = new System.Drawing.Point(603, 20);
            this.button3.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(32, 22);
            this.button3.TabIndex = 78;
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // txtMusicFolder
            // 
            this.txtMusicFolder.Location = new System.Drawing.Point(10, 21);
            this.txtMusicFolder.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.txtMusicFolder.Name = "txtMusicFolder";
            this.txtMusicFolder.Size = new System.Drawing.Size(591, 20);
            this.txtMusicFolder.TabIndex = 77;
            this.txtMusicFolder.TextChanged += new System.EventHandler(this.txtMusicFolder_TextChanged);
            // 
            // lblMusicFolder
            // 
            this.lblMusicFolder.AutoSize = true;
            this.lblMusicFolder.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblMusicFolder.Location = new System.Drawing.Point(8, 6);
            this.lblMusicFolder.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblMusicFolder.Name = "lblMusicFolder";
            this.lblMusicFolder.Size = new System.Drawing.Size(174, 13);
            this.lblMusicFolder.TabIndex = 76;
            this.lblMusicFolder.Text = "音楽ファイル格納上位フォルダ";
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Controls.Add(this.tabPage4);
            this.tabControl1.Location = new System.Drawing.Point(3, 3);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(670, 530);
            this.tabControl1.TabIndex = 105;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.numRequestMinLength);
            this.tabPage1.Controls.Add(this.label18);
            this.tabPage1.Controls.Add(this.label17);
            this.tabPage1.Controls.Add(this.numUserMinVol);
            this.tabPage1.Controls.Add(this.numUserMaxVol);
            this.tabPage1.Controls.Add(this.btnSettingSave);
            this.tabPage1.Controls.Add(this.label14);
            this.tabPage1.Controls.Add(this.cboSoundEngine);
            this.tabPage1.Controls.Add(this.chkRandamMusic);
            this.tabPage1.Controls.Add(this.lblPitch);
            this.tabPage1.Controls.Add(this.btnMusicMute);
            this.tabPage1.Controls.Add(this.chkIyayoUser);
            this.tabPage1.Controls.Add(this.tbrVolume);
            this.tabPage1.Controls.Add(this.chkWin7);
            this.tabPage1.Controls.Add(this.lblMusicFolder);
            this.tabPage1.Controls.Add(this.btnDBMake);
            this.tabPage1.Controls.Add(this.txtMusicFolder);
            this.tabPage1.Controls.Add(this.chkHitMusicList);
            this.tabPage1.Controls.Add(this.button3);
            this.tabPage1.Controls.Add(this.lblMusicInfo);
            this.tabPage1.Controls.Add(this.txtFile);
            this.tabPage1.Controls.Add(this.txtMusicInfo);
            this.tabPage1.Controls.Add(this.button1);
            this.tabPage1.Controls.Add(this.btnTsugi);
            this.tabPage1.Controls.Add(this.lblVolume);
            this.tabPage1.Controls.Add(this.btnMae);
            this.tabPage1.Controls.Add(this.chkUserOnly);
            this.tabPage1.Controls.Add(this.label1);
            this.tabPage1.Controls.Add(this.btnJukeStop);
            this.tabPage1.Controls.Add(this.lsbFileList);
            this.tabPage1.Controls.Add(this.chkJukeBox);
            this.tabPage1.Controls.Add(this.chkUneiComment);
            this.tabPage1.Controls.Add(this.lblUserMaxVol);
            this.tabPage1.Controls.Add(this.label3);
            this.tabPage1.Controls.Add(this.txtReqTime);
            this.tabPage1.Controls.Add(this.cboPlayMode);
            this.tabPage1.Controls.Add(this.label2);
            this.tabPage1.Controls.Add(this.lblUserMinVol);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(662, 504);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "基本設定";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // btnSettingSave
            // 
            this.btnSettingSave.Font = new System.Drawing.Font("MS UI Gothic", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnSettingSave.ForeColor = System.Drawing.Color.Black;
            this.btnSettingSave.Location = new System.Drawing.Point(378, 235);
            this.btnSettingSave.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnSettingSave.Name = "btnSettingSave";
            this.btnSettingSave.Size = new System.Drawing.Size(111, 29);
            this.btnSettingSave.TabIndex = 110;
            this.btnSettingSave.Text = "設定保存";
            this.btnSettingSave.UseVisualStyleBackColor = true;
            this.btnSettingSave.Click += new System.EventHandler(this.btnSettingSave_Click);
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Font = new System.Drawing.Font("MS UI Gothic", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label14.ForeColor = System.Drawing.Color.Blue;
            this.label14.Location = new System.Drawing.Point(10, 118);
            this.label14.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(118, 15);
            this.label14.TabIndex = 109;
            this.label14.Text = "曲再生プレーヤー";
            // 
            // cboSoundEngine
            // 
            this.cboSoundEngine.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboSoundEngine.FormattingEnabled = true;
            this.cboSoundEngine.Items.AddRange(new object[] {
            "Windows Media Player",
            "WinAmp"});
            this.cboSoundEngine.Location = new System.Drawing.Point(134, 115);
            this.cboSoundEngine.Margin = new System.Windows.Forms.Padding(2);
            this.cboSoundEngine.Name = "cboSoundEngine";
            this.cboSoundEngine.Size = new System.Drawing.Size(183, 21);
            this.cboSoundEngine.TabIndex = 108;
            this.cboSoundEngine.SelectedIndexChanged += new System.EventHandler(this.cboSoundEngine_SelectedIndexChanged);
            // 
            // chkRandamMusic
            // 
            this.chkRandamMusic.AutoSize = true;
            this.chkRandamMusic.Location = new System.Drawing.Point(481, 93);
            this.chkRandamMusic.Margin = new System.Windows.Forms.Padding(2);
            this.chkRandamMusic.Name = "chkRandamMusic";
            this.chkRandamMusic.Size = new System.Drawing.Size(131, 17);
            this.chkRandamMusic.TabIndex = 107;
            this.chkRandamMusic.Text = "ランダムに再生する";
            this.chkRandamMusic.UseVisualStyleBackColor = true;
            this.chkRandamMusic.CheckedChanged += new System.EventHandler(this.chkRandamMusic_CheckedChanged);
            // 
            // btnMusicMute
            // 
            this.btnMusicMute.Location = new System.Drawing.Point(497, 235);
            this.btnMusicMute.Name = "btnMusicMute";
            this.btnMusicMute.Size = new System.Drawing.Size(138, 28);
            this.btnMusicMute.TabIndex = 106;
            this.btnMusicMute.Text = "∥一時停止";
            this.btnMusicMute.UseVisualStyleBackColor = true;
            this.btnMusicMute.Click += new System.EventHandler(this.btnMusicMute_Click);
            // 
            // chkIyayoUser
            // 
            this.chkIyayoUser.AutoSize = true;
            this.chkIyayoUser.Location = new System.Drawing.Point(13, 234);
            this.chkIyayoUser.Margin = new System.Windows.Forms.Padding(2);
            this.chkIyayoUser.Name = "chkIyayoUser";
            this.chkIyayoUser.Size = new System.Drawing.Size(286, 17);
            this.chkIyayoUser.TabIndex = 105;
            this.chkIyayoUser.Text = "非184ユーザーのみリクエストできるようにする。";
            this.chkIyayoUser.UseVisualStyleBackColor = true;
            this.chkIyayoUser.CheckedChanged += new System.EventHandler(this.chkIyayoUser_CheckedChanged);
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.txtRequestMinLenMsg);
            this.tabPage2.Controls.Add(this.label19);
            this.tabPage2.Controls.Add(this.txtRequestStartMsg);
            this.tabPage2.Controls.Add(this.label16);
            this.tabPage2.Controls.Add(this.txtIyayoMessage);
            this.tabPage2.Controls.Add(this.label8);
            this.tabPage2.Controls.Add(this.txtVolumeChangeMessage);
            this.tabPage2.Controls.Add(this.txtMusicStopMessage);
            this.tabPage2.Controls.Add(this.txtRequestMachi);
            this.tabPage2.Controls.Add(this.txtNothingMessage);
            this.tabPage2.Controls.Add(this.txtHitMessage);
            this.tabPage2.Controls.Add(this.label7);
            this.tabPage2.Controls.Add(this.label6);
            this.tabPage2.Controls.Add(this.label5);
            this.tabPage2.Controls.Add(this.label4);
            this.tabPage2.Controls.Add(this.lblHit);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(662, 504);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "応答メッセージ";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // txtIyayoMessage
            // 
            this.txtIyayoMessage.Location = new System.Drawing.Point(7, 251);
            this.txtIyayoMessage.Name = "txtIyayoMessage";
            this.txtIyayoMessage.Size = new System.Drawing.Size(648, 20);
            this.txtIyayoMessage.TabIndex = 11;
            this.txtIyayoMessage.TextChanged += new System.EventHandler(this.txtIyayoMessage_TextChanged);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(6, 236);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(258, 13);
            this.label8.TabIndex = 10;
            this.label8.Text = "184付ユーザーがリクエストした時のメッセージ";
            // 
            // txtVolumeChangeMessage
            // 
            this.txtVolumeChangeMessage.Location = new System.Drawing.Point(8, 207);
            this.txtVolumeChangeMessage.Name = "txtVolumeChangeMessage";
            this.txtVolumeChangeMessage.Size = new System.Drawing.Size(648, 20);
            this.txtVolumeChangeMessage.TabIndex = 9;
            this.txtVolumeChangeMessage.TextChanged += new System.EventHandler(this.txtVolumeChangeMessage_TextChanged);
            // 
            // txtMusicStopMessage
            // 
            this.txtMusicStopMessage.Location = new System.Drawing.Point(8, 162);
            this.txtMusicStopMessage.Name = "txtMusicStopMessage";
            this.txtMusicStopMessage.Size = new System.Drawing.Size(648, 20);
            this.txtMusicStopMessage.TabIndex = 8;
            this.txtMusicStopMessage.TextChanged += new System.EventHandler(this.txtMusicStopMessage_TextChanged);
            // 
            // txtRequestMachi
            // 
            this.txtRequestMachi.Location = new System.Drawing.Point(8, 115);
            this.txtRequestMachi.Name = "txtRequestMachi";
            this.txtRequestMachi.Size = new System.Drawing.Size(648, 20);
            this.txtRequestMachi.TabIndex = 7;
            this.txtRequestMachi.TextChanged += new System.EventHandler(this.txtRequestMachi_TextChanged);
            // 
            // txtNothingMessage
            // 
            this.txtNothingMessage.Location = new System.Drawing.Point(9, 68);
            this.txtNothingMessage.Name = "txtNothingMessage";
            this.txtNothingMessage.Size = new System.Drawing.Size(648, 20);
            this.txtNothingMessage.TabIndex = 6;
            this.txtNothingMessage.TextChanged += new System.EventHandler(this.txtNothingMessage_TextChanged);
            // 
            // txtHitMessage
            // 
            this.txtHitMessage.Location = new System.Drawing.Point(8, 24);
            this.txtHitMessage.Name = "txtHitMessage";
            this.txtHitMessage.Size = new System.Drawing.Size(648, 20);
            this.txtHitMessage.TabIndex = 5;
            this.txtHitMessage.TextChanged += new System.EventHandler(this.txtHitMessage_TextChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(6, 191);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(176, 13);
            this.label7.TabIndex = 4;
            this.label7.Text = "音量を変更した時のメッセージ";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(6, 146);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(162, 13);
            this.label6.TabIndex = 3;
            this.label6.Text = "曲を停止した時のメッセージ";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(6, 99);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(230, 13);
            this.label5.TabIndex = 2;
            this.label5.Text = "次のリクエスト受付までの待機メッセージ";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(6, 52);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(286, 13);
            this.label4.TabIndex = 1;
            this.label4.Text = "曲、アーテイストが見つからなかったときのメッセージ";
            // 
            // lblHit
            // 
            this.lblHit.AutoSize = true;
            this.lblHit.Location = new System.Drawing.Point(6, 8);
            this.lblHit.Name = "lblHit";
            this.lblHit.Size = new System.Drawing.Size(252, 13);
            this.lblHit.TabIndex = 0;
            this.lblHit.Text = "曲、アーテイストが見つかったときのメッセージ";
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.chkTopMost_Enable);
            this.tabPage3.Controls.Add(this.label13);
            this.tabPage3.Controls.Add(this.cboFontStyle);
            this.tabPage3.Controls.Add(this.label12);
            this.tabPage3.Controls.Add(this.mBackColor);
            this.tabPage3.Controls.Add(this.mTextColor);
            this.tabPage3.Controls.Add(this.label11);
            this.tabPage3.Controls.Add(this.label10);
            this.tabPage3.Controls.Add(this.label9);
            this.tabPage3.Controls.Add(this.cboFont);
            this.tabPage3.Controls.Add(this.mFontSize);
            this.tabPage3.Controls.Add(this.chkSubScreen);
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Size = new System.Drawing.Size(662, 504);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "曲情報子画面";
            this.tabPage3.UseVisualStyleBackColor = true;
            this.tabPage3.Click += new System.EventHandler(this.tabPage3_Click);
            // 
            // chkTopMost_Enable
            // 
            this.chkTopMost_Enable.AutoSize = true;
            this.chkTopMost_Enable.Location = new System.Drawing.Point(28, 226);
            this.chkTopMost_Enable.Margin = new System.Windows.Forms.Padding(2);
            this.chkTopMost_Enable.Name = "chkTopMost_Enable";
            this.chkTopMost_Enable.Size = new System.Drawing.Size(183, 17);
            this.chkTopMost_Enable.TabIndex = 119;
            this.chkTopMost_Enable.Text = "子画面を最前面に表示する";
            this.chkTopMost_Enable.UseVisualStyleBackColor = true;
            this.chkTopMost_Enable.CheckedChanged += new System.EventHandler(this.chkTopMost_Enable_CheckedChanged);
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(25, 190);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(50, 13);
            this.label13.TabIndex = 118;
            this.label13.Text = "スタイル";
            // 
            // cboFontStyle
            // 
            this.cboFontStyle.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.cboFontStyle.FormattingEnabled = true;
            this.cboFontStyle.Items.AddRange(new object[] {
            "標準",
            "斜体",
            "太字",
            "太字斜体"});
            this.cboFontStyle.Location = new System.Drawing.Point(113, 187);
            this.cboFontStyle.Name = "cboFontStyle";
            this.cboFontStyle.Size = new System.Drawing.Size(120, 21);
            this.cboFontStyle.TabIndex = 117;
            this.cboFontStyle.SelectedIndexChanged += new System.EventHandler(this.cboFontStyle_SelectedIndexChanged);
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(25, 153);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(49, 13);
            this.label12.TabIndex = 116;
            this.label12.Text = "背景色";
            // 
            // mBackColor
            // 
            this.mBackColor.BackColor = System.Drawing.Color.White;
            this.mBackColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.mBackColor.Location = new System.Drawing.Point(113, 151);
            this.mBackColor.Name = "mBackColor";
            this.mBackColor.Size = new System.Drawing.Size(64, 18);
            this.mBackColor.TabIndex = 115;
            this.mBackColor.Click += new System.EventHandler(this.mBackColor_Click);
            // 
            // mTextColor
            // 
            this.mTextColor.BackColor = System.Drawing.Color.Black;
            this.mTextColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.mTextColor.Location = new System.Drawing.Point(113, 118);
            this.mTextColor.Name = "mTextColor";
            this.mTextColor.Size = new System.Drawing.Size(64, 18);
            this.mTextColor.TabIndex = 114;
            this.mTextColor.Click += new System.EventHandler(this.mTextColor_Click);
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(25, 118);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(62, 13);
            this.label11.TabIndex = 113;
            this.label11.Text = "フォント色";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(25, 84);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(62, 13);
            this.label10.TabIndex = 112;
            this.label10.Text = "フォント名";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(25, 53);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(82, 13);
            this.label9.TabIndex = 111;
            this.label9.Text = "フォントサイズ";
            // 
            // cboFont
            // 
            this.cboFont.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.cboFont.FormattingEnabled = true;
            this.cboFont.Location = new System.Drawing.Point(113, 81);
            this.cboFont.Name = "cboFont";
            this.cboFont.Size = new System.Drawing.Size(383, 21);
            this.cboFont.TabIndex = 110;
            this.cboFont.SelectedIndexChanged += new System.EventHandler(this.cboFont_SelectedIndexChanged);
            // 
            // mFontSize
            // 
            this.mFontSize.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.mFontSize.Location = new System.Drawing.Point(113, 51);
            this.mFontSize.Name = "mFontSize";
            this.mFontSize.Size = new System.Drawing.Size(43, 20);
            this.mFontSize.TabIndex = 109;
            this.mFontSize.Value = new decimal(new int[] {
            11,
            0,
            0,
            0});
            this.mFontSize.ValueChanged += new System.EventHandler(this.mFontSize_ValueChanged);
            // 
            // chkSubScreen
            // 
            this.chkSubScreen.AutoSize = true;
            this.chkSubScreen.Location = new System.Drawing.Point(28, 23);
            this.chkSubScreen.Margin = new System.Windows.Forms.Padding(2);
            this.chkSubScreen.Name = "chkSubScreen";
            this.chkSubScreen.Size = new System.Drawing.Size(184, 17);
            this.chkSubScreen.TabIndex = 108;
            this.chkSubScreen.Text = "曲情報の子画面を表示する";
            this.chkSubScreen.UseVisualStyleBackColor = true;
            this.chkSubScreen.CheckedChanged += new System.EventHandler(this.chkSubScreen_CheckedChanged);
            // 
            // tabPage4
            // 
            this.tabPage4.Controls.Add(this.chkWinampKidou);
            this.tabPage4.Controls.Add(this.label15);
            this.tabPage4.Controls.Add(this.txtWinamp_EXE);
            this.tabPage4.Controls.Add(this.btnWinamp);
            this.tabPage4.Location = new System.Drawing.Point(4, 22);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.Size = new System.Drawing.Size(662, 504);
            this.tabPage4.TabIndex = 3;
            this.tabPage4.Text = "Winamp";
            this.tabPage4.UseVisualStyleBackColor = true;
            // 
            // chkWinampKidou
            // 
            this.chkWinampKidou.AutoSize = true;
            this.chkWinampKidou.ForeColor = System.Drawing.Color.Blue;
            this.chkWinampKidou.Location = new System.Drawing.Point(7, 53);
            this.chkWinampKidou.Margin = new System.Windows.Forms.Padding(2);
            this.chkWinampKidou.Name = "chkWinampKidou";
            this.chkWinampKidou.Size = new System.Drawing.Size(291, 17);
            this.chkWinampKidou.TabIndex = 105;
            this.chkWinampKidou.Text = "プラグイン起動時に一緒にWinampを起動させる";
            this.chkWinampKidou.UseVisualStyleBackColor = true;
            this.chkWinampKidou.CheckedChanged += new System.EventHandler(this.chkWinampKidou_CheckedChanged);
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label15.Location = new System.Drawing.Point(4, 13);
            this.label15.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(124, 13);
            this.label15.TabIndex = 79;
            this.label15.Text = "Winamp実行ファイル";
            // 
            // txtWinamp_EXE
            // 
            this.txtWinamp_EXE.Location = new System.Drawing.Point(6, 28);
            this.txtWinamp_EXE.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.txtWinamp_EXE.Name = "txtWinamp_EXE";
            this.txtWinamp_EXE.Size = new System.Drawing.Size(591, 20);
            this.txtWinamp_EXE.TabIndex = 80;
            this.txtWinamp_EXE.TextChanged += new System.EventHandler(this.txtWinamp_EXE_TextChanged);
            // 
            // btnWinamp
            // 
            this.btnWinamp.Image = ((System.Drawing.Image)(resources.GetObject("btnWinamp.Image")));
            this.btnWinamp.Location = new System.Drawing.Point(599, 27);
            this.btnWinamp.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnWinamp.Name = "btnWinamp";
            this.btnWinamp.Size = new System.Drawing.Size(32, 22);
            this.btnWinamp.TabIndex = 81;
            this.btnWinamp.UseVisualStyleBackColor = true;
            this.btnWinamp.Click += new System.EventHandler(this.btnWinamp_Click);
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(6, 279);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(181, 13);
            this.label16.TabIndex = 12;
            this.label16.Text = "リクエストの受付開始メッセージ";
            // 
            // txtRequestStartMsg
            // 
            this.txtRequestStartMsg.Location = new System.Drawing.Point(7, 295);
            this.txtRequestStartMsg.Name = "txtRequestStartMsg";
            this.txtRequestStartMsg.Size = new System.Drawing.Size(648, 20);
            this.txtRequestStartMsg.TabIndex = 13;
            this.txtRequestStartMsg.TextChanged += new System.EventHandler(this.txtRequestStartMsg_TextChanged);
            // 
            // numUserMaxVol
            // 
            this.numUserMaxVol.Location = new System.Drawing.Point(410, 69);
            this.numUserMaxVol.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numUserMaxVol.Name = "numUserMaxVol";
            this.numUserMaxVol.Size = new System.Drawing.Size(48, 20);
            this.numUserMaxVol.TabIndex = 111;
            this.numUserMaxVol.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numUserMaxVol.ValueChanged += new System.EventHandler(this.ChangeUserVol);
            // 
            // numUserMinVol
            // 
            this.numUserMinVol.Location = new System.Drawing.Point(410, 88);
            this.numUserMinVol.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numUserMinVol.Name = "numUserMinVol";
            this.numUserMinVol.Size = new System.Drawing.Size(48, 20);
            this.numUserMinVol.TabIndex = 112;
            this.numUserMinVol.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numUserMinVol.ValueChanged += new System.EventHandler(this.ChangeUserMinVol);
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(403, 120);
            this.label17.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(128, 13);
            this.label17.TabIndex = 114;
            this.label17.Text = "リクエスト文字数制限";
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(583, 120);
            this.label18.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(63, 13);
            this.label18.TabIndex = 115;
            this.label18.Text = "文字以上";
            // 
            // numRequestMinLength
            // 
            this.numRequestMinLength.Location = new System.Drawing.Point(532, 117);
            this.numRequestMinLength.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numRequestMinLength.Name = "numRequestMinLength";
            this.numRequestMinLength.Size = new System.Drawing.Size(48, 20);
            this.numRequestMinLength.TabIndex = 116;
            this.numRequestMinLength.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numRequestMinLength.ValueChanged += new System.EventHandler(this.numRequestMinLength_ValueChanged);
            // 
            // txtRequestMinLenMsg
            // 
            this.txtRequestMinLenMsg.Location = new System.Drawing.Point(8, 338);
            this.txtRequestMinLenMsg.Name = "txtRequestMinLenMsg";
            this.txtRequestMinLenMsg.Size = new System.Drawing.Size(648, 20);
            this.txtRequestMinLenMsg.TabIndex = 15;
            this.txtRequestMinLenMsg.TextChanged += new System.EventHandler(this.txtRequestMinLenMsg_TextChanged);
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(7, 322);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(183, 13);
            this.label19.TabIndex = 14;
            this.label19.Text = "リクエスト文字数制限メッセージ";
            // 
            // JukeBoxSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(678, 533);
            this.Controls.Add(this.tabControl1);
            this.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.Name = "JukeBoxSettings";
            this.Text = "nジュークボックス";
            this.Load += new System.EventHandler(this.JukeBoxSettings_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.JukeBoxSettings_FormClosed);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.JukeBoxSettings_FormClosing);
            this.TextChanged += new System.EventHandler(this.JukeBoxSettings_TextChanged);
            ((System.ComponentModel.ISupportInitialize)(this.lsbFileList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbrVolume)).EndInit();
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.tabPage3.ResumeLayout(false);
            this.tabPage3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mFontSize)).EndInit();
            this.tabPage4.ResumeLayout(false);
            this.tabPage4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numUserMaxVol)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numUserMinVol)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numRequestMinLength)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        #region 定数・変数定義

        /// <summary>
        /// Reused by btnWinamp_Click; RestoreDirectory is set there so browsing does not move the
        /// working directory, which the relative names MusicInfoData.xml and MusicInfo.txt depend
        /// on.
        /// </summary>
        private OpenFileDialog openFileDialog1 = new OpenFileDialog();

        /// <summary>
        /// Index into MusicLib of the entry now playing. Next and previous wrap it to 0 or
        /// Length-1, and each new request resets it to 0 or to a urand() value.
        /// </summary>
        public int _musicPosition = 0;

        /// <summary>
        /// Player used when _SoundEngine is "Windows Media Player"; its playState tells CheckMusic
        /// when to advance and MusicMute whether to resume or pause.
        /// </summary>
        public WindowsMediaPlayer mediaPlayer = new WindowsMediaPlayer();//曲再生用

        /// <summary>
        /// Current playlist. After a request each entry is 'TITLE|ARTIST|ALBUM|path' (uppercased,
        /// full-width tag text, then the file path), which MakeDispInfo, MakeDispInfo_Telop and
        /// MusicListView split on '|'. After GetMusics it holds bare file paths instead. An empty
        /// array means nothing is queued.
        /// </summary>
        public string[] MusicLib;//曲一覧情報

        private FNF.Utility.BouyomiChanRemoting Bouyomi = new FNF.Utility.BouyomiChanRemoting();

        /// <summary>
        /// Copy of MusicLib.Length taken after the latest successful search.
        /// </summary>
        private int MusicCount = 0;

        //要素群
        public int SoundVolume;                            //ボリューム

        public DataSet FileBoxDs;                          //フォルダ情報

        /// <summary>
        /// Environment.TickCount in milliseconds of the last accepted request. MusicSerch refuses a
        /// new request until _Reqesttime seconds have passed since then, so the starting value 0
        /// lets the first request through.
        /// </summary>
        public long ElapsTime = 0;                         //リクエスト後、JukeBox再起動までの時間

        //各保存用変数
        private string _userID;

        /// <summary>
        /// Root folder that GetMusics scans and that folder requests use as their LIKE prefix. It
        /// is kept trimmed from the text box as the user types.
        /// </summary>
        public string _MusicFolderName;                    //曲格納フォルダ情報

        /// <summary>
        /// Volume applied to both engines on each Play. The trackbar and the volume chat command
        /// change it, and it is saved as BaseVolume.
        /// </summary>
        public int _SoundVolume;

        /// <summary>
        /// Upper bound that the volume command clamps to.
        /// </summary>
        public int _UserMaxVolume;

        /// <summary>
        /// Lower bound for the volume command; a request equal to it also yields this value because
        /// the test is &lt;=.
        /// </summary>
        public int _UserMinVolume;

        /// <summary>
        /// Seconds between accepted requests, parsed from txtReqTime by ReqestChange.
        /// </summary>
        public int _Reqesttime;

        /// <summary>
        /// Selected index of cboPlayMode. 2 turns off video-ID handling, 1 adds a sound-only post
        /// after starting, 3 and 4 choose the main-screen commands, and values above 2 make the
        /// stop-video command target the main screen.
        /// </summary>
        public int _PlayMode;

        /// <summary>
        /// When true, replies and now-playing lines are posted through the host; calls with debug
        /// set never post these gated replies.
        /// </summary>
        public bool _CommentTalk;

        /// <summary>
        /// Master switch. False makes CheckMusic idle and MusicSerch skip the stop, replay, next,
        /// previous, request and volume commands, while telop text, stop-video and video-ID
        /// handling still run.
        /// </summary>
        public bool _JukeBoxAlive;

        /// <summary>
        /// When true, the stop, next, previous and volume chat commands only work for the user
        /// stored in _userID by the last accepted request.
        /// </summary>
        public bool _UserCommandOnly;

        /// <summary>
        /// When true, each successful search refills the grid through MusicListView.
        /// </summary>
        public bool _HitMusicList;

        /// <summary>
        /// Song database loaded from MusicInfoData.xml; Tables[0] holds the キーワード key column and
        /// the フォルダ path column. The first request loads it if it is null, and btnDBMake_Click
        /// replaces it after a rebuild.
        /// </summary>
        public DataSet _MusicDs;                            //曲情報Dataset

        /// <summary>
        /// Chooses which Shell detail column numbers GetMusicInfo and GetMusicInfos read title,
        /// album and artist from.
        /// </summary>
        public bool _Win7User;

        /// <summary>
        /// String.Format template. If it contains {1} it receives the search text as {0} and the
        /// hit count as {1}; otherwise it receives only the hit count as {0}.
        /// </summary>
        public string _HitMessage;                         //曲、アーテイストが見つかったときのメッセージ

        /// <summary>
        /// Template formatted with the search text as {0}.
        /// </summary>
        public string _NothingMessage;                     //曲、アーテイストが見つからなかったときのメッセージ

        /// <summary>
        /// Template formatted with the remaining wait in whole seconds as {0}.
        /// </summary>
        public string _RequestMachi;                       //次のリクエスト受付までの待機メッセージ

        /// <summary>
        /// Posted unchanged after a stop command.
        /// </summary>
        public string _MusicStopMessage;                   //曲を停止した時のメッセージ

        /// <summary>
        /// Template formatted with the new volume as {0}.
        /// </summary>
        public string _VolumeChangeMessage;                //音量を変更した時のメッセージ

        /// <summary>
        /// Posted when _IyayoUser is on and the request comes from a user ID longer than 12
        /// characters.
        /// </summary>
        public string _IyayoMessage;                       //184付ユーザーがリクエストした時のメッセージ

        public int _DsWidth1;                              //リストボックスNoのカラム幅

        public int _DsWidth2;                              //リストボックス曲名のカラム幅

        public int _DsWidth3;                              //リストボックスアルバムのカラム幅

        public int _DsWidth4;                              //リストボックスアーティストのカラム幅

        /// <summary>
        /// Turns on the user-ID length check that runs before every request.
        /// </summary>
        public bool _IyayoUser;                            //184名登録のユーザーのみ可能にする

        /// <summary>
        /// The static fields below are shared by all instances of the form. loadSettings fills them
        /// and saveSettings writes them back, the same way as the instance fields.
        /// </summary>
        public static bool _SubScreenDisp_Enable;          //サブウインドウに曲名表示(True=表示する、False=表示しない)

        public static int _fontSize;                       //文字サイズ

        public static string _fontName;                    //フォント名

        /// <summary>
        /// Position of the selected font in cboFont; loadSettings falls back to it when the saved
        /// font name is no longer installed.
        /// </summary>
        public static int _fontIndex;                      //フォントインデックス

        /// <summary>
        /// One of the four cboFontStyle texts; SubScreenColorChange maps it to a FontStyle and uses
        /// Regular for anything else.
        /// </summary>
        public static string _fontStyle;                   //スタイル

        public static Color _text_color;                   //文字色

        public static Color _back_color;                   //背景色

        public static bool _TopMost_Enable;                //常に最前面に表示

        /// <summary>
        /// Sub-window position used when chkSubScreen opens a new MiniForm; saveSettings stores it
        /// unchanged.
        /// </summary>
        public static int _SubWindow_X;                    //子画面の位置Ｘ

        public static int _SubWindow_Y;                    //子画面の位置Ｙ

        /// <summary>
        /// When true, the timer and new requests pick positions through urand instead of stepping
        /// in order.
        /// </summary>
        public static bool _RandamMusic;                    //ランダムに再生する

        /// <summary>
        /// Holds "Windows Media Player" or "WinAmp", the two cboSoundEngine items. Only the first
        /// string is tested, so any other value sends playback to Winamp.
        /// </summary>
        public static string _SoundEngine;                 //サウンドエンジン

        /// <summary>
        /// When true, the constructor starts _WinampEXE if no process named winamp is running.
        /// </summary>
        public static bool _WinampKidou;                   //プラグイン起動時にWinampも一緒に起動する

        public static string _WinampEXE;                   //Winampのパス

        /// <summary>
        /// Posted instead of the _RequestMachi countdown when 5 seconds or less of the wait remain.
        /// </summary>
        public string _RequestStartMsg;                    //リクエストの受付開始メッセージ

        /// <summary>
        /// Last command text acted on, or the last wait message posted. A MusicSerch call with
        /// exactly this text returns at once, so the same comment is not handled twice.
        /// </summary>
        private string _BackupComment;                     //重複呼び出し回避

        /// <summary>
        /// Minimum character count for keyword requests; folder requests skip this check.
        /// </summary>
        public static int _RequestMinLength;                  //リクエストワード制限文字列

        /// <summary>
        /// Template formatted with _RequestMinLength as {0}.
        /// </summary>
        public static string _RequestMinLenMsg;               //リクエストワード制限不適合時のメッセージ

        #endregion

        /// <summary>
        /// Sub-window that shows the current song; it is non-null only while chkSubScreen is
        /// checked.
        /// </summary>
        public MiniForm _Miniform = null;

        /// <summary>
        /// Entry last chosen by a request, the timer or the chat next and previous commands; the
        /// replay command plays it again. An empty string means there is nothing to replay.
        /// </summary>
        private string _BackupSongs = "";
       

        /// <summary>
        /// コンストラクター
        /// </summary>
        public JukeBoxSettings(IPluginHost host)
        {
            // The controls must exist before loadSettings assigns them, and loadSettings must run
            // before the Winamp check below because it sets _WinampKidou and _WinampEXE.
            InitializeComponent();
            _host = host;
            loadSettings();

            Process[] pc;

            // Starts Winamp only when the option is on, no process named winamp is running and the
            // configured file exists; a missing path is skipped without any message.
            if (_WinampKidou)
            {
                pc = Process.GetProcessesByName("winamp");
                if (pc.Length == 0)
                {
                    if (File.Exists(_WinampEXE))
                    {
                        Process.Start(_WinampEXE);
                    }
                }
            }

        }

        /// <summary>
        /// パス設定ファイルのロード
        /// </summary>
        private void loadSettings()
        {
            // Fills cboFont with every installed family that supports Regular style, so the saved
            // font name can be selected below. Families without Regular are left out because new
            // Font(ff, 8) asks for Regular and would throw for them.
            using (System.Drawing.Text.InstalledFontCollection fonts = new System.Drawing.Text.InstalledFontCollection())
            {
                foreach (System.Drawing.FontFamily ff in fonts.Families)
                {
                    if (ff.IsStyleAvailable(FontStyle.Regular))
                    {
                        using (Font font = new Font(ff, 8))
                        {
                            this.cboFont.Items.Add(font.Name);
                        }
                    }
                }
            }

            // Setting a control value raises its wired change handler, so most fields below get
            // the same value twice. Here SelectedItem raises cboSoundEngine_SelectedIndexChanged,
            // which stops the engine that was not chosen. If the stored text matches no item, no
            // event fires and _SoundEngine still takes the stored text.
            cboSoundEngine.SelectedItem = Properties.Settings.Default.SoundEngine;
            _SoundEngine = Properties.Settings.Default.SoundEngine;



            // Setting tbrVolume.Value from code does not raise Scroll, so ChangeVolume does not
            // run and _SoundVolume is assigned directly.
            tbrVolume.Value = Properties.Settings.Default.BaseVolume;
            _SoundVolume = Properties.Settings.Default.BaseVolume;

            txtMusicFolder.Text = Properties.Settings.Default.BaseMusicFolder;
            tbrVolume.Value = Properties.Settings.Default.BaseVolume;
            _MusicFolderName = Properties.Settings.Default.BaseMusicFolder;

            // NumericUpDown throws ArgumentOutOfRangeException for values outside its range (1 to
            // 100 here), which would abort construction. The same holds for the other numeric
            // controls below.
            numUserMaxVol.Value = Properties.Settings.Default.UserMaxvolume;
            _UserMaxVolume = Properties.Settings.Default.UserMaxvolume;
            // _Reqesttime is assigned directly; setting txtReqTime.Text then runs ReqestChange,
            // which parses the same number back.
            _Reqesttime = Properties.Settings.Default.ReqestTime;
            txtReqTime.Text = Properties.Settings.Default.ReqestTime.ToString();


            _UserMinVolume = Properties.Settings.Default.UserMinvolume;
            numUserMinVol.Value = Properties.Settings.Default.UserMinvolume;
            _PlayMode = Properties.Settings.Default.PlayMode;
            // The index must be -1 or 0 to 4 (the five cboPlayMode items); any other value makes
            // ComboBox throw.
            cboPlayMode.SelectedIndex = Properties.Settings.Default.PlayMode;

            _CommentTalk = Properties.Settings.Default.CommentTalk;
            chkUneiComment.Checked = Properties.Settings.Default.CommentTalk;

            _JukeBoxAlive = Properties.Settings.Default.JukeBoxAlive;
            chkJukeBox.Checked = Properties.Settings.Default.JukeBoxAlive;

            _UserCommandOnly = Properties.Settings.Default.UserCommandOnly;
            chkUserOnly.Checked = Properties.Settings.Default.UserCommandOnly;

            _HitMusicList = Properties.Settings.Default.HitMusicList;
            chkHitMusicList.Checked = Properties.Settings.Default.HitMusicList;

            _Win7User = Properties.Settings.Default.win7User;
            chkWin7.Checked = Properties.Settings.Default.win7User;

            _HitMessage = Properties.Settings.Default.HitMessage;
            txtHitMessage.Text = Properties.Settings.Default.HitMessage;

            _NothingMessage = Properties.Settings.Default.NothingMessage;
            txtNothingMessage.Text = Properties.Settings.Default.NothingMessage;

            _RequestMachi = Properties.Settings.Default.RequestMachi;
            txtRequestMachi.Text = Properties.Settings.Default.RequestMachi;

            _MusicStopMessage = Properties.Settings.Default.MusicStopMessage;
            txtMusicStopMessage.Text = Properties.Settings.Default.MusicStopMessage;

            _VolumeChangeMessage = Properties.Settings.Default.VolumeChangeMessage;
            txtVolumeChangeMessage.Text = Properties.Settings.Default.VolumeChangeMessage;

            _RequestStartMsg = Properties.Settings.Default.RequestStartMsg;
            txtRequestStartMsg.Text = Properties.Settings.Default.RequestStartMsg;

            _RequestMinLength = Properties.Settings.Default.RequestMinLength;
            numRequestMinLength.Value = Properties.Settings.Default.RequestMinLength;

            _RequestMinLenMsg = Properties.Settings.Default.RequestMinLenMsg;
            txtRequestMinLenMsg.Text = Properties.Settings.Default.RequestMinLenMsg;


            // Column widths come straight from settings; saveSettings reads them back from the
            // grid, not from the _DsWidth fields.
            lsbFileList.Columns[0].Width = Properties.Settings.Default.DsWidth1;
            lsbFileList.Columns[1].Width = Properties.Settings.Default.DsWidth2;
            lsbFileList.Columns[2].Width = Properties.Settings.Default.DsWidth3;
            lsbFileList.Columns[3].Width = Properties.Settings.Default.DsWidth4;

            chkIyayoUser.Checked = Properties.Settings.Default.IyayoUser;
            _IyayoUser = Properties.Settings.Default.IyayoUser;

            txtIyayoMessage.Text = Properties.Settings.Default.IyayoUserMessage;
            _IyayoMessage = Properties.Settings.Default.IyayoUserMessage;

            // If the saved font name is installed, selecting it raises
            // cboFont_SelectedIndexChanged. Otherwise the saved index is used when it is in range,
            // and that selection overwrites _fontName with the font at that index. For example, a
            // missing name with index 5 and 120 fonts selects item 5.
            cboFont.SelectedItem = Properties.Settings.Default.fontName;
            _fontName = Properties.Settings.Default.fontName;
            if (cboFont.SelectedIndex < 0 && Properties.Settings.Default.fontIndex < cboFont.Items.Count)
                cboFont.SelectedIndex = Properties.Settings.Default.fontIndex;
            _fontIndex = cboFont.SelectedIndex;
            mFontSize.Value = Properties.Settings.Default.fontSize;
            _fontSize = Properties.Settings.Default.fontSize;
            mBackColor.BackColor = Properties.Settings.Default.back_color;
            _back_color = Properties.Settings.Default.back_color;
            mTextColor.BackColor = Properties.Settings.Default.text_color;
            _text_color = Properties.Settings.Default.text_color;
            _SubScreenDisp_Enable = Properties.Settings.Default.SubScreenDisp_Enable;
            // The sub-window position must be set before chkSubScreen.Checked, because setting
            // Checked to true raises chkSubScreen_CheckedChanged, which opens MiniForm at these
            // coordinates. The style and top-most handlers that fire after it restyle the window
            // through SubScreenColorChange.
            _SubWindow_X = Properties.Settings.Default.SubWindow_X;
            _SubWindow_Y = Properties.Settings.Default.SubWindow_Y;
            chkSubScreen.Checked = Properties.Settings.Default.SubScreenDisp_Enable;
            cboFontStyle.SelectedItem = Properties.Settings.Default.FontStyle;
            _fontStyle = Properties.Settings.Default.FontStyle;
            chkTopMost_Enable.Checked = Properties.Settings.Default.TopMost_Enable;
            _TopMost_Enable = Properties.Settings.Default.TopMost_Enable;
            chkRandamMusic.Checked = Properties.Settings.Default.RandamMusic;
            _RandamMusic = Properties.Settings.Default.RandamMusic;

            _WinampKidou = Properties.Settings.Default.WinampKidou;
            chkWinampKidou.Checked = Properties.Settings.Default.WinampKidou;

            _WinampEXE = Properties.Settings.Default.WinampEXE;
            txtWinamp_EXE.Text = Properties.Settings.Default.WinampEXE;
            
            DataSet Ds = new DataSet();

            if (System.IO.File.Exists("MusicInfoData.xml")==true)
            {
                Ds.ReadXml("MusicInfoData.xml");
            }
        }

        /// <summary>
        /// 設定ファイルのセーブ
        /// </summary>
        /// <param name="musicFolderName"></param>
        /// <param name="SoundVolume"></param>
        private void saveSettings(string musicFolderName, int SoundVolume)
        {
            // Copies every field into Properties.Settings.Default. The folder comes from
            // musicFolderName and the column widths come from the live grid. Called from a
            // non-user FormClosing and from btnSettingSave_Click.
            Properties.Settings.Default.SoundEngine = _SoundEngine;
            Properties.Settings.Default.WinampEXE = _WinampEXE;
            Properties.Settings.Default.WinampKidou = _WinampKidou;
            Properties.Settings.Default.BaseMusicFolder = musicFolderName;
            Properties.Settings.Default.BaseVolume = _SoundVolume;
            Properties.Settings.Default.UserMaxvolume = _UserMaxVolume;
            Properties.Settings.Default.UserMinvolume = _UserMinVolume;
            Properties.Settings.Default.ReqestTime = _Reqesttime;
            Properties.Settings.Default.PlayMode = _PlayMode;
            Properties.Settings.Default.CommentTalk = _CommentTalk;
            Properties.Settings.Default.JukeBoxAlive = _JukeBoxAlive;
            Properties.Settings.Default.UserCommandOnly = _UserCommandOnly;
            Properties.Settings.Default.HitMusicList = _HitMusicList;

            Properties.Settings.Default.win7User = _Win7User;

            Properties.Settings.Default.HitMessage = _HitMessage;
            Properties.Settings.Default.NothingMessage = _NothingMessage;
            Properties.Settings.Default.RequestMachi = _RequestMachi;
            Properties.Settings.Default.MusicStopMessage = _MusicStopMessage;
            Properties.Settings.Default.VolumeChangeMessage = _VolumeChangeMessage;

            Properties.Settings.Default.RequestStartMsg = _RequestStartMsg;

            Properties.Settings.Default.RequestMinLength = _RequestMinLength;
            Properties.Settings.Default.RequestMinLenMsg = _RequestMinLenMsg;

            Properties.Settings.Default.DsWidth1 = lsbFileList.Columns[0].Width;
            Properties.Settings.Default.DsWidth2 = lsbFileList.Columns[1].Width;
            Properties.Settings.Default.DsWidth3 = lsbFileList.Columns[2].Width;
            Properties.Settings.Default.DsWidth4 = lsbFileList.Columns[3].Width;

            Properties.Settings.Default.IyayoUser = _IyayoUser;
            Properties.Settings.Default.IyayoUserMessage = _IyayoMessage;

            Properties.Settings.Default.fontName = _fontName;
            Properties.Settings.Default.fontIndex = _fontIndex;
            Properties.Settings.Default.fontSize = _fontSize;
            Properties.Settings.Default.back_color = _back_color;
            Properties.Settings.Default.text_color = _text_color;
            Properties.Settings.Default.SubScreenDisp_Enable = _SubScreenDisp_Enable;
            Properties.Settings.Default.FontStyle = _fontStyle;
            Properties.Settings.Default.TopMost_Enable = _TopMost_Enable;
            Properties.Settings.Default.SubWindow_X = _SubWindow_X;
            Properties.Settings.Default.SubWindow_Y = _SubWindow_Y;

            Properties.Settings.Default.RandamMusic = _RandamMusic;

            // Nothing reaches disk until Save(); the assignments above only change the in-memory
            // settings.
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// 曲格納上位フォルダ設定時にフォルダダイアログ表示
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            // Folder picker. On OK the text box changes, and its handler updates _MusicFolderName.
            // The database is not rebuilt until btnDBMake is pressed.
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.Description = "フォルダを指定してください。";
                dialog.RootFolder = Environment.SpecialFolder.Desktop;
                dialog.SelectedPath = "C:\\";
                dialog.ShowNewFolderButton = true;

                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    txtMusicFolder.Text = dialog.SelectedPath;
                }
            }
        }

        /// <summary>
        /// クローズ時
        /// </summary>
        private void JukeBoxSettings_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A user close is cancelled and the form is hidden, so playback, settings and the
            // sub-window survive and the form can be shown again. Only other close reasons release
            // resources and save.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                this.Hide();
                return;
            }
            if (_MusicDs != null)
            {
                _MusicDs.Dispose();
            }
            if (_Miniform != null)
            {
                _Miniform.Close();
                _Miniform.Dispose();
                _Miniform = null;
            }
            // Only the WMP player is stopped and closed here; no stop call is sent to Winamp.
            if (_SoundEngine == "Windows Media Player")
            {
                mediaPlayer.controls.stop();
                mediaPlayer.close();
            }
            
            saveSettings(txtMusicFolder.Text.Trim(), tbrVolume.Value);
        }

        /// <summary>
        /// テスト用曲検索ボタン押下
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            // Debug request path. The text must already be a command (for example '曲)name' or
            // 'name)'). debug=true skips the request interval and the replies gated on
            // _CommentTalk, and caster=true lets the quote-repost branch run.
            if (txtFile.Text.Trim().Length < 1) return;
            txtMusicInfo.Text = "";
            txtMusicInfo.Refresh();

            MusicSerch(txtFile.Text.Trim(), "", true, true);
            // Returns only when MusicLib is null or empty. A miss leaves the previous list in
            // place, and that list is shown again below.
            if (MusicLib == null || MusicLib.Length < 1) return;

            string info = MakeDispInfo(MusicLib[_musicPosition]);

            txtMusicInfo.Text = info;
            txtMusicInfo.Refresh();

            if (_Miniform != null && _SubScreenDisp_Enable==true)
            {
                _Miniform.SetMusicInfo(info);               
            }

            // The grid is refilled here even when _HitMusicList is off, unlike a chat request.
            MusicListView();
            WriteMusicList(_musicPosition);
        }

        /// <summary>
        /// リストビュー表示用
        /// </summary>
        private void MusicListView()
        {
            // Needs a non-null MusicLib whose entries have four '|' fields; a bare path makes
            // ss[3] throw.
            if (MusicLib.Length < 1)
            {
                return;
            }
            lsbFileList.Rows.Clear();

            // Walks backwards and inserts each row at the top, so rows end up in MusicLib order.
            // For 3 entries the grid goes 0003, then 0002/0003, then 0001/0002/0003.
            for (int i = MusicLib.Length - 1; i >= 0; i--)
            {
                string[] ss = MusicLib[i].Split('|');

                string[] pathParts = ss[3].Split(Path.DirectorySeparatorChar);

                // File name without directories. The next line drops its last four characters, so
                // 'song.mp3' becomes 'song', which is shown when the tag title is empty.
                string fileTitle = pathParts[pathParts.Length - 1];
                //拡張子を省く
                fileTitle = fileTitle.Substring(0, fileTitle.Length - 4);

                lsbFileList.Rows.Insert(0, lsbFileList.Rows);

                lsbFileList.Rows[0].Cells[0].Value = (i + 1).ToString("0000");

                if (ss[0].Length < 1)
                    lsbFileList.Rows[0].Cells[1].Value = fileTitle;
                else
                    lsbFileList.Rows[0].Cells[1].Value = ss[0];


                // Cell 2 gets the album (field 2) and cell 3 the artist (field 1), in the order of
                // the grid headers.
                lsbFileList.Rows[0].Cells[2].Value = ss[2];
                lsbFileList.Rows[0].Cells[3].Value = ss[1];
            }
        }

        /// <summary>
        /// 音量設定
        /// </summary>
        private void ChangeVolume(object sender, EventArgs e)
        {
            // Scroll fires only on user moves. The value goes to both engines whichever one is
            // active, so switching engines keeps the level.
            _SoundVolume=tbrVolume.Value ;
            SoundVolume=tbrVolume.Value ;
            mediaPlayer.settings.volume = tbrVolume.Value;
            WinampLib.SetVolume(_SoundVolume);

        }

        /// <summary>
        /// 曲再生終了を検知した場合、次の曲を再生
        /// </summary>
        private void CheckMusic(object sender, EventArgs e)
        {
            // Timer tick every 5 s. It advances only when the jukebox is on, the active player is
            // idle and MusicLib has at least two entries; a one-entry list stops after a single
            // play.
            if (_JukeBoxAlive == false) return;
            if (chkJukeBox.Checked == false) return;
            // playState is compared by its enum name, and only 'wmppsStopped' counts as idle, so
            // paused or buffering players are left alone.
            if (_SoundEngine == "Windows Media Player" && mediaPlayer.playState.ToString()!="wmppsStopped" ) return;
            // For Winamp, any status other than Playing or Paused counts as idle.
            if (_SoundEngine != "Windows Media Player" && (WinampLib.GetPlaybackStatus() == (int)WinampLib.PlaybackStatus.Playing
                || WinampLib.GetPlaybackStatus() == (int)WinampLib.PlaybackStatus.Paused)) return;


            if (MusicLib == null || MusicLib.Length < 1) return;
            if (MusicLib.Length == 1) return;

            // Random order uses urand, which expects UniqueRandom to have been called for the
            // current list length (MusicSerch does this on each hit). Sequential order wraps, so
            // position 4 of 5 goes to 0.
            if (_RandamMusic == true)
            {
                _musicPosition = urand();
            }
            else
            {
                _musicPosition++;
                if (_musicPosition >= MusicLib.Length)
                {
                    _musicPosition = 0;
                }
            }

            

            // Stored so the replay command can restart what the timer chose.
            _BackupSongs = MusicLib[_musicPosition];

            string[] Songs = MusicLib[_musicPosition].Split('|');

            // Entries with fewer than four fields, such as the bare paths GetMusics leaves, are
            // not played, although the position has already moved.
            if (Songs.Length >= 4)
            {
                if (_SoundEngine == "WinAmp")
                {
                    // The current Winamp playlist is cleared before Play appends the next file and
                    // reads the track count.
                    WinampLib.DeleteCurrentPlaylist();
                }

                Play(Songs[3]);

                string info = MakeDispInfo(MusicLib[_musicPosition]);

                txtMusicInfo.Text = info;
                txtMusicInfo.Refresh();

                if (_Miniform != null && _SubScreenDisp_Enable == true)
                {
                    _Miniform.SetMusicInfo(info);
                }


                WriteMusicList(_musicPosition);

                // The now-playing line is posted only with _CommentTalk on, and any failure of the
                // post is ignored.
                if (_CommentTalk == true)
                {
                    if (_host.CanPostMessage)
                    {
                        try
                        {
                            _host.PostOwnerMessage(info, "184");
                        }
                        catch
                        {
                        }
                    }

                }
            }
        }

        /// <summary>
        /// ロード時
        /// </summary>
        private void JukeBoxSettings_Load(object sender, EventArgs e)
        {
            // Adds the assembly's product version to the title on each Load.
            this.Text = this.Text + " Ver." + this.ProductVersion;
        }

        /// <summary>
        /// ユーザーの最大音量変更
        /// </summary>
        private void ChangeUserVol(object sender, EventArgs e)
        {
            _UserMaxVolume = Convert.ToInt32(numUserMaxVol.Value);
        }

        /// <summary>
        /// リクエスト待機時間変更
        /// </summary>
        private void ReqestChange(object sender, EventArgs e)
        {
            // Lowercase ASCII letters are removed before parsing, so '30s' gives 30 and '1x2'
            // gives 12. Empty or unparsable text keeps the previous _Reqesttime because the
            // exception is swallowed; uppercase letters such as '30S' fail the parse.
            string stRequest=txtReqTime.Text.Trim ();

            Regex re = new Regex("[a-z]");

            try
            {
                stRequest=re.Replace(stRequest, "");

                if (stRequest.Length>0)

                    _Reqesttime = Convert.ToInt32(stRequest);
            }
            catch
            {
            }
        }


        private void ChangeUserMinVol(object sender, EventArgs e)
        {
            // Floor used by the volume chat command.
            _UserMinVolume = Convert.ToInt32(numUserMinVol.Value);
        }

        /// <summary>
        /// 再生モード変更時
        /// </summary>
        private void ChangePlayMode(object sender, EventArgs e)
        {
            _PlayMode = cboPlayMode.SelectedIndex;
        }

        /// <summary>
        /// juke有効チェック変更時
        /// </summary>
        private void chkJukeBox_CheckedChanged(object sender, EventArgs e)
        {
            _JukeBoxAlive = chkJukeBox.Checked;
        }

        /// <summary>
        /// 運営コメント有効チェック変更時
        /// </summary>
        private void chkUneiComment_CheckedChanged(object sender, EventArgs e)
        {
            _CommentTalk = chkUneiComment.Checked;
        }

        private void btnJukeStop_Click(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// ユーザーリクエスト時のみ、次、前、音量コマンド受付
        /// </summary>
        private void chkUserOnly_CheckedChanged(object sender, EventArgs e)
        {
            _UserCommandOnly = chkUserOnly.Checked;
        }

        /// <summary>
        /// 前曲ボタン押下
        /// </summary>
        private void btnMae_Click(object sender, EventArgs e)
        {
            // Previous button. It needs at least two entries and wraps from 0 to the last index (0
            // of 5 becomes 4). It posts the info whenever the host allows, without the
            // _CommentTalk check the chat commands use, and it leaves _BackupSongs unchanged.
            if (MusicLib != null && MusicLib.Length > 1)
            {
                _musicPosition--;

                if (_musicPosition < 0)
                {
                    _musicPosition = MusicLib.Length - 1;
                }

                string[] Songs = MusicLib[_musicPosition].Split('|');

                Play(Songs[3]);
                string info = MakeDispInfo(MusicLib[_musicPosition]);

                txtMusicInfo.Text = info;
                txtMusicInfo.Refresh();

                if (_Miniform != null && _SubScreenDisp_Enable == true)
                {
                    _Miniform.SetMusicInfo(info);
                }

                WriteMusicList(_musicPosition);

                if (_host.CanPostMessage == true)
                {
                    try
                    {
                        _host.PostOwnerMessage(info, "184");
                    }
                    catch
                    {
                    }
                }

            }
        }
        /// <summary>
        /// 次曲ボタン押下
        /// </summary>
        private void btnTsugi_Click(object sender, EventArgs e)
        {
            // Same as btnMae_Click but steps forward, wrapping past the end to 0.
            if (MusicLib != null && MusicLib.Length > 1)
            {
                _musicPosition++;

                if (_musicPosition >= MusicLib.Length)
                {
                    _musicPosition = 0;
                }
                string[] Songs = MusicLib[_musicPosition].Split('|');

                Play(Songs[3]);
                string info = MakeDispInfo(MusicLib[_musicPosition]);

                txtMusicInfo.Text = info;
                txtMusicInfo.Refresh();

                if (_Miniform != null && _SubScreenDisp_Enable == true)
                {
                    _Miniform.SetMusicInfo(info);
                }

                WriteMusicList(_musicPosition);

                if (_host.CanPostMessage == true)
                {
                    try
                    {
                        _host.PostOwnerMessage(info, "184");
                    }
                    catch
                    {
                    }
                }
            }
        }

        private void lblMusicInfo_Click(object sender, EventArgs e)
        {
        }

        private void chkHitMusicList_CheckedChanged(object sender, EventArgs e)
        {
            _HitMusicList = chkHitMusicList.Checked;
        }
        /// <summary>
        /// 曲データベース作成ボタン押下
        /// </summary>
        private void btnDBMake_Click(object sender, EventArgs e)
        {
            // Rebuilds MusicInfoData.xml from _MusicFolderName through GetMusics, then reloads it
            // into _MusicDs so later requests search the new data. If the file does not exist
            // afterwards, the old _MusicDs stays.
            if (MessageBox.Show("曲データベースを作成しますが宜しいですか？", "曲データベースの作成", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                // Refresh paints the status now, because GetMusics runs on the UI thread and
                // blocks until the scan is done.
                txtMusicInfo.Text = "＊＊ 曲データベース作成中・・・　＊＊";
                txtMusicInfo.Refresh();

                GetMusics();

                DataSet ds = new DataSet();
                if (System.IO.File.Exists("MusicInfoData.xml")==true)
                {
                    ds.ReadXml("MusicInfoData.xml");
                    _MusicDs = ds;
                }

                txtMusicInfo.Text = "＊＊ 曲データベース作成を完了しました！！　＊＊";
                txtMusicInfo.Refresh();
            }
        }

        private void chkWin7_CheckedChanged(object sender, EventArgs e)
        {
            _Win7User = chkWin7.Checked;
        }

        private void btnDBMake_Click_1(object sender, EventArgs e)
        {

        }

        private void button1_Click_1(object sender, EventArgs e)
        {

        }

        private void label1_Click(object sender, EventArgs e)
        {

        }


        private void txtMusicFolder_TextChanged(object sender, EventArgs e)
        {
            _MusicFolderName = txtMusicFolder.Text.Trim();
        }

        private void lblMusicFolder_Click(object sender, EventArgs e)
        {

        }

        private void JukeBoxSettings_TextChanged(object sender, EventArgs e)
        {

        }

        private void btnJukeStop_Click_1(object sender, EventArgs e)
        {
            // An empty MusicLib stops the timer from advancing and makes chat next and previous do
            // nothing. _BackupSongs is kept, so the replay command can still restart the last
            // song.
            MusicLib = new string[0];

            Stop();

            lsbFileList.DataSource = null;
            lsbFileList.Rows.Clear();
            txtMusicInfo.Text = "";
            this.Refresh();
        }

        /// <summary>
        /// 曲が見つかったときのメッセージ
        /// </summary>
        private void txtHitMessage_TextChanged(object sender, EventArgs e)
        {
            _HitMessage = txtHitMessage.Text;
        }

        /// <summary>
        /// 曲が見つからなかったときのメッセージ
        /// </summary>
        private void txtNothingMessage_TextChanged(object sender, EventArgs e)
        {
            _NothingMessage = txtNothingMessage.Text;
        }

        /// <summary>
        /// 次のリクエストまでの時間
        /// </summary>
        private void txtRequestMachi_TextChanged(object sender, EventArgs e)
        {
            _RequestMachi = txtRequestMachi.Text;
        }

        /// <summary>
        /// 曲を止めた時
        /// </summary>
        private void txtMusicStopMessage_TextChanged(object sender, EventArgs e)
        {
            _MusicStopMessage = txtMusicStopMessage.Text;
        }

        /// <summary>
        /// 音量変更時
        /// </summary>
        private void txtVolumeChangeMessage_TextChanged(object sender, EventArgs e)
        {
            _VolumeChangeMessage = txtVolumeChangeMessage.Text;
        }

        /// <summary>
        /// 曲名表示用ファイル生成
        /// </summary>
        private void WriteMusicList( int position)
        {
            using (StreamWriter file = new StreamWriter("MusicInfo.txt", false, Encoding.GetEncoding("shift_jis")))
            {
                string info = MakeDispInfo_Telop(MusicLib[position]);
                file.Write(info);
            }
        }

        /// <summary>
        /// 再生モード変更
        /// </summary>
        private void cboPlayMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            _PlayMode = cboPlayMode.SelectedIndex;
        }
        /// <summary>
        /// 非184ユーザーのみリクエスト可能にする
        /// </summary>
        private void chkIyayoUser_CheckedChanged(object sender, EventArgs e)
        {
            _IyayoUser = chkIyayoUser.Checked;
        }
        /// <summary>
        /// 184付ユーザーへの表示メッセージ
        /// </summary>
        private void txtIyayoMessage_TextChanged(object sender, EventArgs e)
        {
            // Trimmed, unlike the hit and not-found templates.
            _IyayoMessage = txtIyayoMessage.Text.Trim();
        }
        /// <summary>
        /// 曲再生を一時停止
        /// </summary>
        private void btnMusicMute_Click(object sender, EventArgs e)
        {
            MusicMute();
        }

        private void tabPage3_Click(object sender, EventArgs e)
        {

        }

        private void chkSubScreen_CheckedChanged(object sender, EventArgs e)
        {
            // Checking creates one MiniForm, styles it from the current fields and places it at
            // the saved position. Unchecking closes and disposes it, so a later check builds a new
            // one.
            _SubScreenDisp_Enable = chkSubScreen.Checked;

            if (chkSubScreen.Checked == true)
            {
                if (_Miniform == null)
                {
                    _Miniform = new MiniForm();
                    SubScreenColorChange();
                    _Miniform.Left = _SubWindow_X;
                    _Miniform.Top = _SubWindow_Y;
                    _Miniform.Visible = true;
                    _Miniform.Show();
                }
            }
            else
            {
                if (_Miniform != null)
                {
                    _Miniform.Close();
                    _Miniform.Dispose();
                    _Miniform = null;
                }
            }
        }

        private void mTextColor_Click(object sender, EventArgs e)
        {
            // The dialog changes the label's BackColor only on OK, and the field is read back from
            // the label, so Cancel keeps the previous color.
            Label iLabel = sender as Label;
            ShowColorDialog(ref iLabel);
            _text_color = iLabel.BackColor;

            if (_Miniform != null)
            {
                _Miniform.txtMusicInfo.ForeColor = _text_color;
                SubScreenColorChange();
            }
        }

        private void SubScreenColorChange()
        {
            // Does nothing without a MiniForm, so the font and color handlers can call it during
            // loadSettings before the window exists. It copies the current song text and builds a
            // new Font on each call.
            if (_Miniform != null)
            {
                _Miniform.txtMusicInfo.Text = txtMusicInfo.Text;
                _Miniform.txtMusicInfo.ForeColor = _text_color;
                _Miniform.txtMusicInfo.BackColor = _back_color;
                FontStyle style = FontStyle.Regular;

                // Maps the four cboFontStyle texts; any other value, null included, stays Regular.
                if (_fontStyle == "標準")
                {
                    style = FontStyle.Regular;
                }
                else if (_fontStyle == "斜体")
                {
                    style = FontStyle.Italic;
                }
                else if (_fontStyle == "太字")
                {
                    style = FontStyle.Bold;
                }
                else if (_fontStyle == "太字斜体")
                {
                    style = FontStyle.Bold | FontStyle.Italic;
                }

                _Miniform.txtMusicInfo.Font = new Font(_fontName, _fontSize, style);
                _Miniform.TopMost = _TopMost_Enable;
            }
        }



        private void ShowColorDialog(ref Label iLabel)
        {
            // Only OK writes the chosen color into the label.
            if (mColorDialog.ShowDialog() == DialogResult.OK)
            {
                iLabel.BackColor = mColorDialog.Color;
            }
        }

        private void mBackColor_Click(object sender, EventArgs e)
        {
            Label iLabel = sender as Label;
            ShowColorDialog(ref iLabel);
            _back_color = iLabel.BackColor;

            if (_Miniform != null)
            {
                _Miniform.txtMusicInfo.BackColor = _back_color;
                SubScreenColorChange();
            }
        }

        private void mFontSize_ValueChanged(object sender, EventArgs e)
        {
            // DecimalPlaces is left at 0, so the decimal value is always whole before the int
            // conversion.
            _fontSize = Convert.ToInt32(mFontSize.Value);
            SubScreenColorChange();
        }

        private void cboFont_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedItem must be non-null here. SubScreenColorChange uses the name, and the
            // index is saved as the fallback for a missing font.
            _fontIndex = cboFont.SelectedIndex;
            _fontName = cboFont.SelectedItem.ToString();
            SubScreenColorChange();
        }

        /// <summary>
        /// 曲を検索し検索できた曲数を出力(デバッグ用)
        /// ニコ動コメントより呼び出し
        /// </summary>
        /// <param name="caster">放送主のコメントかどうか</param>
        public void MusicSerch(string message, string userId, Boolean debug, Boolean caster)
        {
            // Order matters: each recognised command returns once handled. Anything thrown inside
            // is swallowed by the outer catch, for example Substring on an empty message when the
            // jukebox is on.
            try
            {
                //曲コメント生成用
                if (message.Contains("再生") == true)
                {
                    // Text containing 再生 is ignored before any other test.
                    return;
                }
                // Drops an exact repeat of the last handled command or posted wait message.
                if (_BackupComment == message) return;

                if (message.StartsWith("テ)") == true || message.StartsWith("テ）")==true)
                {
                    _BackupComment = message;

                    StreamWriter file = new StreamWriter("MusicInfo.txt", false, Encoding.GetEncoding("shift_jis"));
                    int halfParen = message.IndexOf(")");
                    int fullParen = message.IndexOf("）");
                    int message_line = 0;

                    if (halfParen > -1) message_line = halfParen;
                    if (fullParen > -1) message_line = fullParen;

                    message = message.Substring(message_line + 1, message.Length - (message_line + 1));
                    file.Write(message + "　");
                    file.Close();
                    file.Dispose();
                    return;

                }


                // Stop-video command, matched anywhere in the text and handled even with the
                // jukebox off. Modes above 2 post '/stop main', wait 3 s on this thread, then post
                // '/play'; lower modes post '/stop sub'.
                if (message.Contains("止)") == true || message.Contains("止）") == true)//ニコ動停止機能
                {
                    string osirase = "";
                    if (_PlayMode > 2)
                    {
                        osirase = "/stop main";
                        _host.PostOwnerMessage(osirase, "184");
                        System.Threading.Thread.Sleep(3000);
                        osirase = "/play";
                    }
                    else
                    {
                        osirase = "/stop sub";
                    }
                    if (_host.CanPostMessage == true)
                    {
                        try
                        {
                            _host.PostOwnerMessage(osirase, "184");
                        }
                        catch
                        {
                        }
                    }
                    return;
                }

                //JukeBox機能無効時は、停)、再)、次)、前)は動作させない
                if (_JukeBoxAlive == true)
                {
                    //停)機能
                    if (message.StartsWith("停)") == true || message.StartsWith("停）") == true)
                    {
                        _BackupComment = message;

                        // Operator precedence reads this as (same user AND restricted) OR
                        // unrestricted; the same test guards next, previous and volume.
                        if (_userID == userId && _UserCommandOnly == true || _UserCommandOnly == false)
                        {
                            Stop();

                            string msg = _MusicStopMessage;

                            // Clearing MusicLib stops the timer from advancing, and resetting
                            // ElapsTime lets the next request skip the wait interval.
                            MusicLib = new string[0];
                            ElapsTime = 0;


                            if (_CommentTalk == true && debug == false)
                            {
                                if (_host.CanPostMessage == true)
                                {
                                    try
                                    {
                                        _host.PostOwnerMessage(msg, "184");
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        }
                      

                        // The return is outside the user check, so a stop from any other user is
                        // consumed without a reply.
                        return;
                    }
                    //再)機能
                    else if (message.StartsWith("再)") == true || message.StartsWith("再）") == true)
                    {
                        _BackupComment = message;
                        // Replay needs an entry chosen earlier, and _UserCommandOnly does not
                        // restrict it.
                        if (_BackupSongs.Length < 1) return;
                        try
                        {
                            Stop();

                            string[] song = _BackupSongs.Split('|');
                            Play(song[3]);

                            string info = MakeDispInfo(_BackupSongs);

                            txtMusicInfo.Text = info;

                            if (_Miniform != null && _SubScreenDisp_Enable == true)
                            {
                                _Miniform.SetMusicInfo(info);
                            }

                            if (_CommentTalk == true && debug == false)
                            {
                                if (_host.CanPostMessage == true)
                                {
                                    _host.PostOwnerMessage(info, "184");
                                }
                            }
                        }
                        catch
                        {
                        }

                        return;

                    }
                    //次)機能
                    else if (message.StartsWith("次)") == true || message.StartsWith("次）") == true)
                    {
                        // Unlike the buttons, chat next and previous accept a one-entry list (they
                        // replay it), and they also update _BackupSongs and the telop file.
                        if (MusicLib.Length > 0)
                        {
                            if (_userID == userId && _UserCommandOnly == true || _UserCommandOnly == false)
                            {
                                _musicPosition++;

                                if (_musicPosition >= MusicLib.Length)
                                {
                                    _musicPosition = 0;
                                }

                                _BackupSongs = MusicLib[_musicPosition];
                                string[] song = MusicLib[_musicPosition].Split('|');

                                // Stop runs first, which for Winamp also clears the playlist
                                // before Play appends the new file.
                                Stop();
                                Play(song[3]);
                                
                                WriteMusicList(_musicPosition);
                                string info = MakeDispInfo(MusicLib[_musicPosition]);

                                txtMusicInfo.Text = info;

                                if (_Miniform != null && _SubScreenDisp_Enable == true)
                                {
                                    _Miniform.SetMusicInfo(info);
                                }

                                if (_CommentTalk == true && debug == false)
                                {
                                    if (_host.CanPostMessage == true)
                                    {
                                        try
                                        {
                                            _host.PostOwnerMessage(info, "184");
                                        }
                                        catch
                                        {

                                        }
                                    }
                                }
                            }
                        }

                        return;
                    }
                    //前)機能
                    else if (message.StartsWith("前)") == true || message.StartsWith("前）") == true)
                    {
                        if (MusicLib.Length > 0)
                        {
                            if (_userID == userId && _UserCommandOnly == true || _UserCommandOnly == false)
                            {
                                _musicPosition--;

                                if (_musicPosition < 0)
                                {
                                    _musicPosition = MusicLib.Length - 1;
                                }
                                
                                _BackupSongs = MusicLib[_musicPosition];
                                string[] song = MusicLib[_musicPosition].Split('|');

                                Stop();
                                Play(song[3]);
                                string info = MakeDispInfo(MusicLib[_musicPosition]);
                                WriteMusicList(_musicPosition);
                                
                                txtMusicInfo.Text = info;

                                if (_Miniform != null && _SubScreenDisp_Enable == true)
                                {
                                    _Miniform.SetMusicInfo(info);
                                }

                                if (_CommentTalk == true && debug == false)
                                {
                                    if (_host.CanPostMessage == true)
                                    {
                                        try
                                        {
                                            _host.PostOwnerMessage(info, "184");
                                        }
                                        catch
                                        {

                                        }
                                    }
                                }
                            }
                        }

                        return;
                    }
                    //曲指定機能
                    else if (message.Contains("曲)") == true || message.Contains("曲）") == true || message.Substring(message.Length - 1, 1) == ")" || message.Substring(message.Length - 1, 1) == "）")
                    {
                        // Request branch, taken for text containing 曲) or 曲） or ending in a
                        // closing paren. TickCount is compared with ElapsTime plus the interval:
                        // with _Reqesttime 60 and ElapsTime 100000, a request at 130000 is refused
                        // and the reply reports (160000-130000)/1000 = 30 seconds left.
                        long Newtimes = System.Environment.TickCount;

                        if (Newtimes > ElapsTime + _Reqesttime*1000 || debug == true)
                        {
                            // With _IyayoUser on, IDs longer than 12 characters get _IyayoMessage
                            // and no search; this post ignores _CommentTalk.
                            if (_IyayoUser == true && userId.Length > 12)
                            {
                                try
                                {
                                    if (_host.CanPostMessage == true)
                                    {
                                        _host.PostOwnerMessage(_IyayoMessage, "184");
                                    }

                                }
                                catch
                                {
                                }
                                return;
                            }

                            // The requester becomes the only user allowed the restricted commands
                            // while _UserCommandOnly is on.
                            _userID = userId;
                            bool group_serch = false;

                            // Keyword request: keep what follows the paren, so '曲)ＡＢＣ' gives
                            // 'ＡＢＣ'. Text without 曲 that ends in a paren becomes a folder request
                            // with all parens removed, so 'Rock)' gives 'Rock'.
                            if (message.Contains("曲") == true)
                            {
                                int halfParen = message.IndexOf(")");
                                int fullParen = message.IndexOf("）");
                                int message_line = 0;

                                if (halfParen > -1) message_line = halfParen;
                                if (fullParen > -1) message_line = fullParen;

                                message = message.Substring(message_line + 1, message.Length - (message_line + 1));
                            }
                            else
                            {
                                message = message.Replace(")", "").Replace("）", "");
                                group_serch = true;
                            }

                            // Keyword requests shorter than _RequestMinLength are refused. With a
                            // minimum of 2, 'a' posts _RequestMinLenMsg with {0} = 2.
                            if ( group_serch == false && message.Length < _RequestMinLength)
                            {
                               
                                if (_CommentTalk == true && debug == false)
                                {
                                    if (_host.CanPostMessage == true)
                                    {
                                        try
                                        {
                                            _host.PostOwnerMessage(string.Format(_RequestMinLenMsg, _RequestMinLength), "184");
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                                
                                return;
                            }

                            // Text made only of half- or full-width spaces is ignored unless
                            // debugging.
                            if (message.Trim().Replace("　", "").Length > 0 || debug == true)
                            {
                                //曲データベースがない場合読み込む
                                if (_MusicDs == null)
                                {
                                    // The database loads once, when first needed. If
                                    // MusicInfoData.xml is missing, the caster is told to build it
                                    // and nothing plays.
                                    if (System.IO.File.Exists("MusicInfoData.xml"))
                                    {
                                        _MusicDs = new DataSet();
                                        _MusicDs.ReadXml("MusicInfoData.xml");
                                    }
                                }

                                bool hit_flg = false;

                                if (_MusicDs == null)
                                {
                                    try
                                    {
                                        if (_host.CanPostMessage == true)
                                        {
                                            _host.PostOwnerMessage("曲データベースが作成されていません\n曲データベースを作成して下さい", "184");
                                        }

                                    }
                                    catch
                                    {
                                    }
                                    return;
                                }

                                //曲情報DBよりコメントを参照し曲リストを生成
                                hit_flg = GetFilesMostDeep(message, group_serch);


                                // MusicLib.Length is tested too because a miss leaves the previous
                                // list in place; only a hit restarts the interval clock.
                                if (MusicLib.Length > 0 && hit_flg == true)
                                {
                                    ElapsTime = System.Environment.TickCount;
                                    string msg = "";

                                    // Sizes the shuffle for the new list, so urand returns each
                                    // index once before any repeats.
                                    UniqueRandom(0, MusicLib.Length - 1);

                                    if (_RandamMusic == true)
                                    {
                                        _musicPosition = urand();
                                    }
                                    else
                                    {
                                        _musicPosition = 0;
                                    }

                                    WriteMusicList(_musicPosition);
                                    _BackupSongs = MusicLib[_musicPosition];

                                    string[] song = MusicLib[_musicPosition].Split('|');


                                    if (song.Length >= 4)
                                    {
                                        // A {1} in the template switches it to (search text,
                                        // count); otherwise the count alone fills {0}. 'Found {1}
                                        // for {0}' with 'ＡＢＣ' and 3 hits gives 'Found 3 for ＡＢＣ'.
                                        if (_HitMessage.Contains("{1}") == true)
                                        {
                                            msg = string.Format(_HitMessage, message, MusicLib.Length.ToString());
                                        }
                                        else
                                        {
                                            msg = string.Format(_HitMessage, MusicLib.Length.ToString());

                                        }

                                        if (_CommentTalk == true && debug == false)
                                        {
                                            if (_host.CanPostMessage == true)
                                            {
                                                try
                                                {
                                                    _host.PostOwnerMessage(msg, "184");

                                                }
                                                catch
                                                {
                                                }
                                            }
                                        }
                                        // The hit reply is posted before playback starts, and the
                                        // now-playing line after it.
                                        Stop();
                                        Play(song[3]);

                                        string info = MakeDispInfo(MusicLib[_musicPosition]);

                                        txtMusicInfo.Text = info;

                                        if (_Miniform != null && _SubScreenDisp_Enable == true)
                                        {
                                            _Miniform.SetMusicInfo(info);
                                        }

                                        if (_CommentTalk == true && debug == false)
                                        {
                                            if (_host.CanPostMessage == true)
                                            {
                                                try
                                                {
                                                    _host.PostOwnerMessage(info, "184");
                                                }
                                                catch
                                                {
                                                }
                                            }
                                        }

                                    }
                                }
                                else
                                {
                                    // Folder requests that miss stay silent; keyword misses post
                                    // _NothingMessage with the search text.
                                    if (group_serch == false)
                                    {
                                        string msg = string.Format(_NothingMessage, message);

                                        if (_CommentTalk == true && debug == false)
                                        {
                                            if (_host.CanPostMessage == true)
                                            {
                                                try
                                                {
                                                    _host.PostOwnerMessage(msg, "184");

                                                }
                                                catch
                                                {
                                                }
                                            }
                                        }
                                    }

                                }
                            }

                        }
                        else
                        {
                            string msg = "";
                            // Whole seconds left, truncated. 5 or less posts the start message
                            // instead of the countdown.
                            Int64 t = (ElapsTime  + _Reqesttime*1000 - Newtimes) / 1000;
                            if (t <= 5)
                            {
                                if (_CommentTalk == true && debug == false)
                                {
                                    if (_host.CanPostMessage == true)
                                    {
                                        try
                                        {
                                            // Recording the posted text makes a later call with
                                            // that exact text return at the top.
                                            _BackupComment = _RequestStartMsg;
                                            _host.PostOwnerMessage(_RequestStartMsg, "184");

                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                            }
                            else
                            {
                                msg = string.Format(_RequestMachi, t);

                                if (_CommentTalk == true && debug == false)
                                {
                                    if (_host.CanPostMessage == true)
                                    {
                                        try
                                        {
                                            _BackupComment = msg;
                                            _host.PostOwnerMessage(msg, "184");

                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                            }

                        }
                    }

                    // Also reached after a request, because the request branch does not return.
                    // The volume query reports _SoundVolume whatever _CommentTalk is.
                    if (message.Contains("音量は？") == true || message.Contains("音量は?") == true)
                    {
                        //現在の音量
                        string msg = "現在の音量は " + _SoundVolume.ToString() + " です";
                        if (_host.CanPostMessage == true)
                        {
                            try
                            {
                                _host.PostOwnerMessage(msg, "184");

                            }
                            catch
                            {
                            }
                        }
                        return;

                    }
                    else if (message.StartsWith("音量)") == true || message.StartsWith("音量）") == true)
                    {
                        //音量変更
                        message = message.Replace("音量)", "").Replace("音量）", "");

                        int soundVol = 0;
                        try
                        {
                            // Text after the prefix is narrowed (full-width digits to ASCII)
                            // before parsing, then clamped. With max 80 and min 10, '９０' gives 80
                            // and '5' gives 10, and anything below 1 becomes 1. Parse errors are
                            // only traced.
                            if (_userID == userId && _UserCommandOnly == true || _UserCommandOnly == false)
                            {
                                message = Microsoft.VisualBasic.Strings.StrConv(message, Microsoft.VisualBasic.VbStrConv.Narrow, 0);
                                soundVol = Convert.ToInt32(message);

                                if (soundVol > _UserMaxVolume)//最大音量制限
                                    soundVol = _UserMaxVolume;

                                if (soundVol <= _UserMinVolume)//最小音量制限
                                    soundVol = _UserMinVolume;

                                if (soundVol < 1)
                                    soundVol = 1;

                                // Applied to both engines and copied into the trackbar, so the
                                // level shows in the form and is saved with the settings.
                                mediaPlayer.settings.volume = soundVol;
                                WinampLib.SetVolume(soundVol);
                                SoundVolume = soundVol;
                                _SoundVolume = soundVol;
                                tbrVolume.Value = soundVol;
                                string msg = string.Format(_VolumeChangeMessage, soundVol.ToString()); ;
                                if (_CommentTalk == true && debug == false)
                                {
                                    if (_host.CanPostMessage == true)
                                    {
                                        try
                                        {
                                            _host.PostOwnerMessage(msg, "184");

                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            System.Diagnostics.Trace.WriteLine(e);
                        }


                    }
                }

                //ニコミュ(放送主のコメントのみ)
                if (caster == true && message.Contains("smile:") == true)
                {
                    // Caster only: everything after the first double quote is reposted. Without a
                    // quote IndexOf returns -1, so the whole message is reposted.
                    try
                    {

                        string osirase = message.Substring(message.IndexOf('"') + 1, message.Length - (message.IndexOf('"') + 1));

                        //受信モードの場合、正しいかを確認して飛ばす
                        if (_host.CanPostMessage == true)
                        {
                            try
                            {
                                _host.PostOwnerMessage(osirase, "184");

                            }
                            catch
                            {
                            }
                        }

                    }
                    catch
                    {
                    }
                }

                //ニコ動
                if (message.Contains("http") == true || Regex.IsMatch(message, "^(sm|nm|lv)[0-9]+$"))
                {
                    // Any text with 'http' or a bare ID matching the sm/nm/lv pattern, such as
                    // 'sm123', from any sender and even with the jukebox off. Mode 2 turns this
                    // off.
                    if (_PlayMode == 2) return;

                    // The ID is the last '/' segment, so '.../watch/sm9' gives 'sm9'. Modes 0 and
                    // 1 build '/play ID sub', mode 3 '/play ID', mode 4 '/swapandplaysound ID'.
                    string[] niconico = message.Split('/');

                    string osirase = "";

                    try
                    {
                        if (niconico.Length > 0)
                        {
                            if (niconico[niconico.Length - 1].Contains("lv") == true || niconico[niconico.Length - 1].Contains("sm") == true || niconico[niconico.Length - 1].Contains("nm") == true)
                            {
                                if (_PlayMode <= 2) osirase = "/play " + niconico[niconico.Length - 1] + " sub";
                                if (_PlayMode == 3) osirase = "/play " + niconico[niconico.Length - 1];
                                if (_PlayMode == 4) osirase = "/swapandplaysound " + niconico[niconico.Length - 1];
                            }
                            //受信モードの場合、正しいかを確認して飛ばす
                            if (_host.CanPostMessage == true)
                            {
                                try
                                {
                                    _host.PostOwnerMessage(osirase, "184");
                                }
                                catch
                                {
                                }
                            }

                            //音声のみ再生
                            if (_PlayMode == 1)
                            {
                                // Mode 1 waits 2 s on this thread before asking for sound only.
                                System.Threading.Thread.Sleep(2000);
                                osirase = "/soundonly on sub";

                                if (_host.CanPostMessage == true)
                                {
                                    try
                                    {
                                        _host.PostOwnerMessage(osirase, "184");
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {
                    }

                }

            }
            catch
            {

            }
        }

        /// <summary>
        /// File-system scan used by GetMusics. The pattern holds '/'-separated masks, each split
        /// into an extension and optional '&amp;' words. For '*.mp3' the extension is 'mp3' and the
        /// single empty word gives the mask '**.mp3', searched through all subfolders. Any error
        /// ends the scan with MusicLib still empty.
        /// </summary>
        private string[] GetFilesMostDeep(string stRootPath, string stPattern)
        {
            System.Collections.Specialized.StringCollection stFilesPath = new System.Collections.Specialized.StringCollection();
            MusicLib = new string[stFilesPath.Count];
            try
            {
                //文字列の配列は、Splitメソッドを使って取得できる
                string[] patterns = stPattern.Split('/');

                foreach (string p in patterns)
                {
                    string extension = p.Substring(p.LastIndexOf('.') + 1);

                    string[] words = p.Replace("." + extension, "").Replace("*", "").Split('&');

                    //見つかった文字列を出力
                    foreach (string s in words)
                    {
                        string[] files = Directory.GetFiles(stRootPath, "*" + s.Trim() + "*." + extension, SearchOption.AllDirectories);
                        foreach (string file in files)
                        {
                            stFilesPath.Add(file);
                        }
                    }
                }

                // MusicCount and the optional grid refresh happen only when something was found.
                if (stFilesPath.Count > 0)
                {
                    MusicLib = new string[stFilesPath.Count];
                    stFilesPath.CopyTo(MusicLib, 0);
                    MusicCount = MusicLib.Length;

                    if (_HitMusicList == true)
                    {
                        MusicListView();
                    }
                }
            }
            catch
            {
            }

            return MusicLib;
        }
        /// <summary>
        /// 曲情報DBから条件に合う曲を取得
        /// </summary>
        /// <param name="stPattern">検索ワード</param>
        /// <param name="groupSarch">フォルダ指定検索</param>
        /// <returns>ヒットした場合true</returns>
        private bool GetFilesMostDeep(string stPattern, Boolean groupSarch)
        {
            // Database query. It returns true and replaces MusicLib only when rows match; on a
            // miss or any exception MusicLib keeps its previous contents and false is returned.
            System.Collections.Specialized.StringCollection stFilesPath = new System.Collections.Specialized.StringCollection();

            Boolean bolHit = false;

                try
                {

                    string[] list = stPattern.Split('&');
                    string stPatterns = "";
                    // Keyword search: each '&' term is uppercased and widened like the stored
                    // キーワード column. 'abc&def' becomes "キーワード LIKE '*ＡＢＣ*' AND キーワード LIKE '*ＤＥＦ*'
                    // ", because Substring cuts the last four characters 'AND '.
                    if (groupSarch == false)
                    {

                        foreach (var index in list)
                        {
                            string s = Microsoft.VisualBasic.Strings.StrConv(index, Microsoft.VisualBasic.VbStrConv.Uppercase, 0);
                            s = Microsoft.VisualBasic.Strings.StrConv(s, Microsoft.VisualBasic.VbStrConv.Wide, 0);

                            stPatterns += "キーワード LIKE '*" + s + "*' AND ";
                            
                        }
                        stPatterns = stPatterns.Substring(0, stPatterns.Length - 4);
                    }
                    else
                    {

                        // Folder search: the escaped name is joined to the root with one
                        // separator, so root 'D:\Music' and 'Rock' give "フォルダ LIKE
                        // 'D:\Music\Rock\*'", which matches files at any depth under that folder.
                        // An empty root makes Substring throw, and false is returned.
                        if (_MusicFolderName.Substring(_MusicFolderName.Length-1,1)==Path.DirectorySeparatorChar.ToString())
                        {
                            stPatterns = "フォルダ LIKE '" + _MusicFolderName + EscapeLikeValue(stPattern) + Path.DirectorySeparatorChar + "*'";
                        }
                        else
                        {
                            stPatterns ="フォルダ LIKE '"+_MusicFolderName + Path.DirectorySeparatorChar+ EscapeLikeValue(stPattern) + Path.DirectorySeparatorChar + "*'";
                        }
                        
                    }
                    
                    // Runs on the first table only, using DataColumn expression syntax, where '*'
                    // is the wildcard.
                    DataRow[] hitRows = _MusicDs.Tables[0].Select(stPatterns);

                    if (hitRows.Length > 0)
                    {
                        foreach (DataRow r in hitRows)
                        {
                            //拡張子で再生エンジン/プレーヤーを切り分ける
                            if (_SoundEngine == "Windows Media Player")
                            {
                                // WMP only gets paths containing .mp3, .wav or .wma in all-lower
                                // or all-upper case; Winamp gets every row. Each entry is key +
                                // '|' + path, which gives the four-field format.
                                if (r["フォルダ"].ToString().Contains(".mp3") == true ||
                                    r["フォルダ"].ToString().Contains(".MP3") == true ||
                                    r["フォルダ"].ToString().Contains(".wav") == true ||
                                    r["フォルダ"].ToString().Contains(".WAV") == true ||
                                    r["フォルダ"].ToString().Contains(".wma") == true ||
                                    r["フォルダ"].ToString().Contains(".WMA") == true
                                    )
                                {
                                    stFilesPath.Add(r["キーワード"].ToString() + "|" + r["フォルダ"].ToString());
                                }
                            }
                            else
                            {
                                stFilesPath.Add(r["キーワード"].ToString() + "|" + r["フォルダ"].ToString());
                            }
                           
                        }
                        hitRows.Initialize();
                    }

                    if (stFilesPath.Count > 0)
                    {
                        bolHit = true;
                        MusicLib = new string[stFilesPath.Count];
                        stFilesPath.CopyTo(MusicLib, 0);
                        MusicCount = MusicLib.Length;

                        if (_HitMusicList == true)
                        {
                            MusicListView();
                        }
                        stFilesPath.Clear();
                    }
                }
                catch
                {
                }

            return bolHit;
        }

        /// <summary>
        /// LIKE条件に埋め込む文字列をエスケープする
        /// </summary>
        private static string EscapeLikeValue(string value)
        {
            // Builds a literal for a LIKE pattern in DataColumn expressions: wildcard and bracket
            // characters are wrapped in brackets and single quotes are doubled, so "a*b'c" becomes
            // "a[*]b''c".
            StringBuilder sb = new StringBuilder(value.Length);
            foreach (char ch in value)
            {
                if (ch == '*' || ch == '%' || ch == '[' || ch == ']')
                    sb.Append('[').Append(ch).Append(']');
                else if (ch == '\'')
                    sb.Append("''");
                else
                    sb.Append(ch);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 選択曲を再生
        /// </summary>
        /// <param name="musicFileName">曲名</param>
        public void Play(string musicFileName)
        {
            // Starts a file on the active engine at the current _SoundVolume. Errors from either
            // engine are swallowed, so a missing file just leaves silence.
            try
            {
                if (_SoundEngine == "Windows Media Player")
                {
                    mediaPlayer.URL = musicFileName;
                    mediaPlayer.settings.volume = _SoundVolume;
                    mediaPlayer.controls.play();
                }
                else
                {
                    // Appends to Winamp's playlist, then passes the track count read after the
                    // append as the playlist position to play.
                    WinampLib.AppendToPlayList(musicFileName);//現在のプレイリストに追加
                    int insertNo = WinampLib.GetTrackCount();
                    WinampLib.SetVolume(_SoundVolume);
                    WinampLib.SetPlaylistPosition(insertNo);//再生するトラック番号を指定する
                    WinampLib.Play();
                }
            }
            catch
            {
            }
        }
        private void Play()
        {
            mediaPlayer.settings.volume = SoundVolume;
            mediaPlayer.controls.play();
        }

        /// <summary>
        /// 曲再生を停止
        /// </summary>
        public void Stop()
        {
            // For Winamp this also calls DeleteCurrentPlaylist, so the next Play appends to an
            // emptied list.
            try
            {
                if (_SoundEngine == "Windows Media Player")
                {
                    mediaPlayer.controls.stop();
                }
                else
                {
                    WinampLib.Stop();
                    WinampLib.DeleteCurrentPlaylist();
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// 曲再生を一時停止、再生
        /// </summary>
        public void MusicMute()
        {
            // Toggle: a paused player resumes (WMP applies _SoundVolume first), and any other
            // state is sent pause, a stopped WMP player included.
            try
            {
                if (_SoundEngine == "Windows Media Player")
                {
                    if (mediaPlayer.playState == WMPPlayState.wmppsPaused)
                    {
                        mediaPlayer.settings.volume = _SoundVolume;
                        mediaPlayer.controls.play();
                    }
                    else
                    {
                        mediaPlayer.controls.pause();
                    }
                }
                else
                {
                    if (WinampLib.GetPlaybackStatus() == (int)WinampLib.PlaybackStatus.Paused)
                    {
                        WinampLib.Play();
                    }
                    else
                    {
                        WinampLib.Pause();
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 画面に表示する曲情報の作成
        /// </summary>
        /// <param name="musicData"></param>
        public string MakeDispInfo(string musicData)
        {
            string info = "";

            try
            {
                string[] MusicData = musicData.Split('|');
                info += "タイトル:" + MusicData[0] ;

                if ( MusicData[2].Length > 0)
                {
                    info += "\u3000アルバム:" + MusicData[2] ;
                }

                if (MusicData[1].Length > 0)
                {
                    info += "\u3000アーティスト:" + MusicData[1] ;
                }

            }
            catch
            {
            }

            return info;
        }

        /// <summary>
        /// テロップ用ファイルに書く曲情報の作成
        /// </summary>
        /// <param name="musicData"></param>
        public string MakeDispInfo_Telop(string musicData)
        {
            string info = "";

            string[] MusicData = musicData.Split('|');
            info = MusicData[0];

            if (MusicData[1].Length > 0)
            {
                info += "：" + MusicData[1] + "\u3000";
            }

            return info;
        }
        /// <summary>
        /// タグから曲情報を取得
        /// </summary>
        /// <param name="musicFile"></param>
        public string GetMusicInfo(string musicFile)
        {
            // Reads tags through Shell folder detail columns; _Win7User picks the column numbers,
            // used as title/album/artist in the order 10/17/9 or 21/14/13, as the labels show. An
            // empty title falls back to the file name before its first dot, so 'a.b.mp3' gives
            // 'a'.
            string music = "";

            string[] file = musicFile.Split(Path.DirectorySeparatorChar);
            string fileName = file[file.Length - 1];
            // The folder path is the full path with the file-name text removed.
            string folderPath = musicFile.Replace(fileName, "");
            Shell32.Shell Shell = new Shell32.Shell();
            Shell32.Folder Folder = Shell.NameSpace(folderPath);
            Shell32.FolderItem Infomation = Folder.ParseName(fileName);

            if (_Win7User == false)
            {
                if (Folder.GetDetailsOf(Infomation, 10).Length < 1)
                {
                    music += "タイトル:" + fileName.Substring(0, fileName.IndexOf("."));
                }
                else
                {
                    music += "タイトル:" + Folder.GetDetailsOf(Infomation, 10);
                }
                if (Folder.GetDetailsOf(Infomation, 17).Length > 0)
                {
                    music += "\u3000アルバム:" + Folder.GetDetailsOf(Infomation, 17);
                }
                if (Folder.GetDetailsOf(Infomation, 9).Length > 0)
                {
                    music += "\u3000アーティスト名:" + Folder.GetDetailsOf(Infomation, 9);
                }
            }
            else
            {
                if (Folder.GetDetailsOf(Infomation, 21).Length < 1)
                {
                    music += "タイトル:" + fileName.Substring(0, fileName.IndexOf("."));
                }
                else
                {
                    music += "タイトル:" + Folder.GetDetailsOf(Infomation, 21);
                }
                if (Folder.GetDetailsOf(Infomation, 14).Length > 0)
                {
                    music += "\u3000アルバム:" + Folder.GetDetailsOf(Infomation, 14);
                }
                if (Folder.GetDetailsOf(Infomation, 13).Length > 0)
                {
                    music += "\u3000アーティスト名:" + Folder.GetDetailsOf(Infomation, 13);
                }
            }

            return music;
        }

        public string GetMusicInfos(string musicFile)
        {
            // Same column lookup as GetMusicInfo, but returns 'title|artist|album' for the
            // database. Full-width bars inside values become full-width spaces, so GetMusics does
            // not later turn them into field separators.
            string[] file = musicFile.Split(Path.DirectorySeparatorChar);
            string fileName = file[file.Length - 1];
            string folderPath = musicFile.Replace(fileName, "");
            Shell32.Shell Shell = new Shell32.Shell();
            string music = "";
            string artist = "";
            string album = "";

            Shell32.Folder Folder = Shell.NameSpace(folderPath);
            Shell32.FolderItem Infomation = Folder.ParseName(fileName);

            // For paths containing the folder name tested here, album and artist start as the
            // parent and grandparent folder names (…\Artist\Album\song.m4a gives Album and
            // Artist); non-empty tags then replace them.
            if (musicFile.Contains("iTunes Music") == true)
            {
                album = file[file.Length - 2].Replace("｜", "　");
                artist = file[file.Length - 3].Replace("｜", "　");
            }


            if (_Win7User == false)
            {
                if (Folder.GetDetailsOf(Infomation, 10).Length < 1)
                {
                    music = fileName.Substring(0, fileName.IndexOf(".")).Replace("｜", "　");
                }
                else
                {
                    music = Folder.GetDetailsOf(Infomation, 10).Replace("｜", "　");
                }

                if (Folder.GetDetailsOf(Infomation, 9).Length > 0)
                {
                    artist = Folder.GetDetailsOf(Infomation, 9).Replace("｜", "　");
                }

                if (Folder.GetDetailsOf(Infomation, 17).Length > 0)
                {
                    album = Folder.GetDetailsOf(Infomation, 17).Replace("｜", "　");
                }
            }
            else
            {
                if (Folder.GetDetailsOf(Infomation, 21).Length < 1)
                {
                    music = fileName.Substring(0, fileName.IndexOf(".")).Replace("｜", "　");
                }
                else
                {
                    music = Folder.GetDetailsOf(Infomation, 21).Replace("｜", "　");
                }

                if (Folder.GetDetailsOf(Infomation, 13).Length > 0)
                {
                    artist = Folder.GetDetailsOf(Infomation, 13).Replace("｜", "　");
                }

                if (Folder.GetDetailsOf(Infomation, 14).Length > 0)
                {
                    album = Folder.GetDetailsOf(Infomation, 14).Replace("｜", "　");
                }
            }

            return music + "|" + artist + "|" + album;
        }

        public string[] GetMusics()
        {
            // Scans _MusicFolderName for the listed extensions, reads each file's tags and writes
            // MusicInfoData.xml with one row per file. MusicLib is left holding bare paths, which
            // CheckMusic skips because they have fewer than four fields. Errors stop the build
            // silently, and an empty scan writes nothing and keeps the old file.
            MusicLib = new string[0];
            //曲データベース用の文字列取得

            try
            {

                GetFilesMostDeep(_MusicFolderName, "*.mp3/*.wma/*.mp2/*.mp1/*.aac/*.vlb/*.m4a/*.mp4/*.MPG/*.MPEG/*.M2V/*.AVI/*.FLAC/*.fla/*.mid/*.wav");

                if (MusicLib.Length > 0)
                {
                    using (DataSet Ds = new DataSet())
                    {
                        using (DataTable dt = new DataTable("MusicInfo"))
                        {
                            dt.Columns.Add("キーワード");
                            dt.Columns.Add("フォルダ");

                            for (int p = 0; p < MusicLib.Length; p++)
                            {
                                string musicInfo = GetMusicInfos(MusicLib[p]);

                                // Keys are uppercased and then widened, so queries built the same
                                // way in GetFilesMostDeep match whatever the case or width.
                                // Widening also turns the '|' separators full-width, so the next
                                // step restores them: 'Song|Art|' ends as 'ＳＯＮＧ|ＡＲＴ|'.
                                string keyword = Microsoft.VisualBasic.Strings.StrConv(musicInfo, Microsoft.VisualBasic.VbStrConv.Uppercase, 0);
                                keyword = Microsoft.VisualBasic.Strings.StrConv(keyword, Microsoft.VisualBasic.VbStrConv.Wide, 0);

                                DataRow newRow = dt.NewRow();

                                newRow["キーワード"] = keyword.Replace("｜", "|");

                                newRow["フォルダ"] = MusicLib[p];

                                dt.Rows.Add(newRow);
                            }
                            Ds.Tables.Add(dt);
                            // Written to the working directory under the name that every reader
                            // uses.
                            Ds.WriteXml("MusicInfoData.xml");
                        }
                    }
                }
            }
            catch
            {
            }

            return MusicLib;
        }

        //スタイル
        private void cboFontStyle_SelectedIndexChanged(object sender, EventArgs e)
        {
            _fontStyle = cboFontStyle.SelectedItem.ToString();
            SubScreenColorChange();
        }

        private void chkTopMost_Enable_CheckedChanged(object sender, EventArgs e)
        {
            _TopMost_Enable = chkTopMost_Enable.Checked;
            SubScreenColorChange();
        }

        /// <summary>
        /// クローズされた
        /// </summary>
        private void JukeBoxSettings_FormClosed(object sender, FormClosedEventArgs e)
        {

        }

        /// <summary>
        /// リクエストコメントを直接発行
        /// </summary>
        private void txtFile_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the command box runs the same debug search as the button.
            if (e.KeyCode == Keys.Return)
            {
                button1_Click(sender, e);
            }
        }
        /// <summary>
        /// ランダム再生チェック変更
        /// </summary>
        private void chkRandamMusic_CheckedChanged(object sender, EventArgs e)
        {
            _RandamMusic = chkRandamMusic.Checked;

        }

        private void cboSoundEngine_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Switching stops the engine that is no longer selected; the new engine starts at the
            // next Play.
            _SoundEngine = cboSoundEngine.SelectedItem.ToString();

            if (_SoundEngine == "Windows Media Player")
            {
                WinampLib.Stop();
                WinampLib.DeleteCurrentPlaylist();
            }
            else
            {
                mediaPlayer.controls.stop();
            }

        }

        /// <summary>
        /// winampの実行ファイルの場所
        /// </summary>
        private void btnWinamp_Click(object sender, EventArgs e)
        {
            openFileDialog1.InitialDirectory = "..\\..\\";
            openFileDialog1.Filter = "Winamp実行ファイル (*.exe)|*.exe";
            openFileDialog1.FilterIndex = 1;
            openFileDialog1.RestoreDirectory = true;

            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                txtWinamp_EXE.Text = openFileDialog1.FileName;
            }
        }

        private void txtWinamp_EXE_TextChanged(object sender, EventArgs e)
        {
            _WinampEXE = txtWinamp_EXE.Text;
        }

        private void chkWinampKidou_CheckedChanged(object sender, EventArgs e)
        {
            _WinampKidou = chkWinampKidou.Checked;
        }

        private void btnSettingSave_Click(object sender, EventArgs e)
        {
            // Saves at once instead of waiting for a non-user close.
            saveSettings(txtMusicFolder.Text.Trim(), _SoundVolume);
        }

        private void txtRequestStartMsg_TextChanged(object sender, EventArgs e)
        {
            _RequestStartMsg = txtRequestStartMsg.Text.Trim();
        }

        /// <summary>
        /// State for the non-repeating shuffle: check marks the indices already returned, last_num
        /// is where the next search starts, and remain counts unused indices until RndReset starts
        /// a new round.
        /// </summary>
        int rand_max = 0;// 要素数
        int rand_min = 0;// 最小値

        int rand_range;// 範囲
        bool[] check;   // 存在を調べるための配列

        Random rand;// Randomクラス
        int last_num;   // 直前の値
        int remain; // 出力可能な残り回数

        /// <summary>
        /// Sizes the shuffle for [imin, imax]. MusicSerch passes 0 and Length-1, so five entries
        /// give rand_range 5.
        /// </summary>
        private void UniqueRandom(int imin, int imax)
        {
            rand_max = imax;
            rand_min = imin;
            rand_range = imax - imin + 1;

            check = new bool[rand_range];

            RndReset();
        }


        /// <summary>
        /// Clears every mark and reseeds from TickCount, so all indices are available again.
        /// </summary>
        void RndReset()
        {
            for (int i = 0; i < rand_range; i++)
            {
                check[i] = false;
            }
            rand = new Random(System.Environment.TickCount);

            last_num = 0;
            remain = rand_range;
        }

        /// <summary>
        /// Picks a random x, then walks from last_num counting unmarked slots and wrapping past the
        /// end until the count reaches x; that slot is marked and returned. With range 4, nothing
        /// marked, last_num 0 and x 2, slots 0 and 1 are passed over and slot 2 is returned. After
        /// rand_range picks, remain is 0 and the next call starts a new round.
        /// </summary>
        int urand()
        {
            if (remain == 0)
            {
                RndReset();
            }

            int x = rand.Next(rand_min, rand_max + 1); // 乱数生成
            int i = last_num;
            for (int j = rand_min; j <= rand_max; )
            {
                if (i >= rand_range)
                    i = 0;
                if (check[i] == false)
                {
                    if (j == x) break;
                    j++;
                }
                i++;
            }

            check[i] = true;
            last_num = i;
            remain--;


            int out_num = i + rand_min; // 出力
            return out_num;
        }

        private void numRequestMinLength_ValueChanged(object sender, EventArgs e)
        {
            // The box minimum of 1 keeps this at 1 or more.
            _RequestMinLength = Convert.ToInt32(numRequestMinLength.Value);
        }

        private void txtRequestMinLenMsg_TextChanged(object sender, EventArgs e)
        {
            _RequestMinLenMsg = txtRequestMinLenMsg.Text.Trim();
        }
    }
}
