using System.Collections.Generic;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using ShippingOrderParams = CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams;

namespace CYVIVO.WMS.Receipt.Receipt.Data
{
    /// <summary>
    /// ASN单创建请求参数
    /// </summary>
    public class MisAsnCreateParam
    {
        /// <summary>
        /// ERP单据ID
        /// </summary>
        public string FID { get; set; } = "0";

        /// <summary>
        /// ERP单据号
        /// </summary>
        public string FBillNo { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string FNOTE { get; set; }

        /// <summary>
        /// 创建收料单的组织ID
        /// </summary>
        public ShippingOrderParams.Number FStockOrgId { get; set; }

        /// <summary>
        /// 单据类型ModuleName
        /// </summary>
        public ShippingOrderParams.Number FBillTypeID { get; set; }
      

        /// <summary>
        /// 收货方向：直接入库“D ”或入检验仓“J”
        /// </summary>
        public string FStockDirect { get; set; }

        /// <summary>
        /// 收货日期
        /// </summary>
        public string FDate { get; set; }

        /// <summary>
        /// 货主编号
        /// </summary>
        public ShippingOrderParams.Number FOWNERID { get; set; }

        /// <summary>
        /// 部门
        /// </summary>
        public ShippingOrderParams.Number FDEPTID { get; set; }




        /// <summary>
        /// 其他入库业务类型
        /// </summary>
        public ShippingOrderParams.Number F_EVTATRO_QTCRKDYWLX { get; set; }



        /// <summary>
        /// 收料单单据体
        /// </summary>
        public List<MisAsnCreateDtl> FEntity { get; set; }
    }



    /// <summary>
    /// ENITY
    /// </summary>
    public class MisAsnCreateDtl
    {

        /// <summary>
        /// 转换后行ID
        /// </summary>
        public string FEntryID { get; set; } = "0";

        /// <summary>
        /// 物料ID
        /// </summary>
        public ShippingOrderParams.Number FMATERIALID { get; set; }


        /// <summary>
        /// 库存单位ID
        /// </summary>
        public ShippingOrderParams.Number FUnitID { get; set; }

        /// <summary>
        /// 库存仓库ID
        /// </summary>
        public ShippingOrderParams.Number FSTOCKID { get; set; }

        /// <summary>
        /// ///收料数量
        /// </summary>

        public decimal FQty { get; set; }

        /// <summary>
        /// 批号
        /// </summary>
        public ShippingOrderParams.Number FLOT { get; set; }

        /// <summary>
        /// 有效期
        /// </summary>
        public string FExpiryDate { get; set; }

        /// <summary>
        /// 生产日期
        /// </summary>
        public string FProduceDate { get; set; }

        /// <summary>
        /// 序列号
        /// </summary>
        public List<ShippingOrderParams.BaseSerialSubEntity> FSerialSubEntity { get; set; }


        /// <summary>
        /// 备注
        /// </summary>
        public string FEntryNote { get; set; }



    }
}
