// Stand-in for the enumerations of System.Windows.Forms.DataVisualization.Charting (the Chart control's
// assembly, whose Chart throws NotImplementedException under Mono), compiled in when not on Windows.
// Only the values the viewer's designer code and chart set-up use.

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>
    /// 系列の描画種別 (Line, Spline, FastLine はどれも折れ線で描く)
    /// </summary>
    public enum SeriesChartType
    {
        Point,
        FastPoint,
        Line,
        Spline,
        FastLine
    }

    /// <summary>
    /// 背景のグラデーション
    /// </summary>
    public enum GradientStyle
    {
        None,
        LeftRight,
        TopBottom
    }

    /// <summary>
    /// アンチエイリアス
    /// </summary>
    [Flags]
    public enum AntiAliasingStyles
    {
        None = 0,
        Text = 1,
        Graphics = 2,
        All = 3
    }

    /// <summary>
    /// 線種
    /// </summary>
    public enum ChartDashStyle
    {
        NotSet,
        Dash,
        DashDot,
        DashDotDot,
        Dot,
        Solid
    }

    /// <summary>
    /// 軸の矢印
    /// </summary>
    public enum AxisArrowStyle
    {
        None,
        Triangle,
        SharpTriangle,
        Lines
    }

    /// <summary>
    /// 目盛りの位置
    /// </summary>
    public enum TickMarkStyle
    {
        None,
        OutsideArea,
        InsideArea,
        AcrossAxis
    }

    /// <summary>
    /// 系列が使う軸 (Primary: AxisY, Secondary: AxisY2)
    /// </summary>
    public enum AxisType
    {
        Primary,
        Secondary
    }
}
