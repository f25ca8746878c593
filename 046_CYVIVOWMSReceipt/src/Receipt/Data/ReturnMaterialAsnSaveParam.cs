using System.Collections.Generic;
using CYVIVO.WMS.Receipt.Labels;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using ShippingOrderParams = CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams;

namespace CYVIVO.WMS.Receipt.Receipt.Data
{
    /// <summary>
    /// ASN单保存请求参数
    /// </summary>
    public class ReturnMaterialAsnSaveParam
    {
        /// <summary>
        /// ERP单据ID
        /// </summary>
        public string FID { get; set; } = "0";


        /// <summary>
        /// 收料单单据体
        /// </summary>
        public List<ReturnMaterialAsnSaveDtl> FEntity { get; set; } = new List<ReturnMaterialAsnSaveDtl>();
    }



    /// <summary>
    /// 收料单单据体
    /// </summary>
    public class ReturnMaterialAsnSaveDtl
    {

        /// <summary>
        /// 实收数量
        /// </summary>
        public decimal FQty { get; set; }


        /// <summary>
        /// 批号
        /// </summary>
        public ShippingOrderParams.Number FLOT { get; set; }
        /// <summary>
        /// 生产日期/有效期至
        /// </summary>
        public string FProduceDate { get; set; }
        public string FExpiryDate { get; set; }

        /// <summary>
        /// 仓编码
        /// </summary>
        public ShippingOrderParams.Number FSTOCKID { get; set; }

        /// <summary>
        /// 行ID
        /// </summary>
        public string FEntryID { get; set; } = "0";

        /// <summary>
        /// ///退货工段
        /// </summary>
        public ShippingOrderParams.Number FBomId { get; internal set; }

        /// <summary>
        /// 序列号
        /// </summary>
        public List<ShippingOrderParams.BaseSerialSubEntity> FSerialSubEntity { get; set; }


    }
}
