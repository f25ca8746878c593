using CYVIVO.ObjectModel;

namespace CYVIVO.PQC.PatrolInspBills.Glue
{
    /// <summary>
    /// 入库来源工序（入库事件的 AsnSource）
    /// </summary>
    public enum ProcessSourceEnum
    {
        [Label("背胶巡检")]
        GlueInsp = 1,
    }

    /// <summary>
    /// 质量异常(处罚)来源类型；数值与草坪异常来源 LawmSource 相同，接收方按 LawmSource 解读
    /// </summary>
    public enum AnyNodeSourceTypeEnum
    {
        [Label("背胶巡检")]
        Penalty_GlueInsp = 1,
        [Label("提仓返检")]
        Penalty_InspSelect = 7,
    }
}
