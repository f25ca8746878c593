using System.Collections.Generic;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using ShippingOrderParams = CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams;

namespace CYVIVO.WMS.Receipt.Receipt.Data
{
    /// <summary>
    /// 物料编码
    /// </summary>
    public class FMaterialId
    {
        /// <summary>
        /// //料号
        /// </summary>
        public string FNumber { get; set; }
    }

    /// <summary>
    /// 库存id
    /// </summary>
    public class FStockID
    {
        /// <summary>
        /// 库存编码
        /// </summary>
        public string FNumber { get; set; }

    }

    /// <summary>
    /// 批号
    /// </summary>
    public class LOT
    {
        /// <summary>
        /// 批次代码
        /// </summary>
        public string FNumber { get; set; }
    }



    /// <summary>
    /// 序列号
    /// </summary>
    public class SerialSubEntity
    {
        /// <summary>
        /// 序列号
        /// </summary>
        public string FSerialNo { get; set; }
    }


    /// <summary>
    /// 序列号1（多个备注）
    /// </summary>
    public class SerialRemarkSubEntity : SerialSubEntity
    {
        /// <summary>
        /// 序列号1
        /// </summary>
        public string FSerialNote { get; set; }
    }


    /// <summary>
    /// ASN单保存请求
    /// </summary>
    public class AsnSaveData 
    {

        /// <summary>
        /// ASN单号FID
        /// </summary>
        public string FID { get; set; }

        /// <summary>
        /// ASN单号F_evtatro_MOMSHTZD
        /// </summary>
        public string F_evtatro_MOMSHTZD { get; set; }


        /// <summary>
        /// 库存入库库存
        /// </summary>
        public List<FDetailEntityItem> FDetailEntity=new List<FDetailEntityItem>();
 
    }

    /// <summary>
    /// FDetailEntity
    /// </summary>
    public class FDetailEntityItem
    {
        /// <summary>
        /// 转换后采购单行Id
        /// </summary>
        public string FEntryID { get; set; }

        /// <summary>
        /// 物料编码
        /// </summary>
        public FMaterialId FMaterialId { get; set; }

        /// <summary>
        /// 库存ID
        /// </summary>
        public FStockID FStockID { get; set; }

        /// <summary>
        /// 到货数量
        /// </summary>
        public decimal FActReceiveQty { get; set; }

        /// <summary>
        /// //实到数量
        /// </summary>
        public decimal FActlandQty { get; set; }

        /// <summary>
        /// 收料地点
        /// </summary>
        public string F_evtatro_SLWZ { get; set; }

        /// <summary>
        /// 赠品
        /// </summary>
        public bool FGiveAway { get; set; }

        /// <summary>
        /// 有效期至
        /// </summary>
        public string FExpiryDate { get; set; }

        /// <summary>
        /// 生产日期
        /// </summary>
        public string FProduceDate { get; set; }

        /// <summary>
        /// //备注
        /// </summary>
        public string FDescription { get; set; }

        /// <summary>
        /// 批号
        /// </summary>
        public ShippingOrderParams.Number FLot { get; set; } = null;
    }



}
