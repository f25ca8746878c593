/*
 * Fallback IAsnService for WMS receipt. Fetching an ASN line's supplier production batch throws
 * NotImplementedException. So do creating return ASNs from pulled-item returns and paging ASN
 * headers by Criteria.
 */
using CYVIVO.Domain;
using CYVIVO.EventMessages.WMS.Data;
using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.WMS.Receipt
{
    public class DefaultAsnService : IAsnService
    {
        /// <summary>
        /// 获取入库通知单供应商生产批次
        /// </summary>
        public AsnDeliverySupplierProdModel GetAsnDeliverySupplierProdBatch(string asnNo, string lineNo)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 用退料创建ASN，然后创建入库单
        /// </summary>
        public void PullItemReturnCreateAsn(List<AsnCreateModel> datas)
        {
            // No ASN or receipt is created here, so nothing in datas is stored.
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// 获取入库通知单单头数据
        /// </summary>
        public EntityList GetAsnDocmentPage(Criteria criteria)
        {
            throw new NotImplementedException();
        }
    }
}
