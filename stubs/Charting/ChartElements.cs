// Stand-in for the chart elements of System.Windows.Forms.DataVisualization.Charting (ChartArea, Axis,
// Series, DataPoint and their parts), compiled in when not on Windows. Only the members the viewer's
// designer code and chart set-up use; grids, arrows, tick intervals and scale breaks are kept as settings
// and not drawn. A change of the points, the axis range or the area background repaints the chart.

using System.Collections.ObjectModel;
using System.Drawing;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>
    /// チャートエリアの位置 (コントロールに対する百分率)
    /// </summary>
    public class ElementPosition
    {
        public float X { get; set; } = 0f;
        public float Y { get; set; } = 0f;
        public float Width { get; set; } = 100f;
        public float Height { get; set; } = 100f;
    }

    /// <summary>
    /// 軸ラベルの書式
    /// </summary>
    public class LabelStyle
    {
        public bool Enabled { get; set; } = true;
        public Color ForeColor { get; set; } = Color.Black;
        public Font Font { get; set; } = Control.DefaultFont;
        public double Interval { get; set; } = 0d;
    }

    /// <summary>
    /// グリッド線 (描画しない)
    /// </summary>
    public class Grid
    {
        public bool Enabled { get; set; } = true;
        public Color LineColor { get; set; } = Color.Black;
        public double Interval { get; set; } = 0d;
        public ChartDashStyle LineDashStyle { get; set; } = ChartDashStyle.Solid;
    }

    /// <summary>
    /// 目盛り線
    /// </summary>
    public class TickMark : Grid
    {
        public TickMarkStyle TickMarkStyle { get; set; } = TickMarkStyle.OutsideArea;
        public float Size { get; set; } = 1f;
    }

    /// <summary>
    /// スケールブレーク (描画しない)
    /// </summary>
    public class AxisScaleBreakStyle
    {
        public int MaxNumberOfBreaks { get; set; } = 2;
    }

    /// <summary>
    /// 軸
    /// </summary>
    public class Axis
    {
        #region プライベートフィールド

        private readonly ChartArea area;
        private readonly bool isX;
        private readonly bool isSecondary;
        private double minimum = double.NaN;
        private double maximum = double.NaN;

        #endregion

        internal Axis(ChartArea area, bool isX, bool isSecondary)
        {
            this.area = area;
            this.isX = isX;
            this.isSecondary = isSecondary;
        }

        #region プロパティ

        public AxisArrowStyle ArrowStyle { get; set; } = AxisArrowStyle.None;
        public double Crossing { get; set; } = double.NaN;
        public double Interval { get; set; } = 0d;
        public LabelStyle LabelStyle { get; set; } = new LabelStyle();
        public Color LineColor { get; set; } = Color.Black;
        public Grid MajorGrid { get; set; } = new Grid();
        public TickMark MajorTickMark { get; set; } = new TickMark();
        public AxisScaleBreakStyle ScaleBreakStyle { get; set; } = new AxisScaleBreakStyle();
        public float MaximumAutoSize { get; set; } = 75f;
        public string Title { get; set; } = string.Empty;
        public Font TitleFont { get; set; } = Control.DefaultFont;
        public Color TitleForeColor { get; set; } = Color.Black;
        public StringAlignment TitleAlignment { get; set; } = StringAlignment.Center;

        /// <summary>
        /// 最小値 (NaN: 系列の値から決める)
        /// </summary>
        public double Minimum
        {
            get { return minimum; }
            set { minimum = value; area.Invalidate(); }
        }

        /// <summary>
        /// 最大値 (NaN: 系列の値から決める)
        /// </summary>
        public double Maximum
        {
            get { return maximum; }
            set { maximum = value; area.Invalidate(); }
        }

        /// <summary>
        /// 第2軸 (AxisX2, AxisY2) か
        /// </summary>
        internal bool IsSecondary
        {
            get { return isSecondary; }
        }

        #endregion

        /// <summary>
        /// 軸の値をチャートコントロール上のピクセル位置 (X 軸は x 座標, Y 軸は y 座標) に変換する
        /// </summary>
        /// <param name="value">軸の値 (X 軸は点の番号 1..N)</param>
        public double ValueToPixelPosition(double value)
        {
            if (area.Chart == null)
            {
                return 0d;
            }
            return isX ? area.Chart.XToPixel(area, value) : area.Chart.YToPixel(area, this, value);
        }
    }

    /// <summary>
    /// チャートに属する要素の基底
    /// </summary>
    public abstract class ChartElement
    {
        /// <summary>
        /// 属しているチャート
        /// </summary>
        internal Chart Chart { get; set; }
    }

    /// <summary>
    /// チャートエリア
    /// </summary>
    public class ChartArea : ChartElement
    {
        #region プライベートフィールド

        private Color backColor = Color.Empty;
        private Color backSecondaryColor = Color.Empty;
        private GradientStyle backGradientStyle = GradientStyle.None;

        #endregion

        public ChartArea()
        {
            AxisX = new Axis(this, true, false);
            AxisX2 = new Axis(this, true, true);
            AxisY = new Axis(this, false, false);
            AxisY2 = new Axis(this, false, true);
        }

        #region プロパティ

        public string Name { get; set; } = string.Empty;
        public Axis AxisX { get; }
        public Axis AxisX2 { get; }
        public Axis AxisY { get; }
        public Axis AxisY2 { get; }
        public ElementPosition Position { get; } = new ElementPosition();

        public Color BackColor
        {
            get { return backColor; }
            set { backColor = value; Invalidate(); }
        }

        public Color BackSecondaryColor
        {
            get { return backSecondaryColor; }
            set { backSecondaryColor = value; Invalidate(); }
        }

        public GradientStyle BackGradientStyle
        {
            get { return backGradientStyle; }
            set { backGradientStyle = value; Invalidate(); }
        }

        #endregion

        internal void Invalidate()
        {
            Chart?.Invalidate();
        }
    }

    /// <summary>
    /// データ点 (X の値は使わず, 点の番号 1..N を X とする)
    /// </summary>
    public class DataPoint
    {
        public DataPoint()
        {
            YValues = new double[] { 0d };
        }

        public DataPoint(double xValue, double yValue)
        {
            XValue = xValue;
            YValues = new double[] { yValue };
        }

        public double XValue { get; set; }
        public double[] YValues { get; set; }
    }

    /// <summary>
    /// データ点の集まり (変更でチャートを再描画)
    /// </summary>
    public class DataPointCollection : Collection<DataPoint>
    {
        private readonly Series series;

        internal DataPointCollection(Series series)
        {
            this.series = series;
        }

        protected override void InsertItem(int index, DataPoint item)
        {
            base.InsertItem(index, item);
            series.Invalidate();
        }

        protected override void SetItem(int index, DataPoint item)
        {
            base.SetItem(index, item);
            series.Invalidate();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            series.Invalidate();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            series.Invalidate();
        }
    }

    /// <summary>
    /// 系列
    /// </summary>
    public class Series : ChartElement
    {
        public Series()
        {
            Points = new DataPointCollection(this);
        }

        #region プロパティ

        public string Name { get; set; } = string.Empty;
        public string ChartArea { get; set; } = string.Empty;
        public SeriesChartType ChartType { get; set; } = SeriesChartType.FastLine;
        public AxisType YAxisType { get; set; } = AxisType.Primary;
        public Color Color { get; set; } = Color.Empty;
        public bool IsVisibleInLegend { get; set; } = true;
        public string LegendText { get; set; } = string.Empty;
        public DataPointCollection Points { get; }

        #endregion

        internal void Invalidate()
        {
            Chart?.Invalidate();
        }
    }
}
