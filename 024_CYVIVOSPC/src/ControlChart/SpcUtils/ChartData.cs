using System;

namespace CYVIVO.ControlChart.SpcUtils
{
    /// <summary>
    /// 图表的一项数据（直方图的组等从它派生）
    /// </summary>
    [Serializable]
    public class ChartData
    {
    }
}
