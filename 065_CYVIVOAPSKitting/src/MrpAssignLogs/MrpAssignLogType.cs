using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Kitting.MrpAssignLogs
{
    /// <summary>
    /// 日志类型
    /// </summary>
    public enum MrpAssignLogType
    {
        /// <summary>
        /// MRP计算
        /// </summary>
        [Label("MRP计算")]
        MrpCalculate = 0,

        /// <summary>
        /// 需求展开
        /// </summary>
        [Label("需求数据收集")]
        DemandExtraction = 10,

        /// <summary>
        /// 供应展开
        /// </summary>
        [Label("供应数据收集")]
        SupplyExtraction = 20,

        /// <summary>
        /// 基础数据查询
        /// </summary>
        [Label("基础数据查询")]
        BaseData = 30,

        /// <summary>
        /// 物料优先分配
        /// </summary>
        [Label("物料优先分配")]
        PreProcess = 40,

        /// <summary>
        /// 物料分配
        /// </summary>
        [Label("物料分配")]
        ItemAssign = 50,

        /// <summary>
        /// 输出结果
        /// </summary>
        [Label("输出结果")]
        OutPut = 60,

        /// <summary>
        /// 落库操作
        /// </summary>
        [Label("转换DB对象")]
        ConvertDB = 70,
        InputForMrpBefore = 71,
        IntentionOrderResult = 72,
    }
}
