/*
 * Origin of a grass-silk exception, numbered 0 to 6 in declaration order, from line patrol and
 * first inspection through to raw-filament and grass-silk bill orders.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.QualityExceptions.GrassSilks
{
    /// <summary>
    /// 草丝异常来源
    /// </summary>
    [Label("草丝异常来源")]
    public enum GrassSilkSource
    {
        [Label("草丝巡检")]
        PatrolInsp,//产线巡检
        [Label("首检")]
        FirstInsp, //首检
        [Label("草丝入库检")]
        ReceivingInsp,//入库检验
        [Label("提仓返检")]
        WarehouseInsp,//提仓返检
        [Label("簇绒退纱")]
        TuftReturn,//簇绒退纱
        [Label("原丝单")]
        FibrilBillOrder,
        [Label("草丝单")]
        GrassSilkBillOrder,
    }

}
