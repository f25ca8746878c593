/*
 * Exposes, through the packing bill controller, an API service that hands out one new carton
 * barcode. It asks the batch number generator GetPackingRequireBoxDetailNos for a single number
 * and returns it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Common;
using CYVIVO.Resources;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Data;
using CYVIVO.WMS.Shipment.PackingRequireBills;
using CYVIVO.WMS.Common;
using CYVIVO.Core.Items;
using CYVIVO.Common;
using System.Security.Cryptography;
using CYVIVO.WMS.Shipment.PackingRequireBills.Datas;
using CYVIVO.Api;
using CYVIVO.EventMessages;

namespace CYVIVO.WMS.Shipment.PackingRequireBills
{
    /// <summary>
    /// 装箱单对外接口
    /// </summary>
    public partial class PackingRequireBillController : DomainController
    {
        #region 国际出库采集（扫序列号）
        #endregion

        #region 装箱校验
        #endregion

        #region 装箱-纸箱扫描物料
        #region 获取箱号

        /// <summary>
        /// 获取新增纸箱条码
        /// </summary>
        /// <returns></returns>
        [ApiService("获取新增纸箱条码")]
        public virtual string GetPackingRequireBoxNo()
        {
            // Requests a batch of exactly one number. FirstOrDefault yields null instead of
            // throwing if the batch comes back empty, so callers should check for null.
            return GetPackingRequireBoxDetailNos(1).FirstOrDefault();
        }
        #endregion
        #region 扫描箱号

        #endregion
        #region 物料转移装箱

        #endregion
        #endregion
    }
}
