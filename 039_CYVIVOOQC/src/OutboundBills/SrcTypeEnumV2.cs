/*
 * Defines the source types, numbered 7 to 10, for quality exceptions raised from outbound
 * inspection, each with a display label.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.OQC.OutboundBills
{
    /// <summary>
    /// 出库检验生成的草坪质量异常来源（取值同草坪异常来源 LawmSource）
    /// </summary>
    public enum SrcTypeEnumV2
    {
        [Label("提仓返检")]
        出库后退回前道 = 7,
        [Label("出货检验")]
        出库检验 = 8,
        [Label("滞库检验")]
        滞库出库检验 = 9,
        [Label("客退检验")]
        投料出库检验 = 10,
    }
}
