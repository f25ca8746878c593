/*
 * Keeps the p chart's point, center and width unchanged; the only change is that VaryingLimits
 * returns true.
 */
using System;
using CYVIVO.ControlChart.ChartDatas.SpcPCharts;

namespace CYVIVO.ControlChart.ChartDatas.SpcPCharts2
{
    /// <summary>
    /// 不良率图（各组样本数不同）：每点按自己的样本数给出控制限
    /// </summary>
    [Serializable]
    public class PCharts2 : PCharts
    {
        protected override bool VaryingLimits => true;
    }
}
