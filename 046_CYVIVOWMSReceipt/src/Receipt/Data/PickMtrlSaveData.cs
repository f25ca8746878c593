using System.Collections.Generic;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using ShippingOrderParams = CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams;

namespace CYVIVO.WMS.Receipt.Receipt.Data
{
    /// <summary>
    /// 生产退料单保存请求
    /// </summary>
    public class PickMtrlSaveData
    {

        /// <summary>
        /// 退料单ID
        /// </summary>
        public string FID { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string FDescription { get; set; }

        /// <summary>
        /// 退料单明细
        /// </summary>
        public List<FPickMtrlEntry> FEntity = new List<FPickMtrlEntry>();

    }

    /// <summary>
    /// 生产退料单明细
    /// </summary>
    public class FPickMtrlEntry
    {

        /// <summary>
        /// 明细行ID
        /// </summary>
        public string FEntryID { get; set; }

        /// <summary>
        /// 物料编号
        /// </summary>
        public FMaterialId FMaterialId { get; set; }

        /// <summary>
        /// 申请数量
        /// </summary>
        public decimal FAPPQty { get; set; }

        /// <summary>
        /// 实退数量
        /// </summary>
        public decimal FQty { get; set; }

        /// <summary>
        /// 退料类型
        /// 0-退超领
        /// 1-正常退料
        /// 2-余料退库
        /// </summary>
        public int FReturnType { get; set; }

        /// <summary>
        /// 退料原因
        /// </summary>
        public ShippingOrderParams.Number FReturnReason { get; set; }


        /// <summary>
        /// 库存编码
        /// </summary>
        public FStockID FStockID { get; set; }



        /// <summary>
        /// 备注
        /// </summary>
        public string FEntrtyMemo { get; set; }

        /// <summary>
        /// 批次编号
        /// </summary>
        public LOT FLot { get; set; }

        /// <summary>
        /// 序列号
        /// </summary>
        public List<SerialSubEntity> FSerialSubEntityList { get; set; }





    }



}
