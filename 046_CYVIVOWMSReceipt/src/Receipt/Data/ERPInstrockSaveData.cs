using System.Collections.Generic;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using ShippingOrderParams = CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams;
namespace CYVIVO.WMS.Receipt.Receipt.Data
{
    /// <summary>
    /// 其他入库单保推送请求
    /// </summary>
    public class ERPInstrockSaveData
    {

        /// <summary>
        /// 单据ID
        /// </summary>
        public string FID { get; set; }

        /// <summary>
        /// 其他入库单据分录
        /// </summary>
        public List<ERPInstrockSaveDtlData> FEntity = new List<ERPInstrockSaveDtlData>();

    }

    /// <summary>
    /// 其他入库单分录
    /// </summary>
    public class ERPInstrockSaveDtlData
    {

        /// <summary>
        /// 明细行ID
        /// </summary>
        public string FEntryID { get; set; }

        /// <summary>
        /// 仓库编码
        /// </summary>
        public ShippingOrderParams.Number FStockId { get; set; }

        /// <summary>
        /// 批号
        /// </summary>
        public ShippingOrderParams.Number FLot { get; set; }

        /// <summary>
        /// 生产日期
        /// </summary>
        public string FProduceDate { get; set; }

        /// <summary>
        /// 有效期至
        /// </summary>
        public string FExpiryDate { get; set; }

    }



}
