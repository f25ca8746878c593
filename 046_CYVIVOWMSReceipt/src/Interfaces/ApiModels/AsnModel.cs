/*
 * Serializable API model of an ASN with its id, number, warehouse code and detail lines.
 */
using CYVIVO.WMS.Common;
using System;
using System.Collections.Generic;

namespace CYVIVO.WMS.Receipt.Interfaces.ApiModels
{
    /// <summary>
    /// ASN入库通知单
    /// </summary>
    [Serializable]
    public class AsnModel
    {
        public double Id { get; set; }
        /// <summary>
        /// ASN通知单编码
        /// </summary>
        public string AsnNo { get; set; }

        /// <summary>
        /// 仓库编码
        /// </summary>
        public string WarehouseCode { get; set; }


        /// <summary>
        /// A public field rather than a property, starting as an empty list.
        /// </summary>
        public List<AsnDetailModel> asnDetailModels = new List<AsnDetailModel>();
    }

  
}
