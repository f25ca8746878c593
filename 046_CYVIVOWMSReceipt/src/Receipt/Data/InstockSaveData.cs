using System.Collections.Generic;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using ShippingOrderParams = CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams;

namespace CYVIVO.WMS.Receipt.Receipt.Data
{
    /// <summary>
    /// 入库单保存请求
    /// </summary>
    public class InStockEntrySaveData
    {

        /// <summary>
        /// 单据ID
        /// </summary>
        public string FID { get; set; }

  

        /// <summary>
        /// 入库单明细
        /// </summary>
        public List<FInStockEntry> FInStockEntry = new List<FInStockEntry>();

    }

    /// <summary>
    /// 入库单明细行
    /// </summary>
    public class FInStockEntry
    {

        /// <summary>
        /// 明细行Id
        /// </summary>
        public string FEntryID { get; set; }

        /// <summary>
        /// 入库数量
        /// </summary>
        public decimal FRealQty { get; set; }

        /// <summary>
        ///  有效期至
        /// </summary>
        public string FExpiryDate { get; set; }
        /// <summary>
        /// 生产日期
        /// </summary>
        public string FProduceDate { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string FNOTE { get; set; }


        /// <summary>
        /// 批号
        /// </summary>
        public LOT FLot { get; set; }

        /// <summary>
        /// 库存ID
        /// </summary>

        public FStockID FStockID { get; set; }



        /// <summary>
        /// 序列号
        /// </summary>
        public List<ShippingOrderParams.BaseSerialSubEntity> FSerialSubEntity { get; set; }


    }
}
