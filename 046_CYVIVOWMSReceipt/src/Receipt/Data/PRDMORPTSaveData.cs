using System.Collections.Generic;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using ShippingOrderParams = CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams;

namespace CYVIVO.WMS.Receipt.Receipt.Data
{
    /// <summary>
    /// 生产汇报单保存请求
    /// </summary>
    public class PRDMORPTSaveData
    {

        /// <summary>
        /// 单据ID
        /// </summary>
        public string FID { get; set; }

        /// <summary>
        /// 生产汇报单据分录
        /// </summary>
        public List<PRDMORPTSaveDataDtl> pRDMORPTSaveDataDtls { get; set; }

        /// <summary>
        /// 生产入库单据分录
        /// </summary>
        public List<FInStockEntry> FInStockEntry = new List<FInStockEntry>();


    }

    /// <summary>
    /// 生产汇报单分录
    /// </summary>
    public class PRDMORPTSaveDataDtl
    {

        /// <summary>
        /// 明细行ID
        /// </summary>
        public string FEntryID { get; set; }

        /// <summary>
        /// FMaterialID
        /// </summary>
        public ShippingOrderParams.Number FMaterialId { get; set; } 

    }

 

}
