namespace CYVIVO.WMS.Stockage
{
    /// <summary>
    /// 由采购订单明细建预约单（ASN）明细时所用的字段；实现者如 CreateAsnPoDtlModel
    /// </summary>
    public interface IAsnPoDtlProperty
    {
    }
}
