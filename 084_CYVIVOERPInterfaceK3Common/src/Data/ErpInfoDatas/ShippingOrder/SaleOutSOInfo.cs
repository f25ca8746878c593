namespace CYVIVO.ERPInterface.K3.Common.Data.ErpInfoDatas.ShippingOrder
{
    /// <summary>
    /// 【WMS】销售出库
    /// </summary>
    public  class SaleOutSOInfo
    {

        /// <summary>
        /// Internal id of the shipment document; every entry row of the same shipment repeats it,
        /// so one record here is one entry line, not one whole document.
        /// </summary>
        public string FID { get; set; }
        /// <summary>
        /// 品号
        /// </summary>
        public string F_evtatro_PIHAO { get; set; }
        /// <summary>
        /// 单据编号
        /// </summary>
        public string FBillNo { get; set; }
        /// <summary>
        /// 单据类型编码
        /// </summary>
        public string FBillTypeID__FNumber { get; set; }
        /// <summary>
        /// 客户编码
        /// </summary>
        public string FCustomerID__FNumber { get; set; }
        /// <summary>
        /// 出库日期
        /// </summary>
        public string FDate { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string FNote { get; set; }
        /// <summary>
        /// 修改日期
        /// </summary>
        public string FModifyDate { get; set; }
        /// <summary>
        /// 审核日期
        /// </summary>
        public string FApproveDate { get; set; }
        /// <summary>
        /// 客户名称
        /// </summary>
        public string FCustomerID__FName { get; set; }
        /// <summary>
        /// 联系电话
        /// </summary>
        public string FCustomerID__FTEL { get; set; }
        /// <summary>
        /// 收货地址
        /// </summary>
        public string FReceiveAddress { get; set; }
        /// <summary>
        /// 业务部门
        /// </summary>
        public string F_evtatro_BaseXSBM { get; set; }
        /// <summary>
        /// 当前大区
        /// </summary>
        public string F_EVTATRO_ASSISTANT_DQ { get; set; }
        /// <summary>
        /// 单据状态
        /// </summary>
        public string FDocumentStatus { get; set; }


        /// <summary>
        /// Address parts and the consignee fields kept as plain strings; nothing here checks that
        /// they agree with FReceiveAddress, so a consumer must choose which address source to
        /// trust.
        /// </summary>
        public string F_evtatro_province { get; set; }
        public string F_evtatro_municipality { get; set; }
        public string F_evtatro_district { get; set; }
        public string F_evtatro_XXDZ { get; set; }
        public string F_evtatro_SHR { get; set; }
        public string F_evtatro_SHRLXDH { get; set; }
        /// <summary>
        /// 出库单分录ID
        /// </summary>
        public string FEntity_FEntryID { get; set; }
        /// <summary>
        /// 分录序号
        /// </summary>
        public string FEntity_FSeq { get; set; }

        /// <summary>
        /// 仓库编码(库存通用字段)
        /// </summary>
        public string FSTOCKID__FNumber { get; set; }
        /// <summary>
        /// 物料编码(库存通用字段)
        /// </summary>
        public string FMATERIALID__FNumber { get; set; }

        /// <summary>
        /// 实发数量(库存通用字段)
        /// </summary>
        public string FSUMOUTQTY { get; set; }
        /// <summary>
        /// 单位编码(库存通用字段)
        /// </summary>
        public string FUnitID__FNumber { get; set; }


        /// <summary>
        /// 实发基本数量
        /// </summary>
        public string FQty { get; set; }
        /// <summary>
        /// 要货日期
        /// </summary>
        public string FDeliveryDate { get; set; }

        /// <summary>
        /// 分录备注
        /// </summary>
        public string FNoteEntry { get; set; }

        /// <summary>
        /// Extra custom fields kept under their raw names; like every property here they are
        /// strings, so any numeric or date meaning must be parsed by the caller, and null or empty
        /// means the field was absent.
        /// </summary>
        public string F_evtatro_SJMC { get; set; }
        public string F_evtatro_WSID01 { get; set; }
        public string F_evtatro_SHDZ01 { get; set; }
        public string FLinkMan { get; set; }
        public string FLinkPhone { get; set; }
        /// <summary>
        /// 物料属性
        /// </summary>
        public string FRowType { get; set; }
        /// <summary>
        /// 是否赠品
        /// </summary>
        public string FIsFree { get; set; }
        /// <summary>
        /// 行ID
        /// </summary>
        public string FRowId { get; set; }
        /// <summary>
        /// 父行ID
        /// </summary>
        public string FParentRowId { get; set; }
        /// <summary>
        /// 父项物料编码
        /// </summary>
        public string FParentMatId__FNumber { get; set; }
        /// <summary>
        /// 源单编码
        /// </summary>
        public string FSrcBillNo { get; set; }
        /// <summary>
        /// BOM内码
        /// </summary>
        public string FBomId { get; set; }
        /// <summary>
        /// BOM编码
        /// </summary>
        public string FBomId__FNumber { get; set; }
        /// <summary>
        /// 销售订单分录内码
        /// </summary>
        public string FSOEntryId { get; set; }
        /// <summary>
        /// 销售订单行号
        /// </summary>
        public string FOrderSeq { get; set; }
    }
}
