/*
 * Paints a TabControl's tab strip itself: the client area is filled with BgColor, then each tab
 * header gets the selected or unselected TabProperties background, centered single-line text and
 * an optional inset border. The two TabProperties objects appear in the designer as expandable,
 * content-serialized settings. Replacing either set, or changing BgColor, repaints the control,
 * and a selection change repaints it so the active style moves to the new tab.
 */
#region Includes

using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace MPlayer_FormVer.ChildForms
{
    /// <summary>
    /// タブの色と枠線を指定して描画するTabControl
    /// </summary>
    public class OriginalTabControl : TabControl
    {
        #region 入れ子クラス

        /// <summary>
        /// タブの描画設定
        /// </summary>
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public class TabProperties
        {
            /// <summary>
            /// Never null, because the setter replaces null with a default; drawing can therefore
            /// read Border.Width and Border.Color without checks.
            /// </summary>
            private Borders border = new Borders();

            /// <summary>
            /// タブの背景色
            /// </summary>
            public Color BackColor { get; set; } = SystemColors.Control;

            /// <summary>
            /// タブの文字色
            /// </summary>
            public Color TextColor { get; set; } = SystemColors.ControlText;

            /// <summary>
            /// タブの枠線
            /// </summary>
            public Borders Border
            {
                get { return border; }
                set { border = value ?? new Borders(); }
            }
        }

        /// <summary>
        /// 枠線の描画設定
        /// </summary>
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public class Borders
        {
            /// <summary>
            /// 枠線の色
            /// </summary>
            public Color Color { get; set; } = Color.Empty;

            /// <summary>
            /// 枠線の太さ (0で描かない)
            /// </summary>
            public float Width { get; set; } = 1f;
        }

        #endregion

        #region プライベートフィールド

        /// <summary>
        /// Both sets are never null, since their property setters put in a fresh default set in
        /// place of null.
        /// </summary>
        private TabProperties normalTabs = new TabProperties();
        private TabProperties activeTabs = new TabProperties();
        private Color bgColor = SystemColors.Control;

        #endregion

        #region コンストラクタ

        public OriginalTabControl()
        {
            // UserPaint makes the OnPaint below do all of the control's drawing, so BgColor covers
            // the area the system would otherwise paint; ResizeRedraw repaints the whole control
            // on every resize.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw, true);
            DrawMode = TabDrawMode.OwnerDrawFixed;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 選択されていないタブの描画設定
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public TabProperties NormalTabs
        {
            get { return normalTabs; }
            // Assigning null restores default colors instead of leaving no style set.
            set { normalTabs = value ?? new TabProperties(); Invalidate(); }
        }

        /// <summary>
        /// 選択されているタブの描画設定
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public TabProperties ActiveTabs
        {
            get { return activeTabs; }
            set { activeTabs = value ?? new TabProperties(); Invalidate(); }
        }

        /// <summary>
        /// タブの並ぶ部分の背景色
        /// </summary>
        public Color BgColor
        {
            get { return bgColor; }
            set { bgColor = value; Invalidate(); }
        }

        /// <summary>
        /// タブの大きさ (ItemSize と同じ)
        /// </summary>
        public Size TabSize
        {
            // An alias for ItemSize, so both names read and write the same value.
            get { return ItemSize; }
            set { ItemSize = value; }
        }

        #endregion

        #region 描画

        protected override void OnPaint(PaintEventArgs e)
        {
            using (SolidBrush bgBrush = new SolidBrush(bgColor))
            {
                // The whole client rectangle is filled; the tab pages are child controls and paint
                // over their own area.
                e.Graphics.FillRectangle(bgBrush, ClientRectangle);
            }

            for (int i = 0; i < TabCount; i++)
            {
                DrawTab(e.Graphics, i);
            }
        }

        protected override void OnSelectedIndexChanged(System.EventArgs e)
        {
            // Invalidating before the base call makes the newly selected tab repaint with the
            // ActiveTabs style.
            Invalidate();
            base.OnSelectedIndexChanged(e);
        }

        /// <summary>
        /// 1つのタブを描く
        /// </summary>
        private void DrawTab(Graphics g, int index)
        {
            Rectangle rect = GetTabRect(index);
            TabProperties tab = (index == SelectedIndex) ? activeTabs : normalTabs;

            using (SolidBrush brush = new SolidBrush(tab.BackColor))
            {
                g.FillRectangle(brush, rect);
            }

            // Text that does not fit the tab is cut off with an ellipsis instead of wrapping.
            TextRenderer.DrawText(g, TabPages[index].Text, Font, rect, tab.TextColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);

            // A border is drawn only with a positive width and a color that is not fully
            // transparent; the default Color.Empty has alpha 0, so tabs have no border by default.
            if (tab.Border.Width > 0f && tab.Border.Color.A > 0)
            {
                using (Pen pen = new Pen(tab.Border.Color, tab.Border.Width))
                {
                    // Inset alignment, together with the 1-pixel reduction, keeps the stroke
                    // inside the rectangle GetTabRect returns; for example, a 100x24 tab is
                    // outlined as 99x23 from its corner.
                    pen.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
                    g.DrawRectangle(pen, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
                }
            }
        }

        #endregion
    }
}
