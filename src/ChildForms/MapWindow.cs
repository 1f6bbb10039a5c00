/*
 * Hosts a WebBrowser that shows a map page and makes itself the page's window.external, so script
 * on the page can call the public methods to update the center label, write to the log, or pass
 * marker clicks on to MainForm. The form either sits inside the main screen or floats as its own
 * top-level window. The toolbar switches between these through MainForm's attach and detach calls,
 * and closing a floating window attaches it again instead of destroying it. The Detach button's
 * text follows whether the form has a Parent.
 */
#region Includes

using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using MPlayer_FormVer.Properties;

#endregion

namespace MPlayer_FormVer.ChildForms
{
    /// <summary>
    /// 地図を表示するウィンドウ。地図ページの window.external になる
    /// </summary>
    [ComVisible(true)]
    public class MapWindow : Form
    {
        #region プライベートフィールド

        private ToolStrip toolStrip;
        private ToolStripButton buttonDetach;
        private ToolStripButton buttonRefresh;
        private ToolStripButton buttonHide;
        private StatusStrip statusStrip;
        private ToolStripStatusLabel labelCenter;

        #endregion

        #region コンストラクタ

        public MapWindow()
        {
            InitializeComponent();
            // ObjectForScripting requires a COM-visible object, which is why the class carries the
            // ComVisible attribute; after this, page script can call the public methods below.
            Browser.ObjectForScripting = this;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 地図を表示するブラウザ
        /// </summary>
        public WebBrowser Browser { get; private set; }

        /// <summary>
        /// 切り離していた時のウィンドウサイズ
        /// </summary>
        public Size PreviousSize { get; set; }

        #endregion

        #region window.external (地図ページから呼ばれる)

        /// <summary>
        /// 地図が移動した時: 中心の座標を表示する
        /// </summary>
        public void OnMapMoved(string lonLat)
        {
            // The page sends the center as a preformatted string, which is shown as is.
            labelCenter.Text = lonLat;
        }

        /// <summary>
        /// イベントマーカーがクリックされた時
        /// </summary>
        public void OnEventMarkerClick(string value)
        {
            MainForm.Instance.OnEventMarkerClick(value);
        }

        /// <summary>
        /// ファイル開始位置マーカーがクリックされた時
        /// </summary>
        public void OnFileMarkerClick(string value)
        {
            MainForm.Instance.OnFileMarkerClick(value);
        }

        /// <summary>
        /// 地図ページからのログ出力
        /// </summary>
        public void OnLog(string str)
        {
            MainForm.Log.Write("Map: {0}", str);
        }

        #endregion

        #region Event

        private void ButtonDetach_Click(object sender, EventArgs e)
        {
            // A top-level form is floating, so the button attaches it; otherwise the form is
            // detached through MainForm and then shown and activated as its own window.
            if (TopLevel)
            {
                Attach();
            }
            else
            {
                MainForm.Instance.DetachMapWindow();
                if (Type.GetType("Mono.Runtime") != null)
                {   // Mono は TopLevel を戻しただけではウィンドウを作り直さないので作り直す
                    RecreateHandle();
                }
                Show();
                Activate();
            }
        }

        private void ButtonRefresh_Click(object sender, EventArgs e)
        {
            MainForm.Instance.RefreshPage();
        }

        private void ButtonHide_Click(object sender, EventArgs e)
        {
            if (TopLevel)
            {   // 切り離している時は戻してから隠す
                Attach();
            }
            MainForm.Instance.HideMapPanel();
        }

        private void MapWindow_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only a user close of a floating window is cancelled; other close reasons, such as
            // the application exiting, let the form close normally.
            if (TopLevel && e.CloseReason == CloseReason.UserClosing)
            {   // 切り離したウィンドウを閉じた時は破棄せずメイン画面に戻す
                e.Cancel = true;
                Attach();
            }
        }

        /// <summary>
        /// メイン画面から切り離した/戻した時: ボタンの表示を切り替える
        /// </summary>
        protected override void OnParentChanged(EventArgs e)
        {
            // Parent is null while the form floats, so the button then offers Attach.
            buttonDetach.Text = (Parent == null) ? "Attach" : "Detach";
            base.OnParentChanged(e);
        }

        #endregion

        #region プライベートメソッド

        /// <summary>
        /// メイン画面の地図パネルに戻す
        /// </summary>
        private void Attach()
        {
            MainForm.Instance.AttachMapWindow();
            // The extra Show and layout pass run only when MainForm has actually given the form a
            // parent again.
            if (Parent != null)
            {   // Mono は TopLevel を外すと非表示になるので表示し直し、Dock を掛け直す
                Show();
                Parent.PerformLayout();
            }
        }

        private void InitializeComponent()
        {
            Browser = new WebBrowser();
            toolStrip = new ToolStrip();
            buttonDetach = new ToolStripButton();
            buttonRefresh = new ToolStripButton();
            buttonHide = new ToolStripButton();
            statusStrip = new StatusStrip();
            labelCenter = new ToolStripStatusLabel();

            toolStrip.SuspendLayout();
            statusStrip.SuspendLayout();
            SuspendLayout();

            // Browser
            Browser.Dock = DockStyle.Fill;
            Browser.Name = "Browser";

            // toolStrip
            toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            toolStrip.BackColor = Color.FromArgb(48, 48, 48);
            toolStrip.ForeColor = Color.White;
            toolStrip.RenderMode = ToolStripRenderMode.System;
            toolStrip.Items.AddRange(new ToolStripItem[] { buttonDetach, buttonRefresh, buttonHide });
            toolStrip.Name = "toolStrip";

            // buttonDetach
            buttonDetach.DisplayStyle = ToolStripItemDisplayStyle.Text;
            buttonDetach.Name = "buttonDetach";
            buttonDetach.Text = "Detach";
            buttonDetach.Click += ButtonDetach_Click;

            // buttonRefresh
            buttonRefresh.DisplayStyle = ToolStripItemDisplayStyle.Text;
            buttonRefresh.Name = "buttonRefresh";
            buttonRefresh.Text = "Refresh";
            buttonRefresh.Click += ButtonRefresh_Click;

            // buttonHide
            buttonHide.DisplayStyle = ToolStripItemDisplayStyle.Text;
            buttonHide.Name = "buttonHide";
            buttonHide.Text = "Hide";
            buttonHide.Click += ButtonHide_Click;

            // statusStrip
            statusStrip.BackColor = Color.FromArgb(48, 48, 48);
            statusStrip.ForeColor = Color.White;
            statusStrip.SizingGrip = false;
            statusStrip.Items.Add(labelCenter);
            statusStrip.Name = "statusStrip";

            // labelCenter
            labelCenter.Name = "labelCenter";

            // MapWindow
            BackColor = Color.FromArgb(48, 48, 48);
            ClientSize = new Size(480, 360);
            Controls.Add(Browser);
            Controls.Add(toolStrip);
            Controls.Add(statusStrip);
            Name = "MapWindow";
            Text = Resources.STRING_MAP;
            FormClosing += MapWindow_FormClosing;

            toolStrip.ResumeLayout(false);
            toolStrip.PerformLayout();
            statusStrip.ResumeLayout(false);
            statusStrip.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
