using System.Collections.Generic;
using CYVIVO.Domain;
using CYVIVO.EventMessages.WMS.Data;
using CYVIVO.Services;

namespace CYVIVO.EventMessages.WMS.Receipt
{
    /// <summary>
    /// ASN 服务
    /// </summary>
    [Service(FallbackType = typeof(DefaultAsnService))]
    public interface IAsnService
    {
        /// <summary>
        /// 在指定领料单退料后创建退料ASN
        /// 退料ASN创建之后直接生成入库单
        /// </summary>
        void PullItemReturnCreateAsn(List<AsnCreateModel> datas);

        /// <summary>
        /// 获取入库通知单供应商生产批次
        /// </summary>
        AsnDeliverySupplierProdModel GetAsnDeliverySupplierProdBatch(string asnNo, string lineNo);

        /// <summary>
        /// 获取入库通知单单头数据
        /// </summary>
        EntityList GetAsnDocmentPage(Criteria criteria);
    }
}
