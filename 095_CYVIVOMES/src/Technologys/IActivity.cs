using System.Collections.Generic;

namespace CYVIVO.Tech.Routings.Technologys
{
    /// <summary>
    /// 工艺路线图节点
    /// </summary>
    public interface IActivity
    {
        /// <summary>节点Id</summary>
        string Id { get; set; }
        /// <summary>显示文本</summary>
        string Text { get; set; }
        /// <summary>节点类型</summary>
        ActivityType Type { get; set; }
        /// <summary>工序Id</summary>
        double ProcessId { get; set; }
        /// <summary>序号</summary>
        int Index { get; set; }
        /// <summary>父节点Id</summary>
        string ParentNodeId { get; set; }
        /// <summary>是否可选</summary>
        bool IsOptional { get; set; }
        /// <summary>是否可重复</summary>
        bool IsRepeat { get; set; }
        /// <summary>是否生成SKU</summary>
        bool CreateSku { get; set; }
        /// <summary>是否计算</summary>
        bool IsCalculate { get; set; }
        /// <summary>是否生成任务</summary>
        bool IsGenerateTask { get; set; }
        /// <summary>是否扣料</summary>
        bool IsBuckleMaterial { get; set; }
        /// <summary>是否开始工序</summary>
        bool StartProcess { get; set; }
        /// <summary>正常胜制方案</summary>
        double? NormalVictory { get; set; }
        /// <summary>维修胜制方案</summary>
        double? RepairVictory { get; set; }
        /// <summary>是否严格管控</summary>
        bool IsStricter { get; set; }
        /// <summary>超时时间</summary>
        decimal? Overtime { get; set; }
        /// <summary>是否直通率工序</summary>
        bool IsPassRate { get; set; }
        /// <summary>是否绑定</summary>
        bool IsBinding { get; set; }
        /// <summary>是否解绑</summary>
        bool IsUnBinding { get; set; }
        /// <summary>最大过站次数</summary>
        int? MaxPassNum { get; set; }
        /// <summary>是否启用进站管控</summary>
        bool? EnableMoveInControl { get; set; }
        /// <summary>转移方式</summary>
        string TransferType { get; set; }

        /// <summary>从本节点出发的连线</summary>
        IList<IActivityRule> BeginRules { get; }
        /// <summary>到达本节点的连线</summary>
        IList<IActivityRule> EndRules { get; }
        /// <summary>工序物料</summary>
        IList<ActivityBom> Bom { get; }
        /// <summary>工序BOM（按产品工艺路线生成，用以显示）</summary>
        IList<ProcessBom> ProcessBoms { get; }
    }

    /// <summary>
    /// 工艺路线图连线：从开始节点到结束节点，带工序参数
    /// </summary>
    public interface IActivityRule
    {
        /// <summary>连线Id</summary>
        string Id { get; set; }
        /// <summary>显示文本</summary>
        string Text { get; set; }
        /// <summary>参数结果类型</summary>
        string ParamResultType { get; set; }
        /// <summary>表达式</summary>
        string Expression { get; set; }
        /// <summary>开始节点</summary>
        IActivity BeginActivity { get; set; }
        /// <summary>结束节点</summary>
        IActivity EndActivity { get; set; }
    }

    /// <summary>
    /// 节点的工序物料
    /// </summary>
    public class ActivityBom
    {
        /// <summary>物料Id</summary>
        public double Id { get; set; }
    }

    /// <summary>
    /// 节点的工序BOM
    /// </summary>
    public class ProcessBom
    {
        /// <summary>物料Id</summary>
        public double ItemId { get; set; }
        /// <summary>数量</summary>
        public decimal Qty { get; set; }
        /// <summary>是否扣料</summary>
        public bool IsBuckleMaterial { get; set; }
    }
}
