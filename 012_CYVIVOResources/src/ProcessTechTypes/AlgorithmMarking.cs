/*
 * Lists the scheduling algorithm markers as the integers 0 to 19, plus alias names that reuse some
 * of those integers.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.Resources.ProcessTechTypes
{
    /// <summary>
    /// 算法标识：制程类型、生产资源与辅助资源在排程中采用的算法。值按整数保存
    /// </summary>
    public enum AlgorithmMarking
    {
        [Label("普通")]
        Normal = 0,
        [Label("注塑")]
        Injection = 1,
        [Label("模具")]
        Mould = 2,
        [Label("成型")]
        Molding = 3,
        [Label("可换模")]
        Mouldable = 4,
        [Label("辅助资源")]
        SubResource = 5,
        [Label("组合工序")]
        CombinationOperation = 6,
        [Label("混装工序")]
        MixedTimes = 7,
        [Label("参照排程")]
        ReferenceForSchedule = 8,
        [Label("多设备普通")]
        MultipleFacilityNormal = 9,
        [Label("本地映射")]
        LocalMapping = 10,
        [Label("按模条")]
        ByMouldBar = 11,
        [Label("按模具")]
        MouldId = 12,
        [Label("按物料")]
        ItemId = 13,
        [Label("无策略")]
        NoStrategy = 14,
        [Label("优化")]
        OPTIMIZATION = 15,
        [Label("带模型")]
        WITH_MODEL = 16,
        [Label("不带模型")]
        WITHOUT_MODEL = 17,
        [Label("空闲状态")]
        AlgorithmLeisureState = 18,
        /// <summary>
        /// Values run from 0 to 19 without gaps. Values are saved as integers, so renumbering an
        /// existing member would change what saved rows mean.
        /// </summary>
        [Label("是")]
        Y = 19,

        // 调用方使用的别名
        Inject = Injection,
        /// <summary>
        /// Each alias has the same integer as the member it names, so either spelling stores the
        /// same value.
        /// </summary>
        Combin = CombinationOperation,
        工序 = Normal,
        模具 = Mould,
        混装工序 = MixedTimes,
        无 = NoStrategy,
    }
}
