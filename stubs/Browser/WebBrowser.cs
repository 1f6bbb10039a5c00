// Stand-in for the Windows Forms WebBrowser control (System.Windows.Forms.WebBrowser / HtmlDocument),
// compiled in when not on Windows. Mono's WebBrowser has no engine here (Document stays null and IsBusy
// stays true, so the map page would hang): this control keeps DocumentText and Url, is never busy, runs
// no script and writes each InvokeScript(name, args) call to the console as one line "name(arg1, arg2, ...)".
// It draws a plain dark background with the last map centre given by moveMap.

using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace MPlayer_FormVer
{
    /// <summary>
    /// WebBrowser の代用 (エンジン無し)
    /// </summary>
    public class WebBrowser : Control
    {
        #region プライベートフィールド

        private string documentText = string.Empty;
        private string centerText = string.Empty;

        #endregion

        #region コンストラクタ

        public WebBrowser()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw, true);
            BackColor = Color.FromArgb(48, 48, 48);
            ForeColor = Color.FromArgb(160, 160, 160);
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 表示中のページのHTML。設定するとDocumentが生成され、Urlはabout:blankになる
        /// </summary>
        public string DocumentText
        {
            get { return documentText; }
            set
            {
                documentText = value ?? string.Empty;
                Url = new Uri("about:blank");
                Document = new HtmlDocument(this);
                centerText = string.Empty;
                Invalidate();
            }
        }

        /// <summary>
        /// 表示中のページのURL (ページが無い時はnull)
        /// </summary>
        public Uri Url { get; private set; }

        /// <summary>
        /// 常にfalse
        /// </summary>
        public bool IsBusy
        {
            get { return false; }
        }

        /// <summary>
        /// 常にComplete
        /// </summary>
        public WebBrowserReadyState ReadyState
        {
            get { return WebBrowserReadyState.Complete; }
        }

        /// <summary>
        /// ページのドキュメント (ページが無い時はnull)
        /// </summary>
        public HtmlDocument Document { get; private set; }

        /// <summary>
        /// ページの window.external になるオブジェクト
        /// </summary>
        public object ObjectForScripting { get; set; }

        #endregion

        #region メソッド

        /// <summary>
        /// ページを読み込み直す (DocumentTextはそのまま)
        /// </summary>
        public new void Refresh()
        {
            if (Document != null)
            {
                Document = new HtmlDocument(this);
            }
            centerText = string.Empty;
            base.Refresh();
        }

        /// <summary>
        /// URLを開く (Urlだけを保持し、DocumentTextは空のまま)
        /// </summary>
        public void Navigate(string urlString)
        {
            documentText = string.Empty;
            Url = new Uri(urlString);
            Document = new HtmlDocument(this);
            Invalidate();
        }

        /// <summary>
        /// スクリプト呼び出しを受け取る (moveMapなら中心座標を表示する)
        /// </summary>
        internal void ScriptInvoked(string scriptName, object[] args)
        {
            if (scriptName == "moveMap" && args != null && args.Length >= 2)
            {
                centerText = HtmlDocument.ToText(args[0]) + ", " + HtmlDocument.ToText(args[1]);
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(BackColor);
            string text = Document == null ? string.Empty : "Map (no browser engine)";
            if (centerText.Length > 0)
            {
                text += Environment.NewLine + centerText;
            }
            TextRenderer.DrawText(e.Graphics, text, Font, ClientRectangle, ForeColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
        }

        #endregion
    }

    /// <summary>
    /// HtmlDocument の代用: スクリプト呼び出しをコンソールに1行ずつ出力する
    /// </summary>
    public sealed class HtmlDocument
    {
        private readonly WebBrowser browser;

        internal HtmlDocument(WebBrowser browser)
        {
            this.browser = browser;
        }

        public object InvokeScript(string scriptName)
        {
            return InvokeScript(scriptName, null);
        }

        public object InvokeScript(string scriptName, object[] args)
        {
            string argText = args == null ? string.Empty : string.Join(", ", args.Select(ToText));
            Console.WriteLine(scriptName + "(" + argText + ")");
            browser.ScriptInvoked(scriptName, args);
            return null;
        }

        /// <summary>
        /// 引数を文字列にする (数値はInvariantCulture)
        /// </summary>
        internal static string ToText(object arg)
        {
            return arg == null ? "null" : Convert.ToString(arg, CultureInfo.InvariantCulture);
        }
    }
}
