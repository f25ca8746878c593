using CYVIVO.ObjectModel;
using System.ComponentModel;

namespace CYVIVO.APS.Kitting.AlgorithmTemplates.Interfaces
{
    /// <summary>
    /// Values are spaced by ten and are not flags. BeforeExecute, Executing and AfterExecute all
    /// map to IMrpExecute in GetMonitorPointList, so MonitorPointAttribute.MonitorType alone
    /// decides which stage a class serves.
    /// </summary>
    public enum InterfaceType
    {
        /// <summary>
        /// 调整顺序
        /// </summary>
        [Label("调整顺序")]
        AdjustSequence = 10,

        /// <summary>
        /// 挑拣分配
        /// </summary>
        [Label("挑选分配")]
        ChooseAssign = 20,

        /// <summary>
        /// 执行前
        /// </summary>
        [Label("执行前")]
        [Category("执行清单")]
        BeforeExecute = 30,

        /// <summary>
        /// 执行中
        /// </summary>
        [Label("执行中")]
        [Category("执行清单")]
        Executing = 40,

        /// <summary>
        /// 执行后
        /// </summary>
        [Label("执行后")]
        [Category("执行清单")]
        AfterExecute = 50,

        /// <summary>
        /// 选择结果
        /// </summary>
        [Label("选择结果")]
        ChooseResult = 60,

        /// <summary>
        /// 更新数据
        /// </summary>
        [Label("更新数据")]
        UpdateData = 70,

        /// <summary>
        /// 微调输出
        /// </summary>
        [Label("微调输出")]
        TrimOutput = 80,
    }
}
