using CYVIVO.ObjectModel;

namespace CYVIVO.Tech.Processs
{
    /// <summary>
    /// 工序类型
    /// 各模块的叫法不同，同一类型的别名取同一个值（如 检验 即 InspectionProcess）。
    /// </summary>
    public enum ProcessType
    {
        /// <summary>
        /// 检验工序
        /// </summary>
        [Label("检验工序")]
        InspectionProcess = 0,
        [Label("检验工序")]
        检验 = InspectionProcess,

        /// <summary>
        /// 包装工序
        /// </summary>
        [Label("包装工序")]
        PackingProcess = 1,
        [Label("包装工序")]
        PACK = PackingProcess,
        [Label("包装工序")]
        Package = PackingProcess,

        /// <summary>
        /// 内包装工序
        /// </summary>
        [Label("内包装工序")]
        INT_PACK = 2,

        /// <summary>
        /// 维修包装工序
        /// </summary>
        [Label("维修包装工序")]
        RepairPackingProcess = 3,

        /// <summary>
        /// 维修工序
        /// </summary>
        [Label("维修工序")]
        Repair = 4,
        [Label("维修工序")]
        RepairProcess = Repair,

        /// <summary>
        /// 零件工序
        /// </summary>
        [Label("零件工序")]
        ArticlePart = 5,

        /// <summary>
        /// 老化工序
        /// </summary>
        [Label("老化工序")]
        AgingProcess = 6,
        [Label("老化工序")]
        Age = AgingProcess,
        [Label("老化工序")]
        ElecAgeing = AgingProcess,
        Ageing = AgingProcess,

        /// <summary>
        /// 发货工序
        /// </summary>
        [Label("发货工序")]
        发货工序 = 7,
        /// <summary>
        /// 刻标检验工序（036 报工的刻标采集）
        /// </summary>
        [Label("刻标检验工序")]
        MARKING_INSPECTION = 8,
        /// <summary>
        /// 测试工序（036 报工的查阅程序）
        /// </summary>
        [Label("测试工序")]
        测试工序 = 9,

        /// <summary>
        /// 任务工序（030 的打印采集按任务单报工的工序）
        /// </summary>
        [Label("任务工序")]
        Task = 10,

        /// <summary>
        /// 在制工序（030 的防伪信息采集）
        /// </summary>
        [Label("在制工序")]
        WipProcess = 11,

        /// <summary>
        /// 综合工序（030 的防伪信息采集 V2）
        /// </summary>
        [Label("综合工序")]
        Multi = 12,

        // 030 的打印采集的写法
        Packaing = PackingProcess,
    }
}
