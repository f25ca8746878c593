using System.Collections.Generic;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using ShippingOrderParams = CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams;

namespace CYVIVO.WMS.Receipt.Receipt.Data
{
    /// <summary>
    /// 其他入库单保存请求
    /// </summary>
    public class InstrockSaveData
    {

        /// <summary>
        /// 单据ID
        /// </summary>
        public string FID { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string FDescription { get; set; }

        /// <summary>
        /// 单据日期
        /// </summary>
        public string FDate { get; set; }


        /// <summary>
        /// 客户编码
        /// </summary>
        public ShippingOrderParams.Number F_evtatro_kh { get; set; }


        /// <summary>
        /// 其他入库单明细
        /// </summary>
        public List<object> FEntity = new List<object>();

    }

    /// <summary>
    /// 其他入库单明细
    /// </summary>
    public class InstrockSaveDataDtl
    {

        /// <summary>
        /// 明细行ID
        /// </summary>
        public string FEntryID { get; set; }

        /// <summary>
        /// 物料编号
        /// </summary>
        public ShippingOrderParams.Number FMaterialId { get; set; }

        /// <summary>
        /// 实收数量
        /// </summary>
        public decimal FRealQty { get; set; }
        /// <summary>
        /// 应收数量
        /// </summary>
        public decimal FMustQty { get; set; }

        /// <summary>
        /// 序列号
        /// </summary>
        public List<SerialRemarkSubEntity> FSerialSubEntity= new List<SerialRemarkSubEntity>();


    }



}
