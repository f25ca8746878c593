/*
 * Describes one row of the INF_ERPPO staging table for purchase orders, as a root entity that can
 * be queried by criteria and is built on DownloadBaseEntity. Each column is a static Property
 * registered through P<ErpPurchaseOrderInf>.Register, and each instance property goes through
 * GetProperty and SetProperty on that field. Most values are strings, including quantities and
 * dates. The exceptions are the two nullable FMRPCloseStatus fields, the nullable
 * FMRPTERMINATESTATUS field and the non-nullable bool IsGift. ErpPurchaseOrderInfConfig maps all
 * of them to INF_ERPPO in one call.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using CYVIVO.PO;
using CYVIVO.PO.PurchaseOrders;

namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download.ErpPurchaseOrder
{
    /// <summary>
    /// 采购订单中间表
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [CYVIVO.ObjectModel.Label("采购订单中间表")]
    public class ErpPurchaseOrderInf : DownloadBaseEntity
    {

        /// <summary>
        /// 采购订单号
        /// </summary>
        [CYVIVO.ObjectModel.Label("采购订单号")]
        public readonly static Property<string> NoProperty = P<ErpPurchaseOrderInf>.Register(e => e.No);


        /// <summary>
        /// The order number is plain text, and nothing in this class enforces uniqueness, so
        /// several rows may share one No.
        /// </summary>
        public string No
        {
            // Getter and setter both pass the static NoProperty, so the value is held behind
            // GetProperty and SetProperty, not in a field of this class. Renaming the property
            // means keeping the Register lambda in step.
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }


        /// <summary>
        /// 供应商编码
        /// </summary>
        [CYVIVO.ObjectModel.Label("供应商编码")]
        public readonly static Property<string> SupplierCodeProperty = P<ErpPurchaseOrderInf>.Register(e => e.SupplierCode);


        public string SupplierCode
        {
            get { return GetProperty(SupplierCodeProperty); }
            set { SetProperty(SupplierCodeProperty, value); }
        }


        /// <summary>
        /// 分录内码
        /// </summary>
        [CYVIVO.ObjectModel.Label("分录内码")]
        public readonly static Property<string> FPOOrderEntry_FEntryidProperty = P<ErpPurchaseOrderInf>.Register(e => e.FPOOrderEntry_FEntryid);


        /// <summary>
        /// Entry id and sequence are both stored as strings. Sorting rows by FPOOrderEntry_FSeq as
        /// text puts "10" before "2", so parse the value before ordering.
        /// </summary>
        public string FPOOrderEntry_FEntryid
        {
            get { return GetProperty(FPOOrderEntry_FEntryidProperty); }
            set { SetProperty(FPOOrderEntry_FEntryidProperty, value); }
        }


        /// <summary>
        /// 序号
        /// </summary>
        [CYVIVO.ObjectModel.Label("序号")]
        public readonly static Property<string> FPOOrderEntry_FSeqProperty = P<ErpPurchaseOrderInf>.Register(e => e.FPOOrderEntry_FSeq);


        public string FPOOrderEntry_FSeq
        {
            get { return GetProperty(FPOOrderEntry_FSeqProperty); }
            set { SetProperty(FPOOrderEntry_FSeqProperty, value); }
        }


        /// <summary>
        ///  物料编码
        /// </summary>
        [CYVIVO.ObjectModel.Label(" 物料编码")]
        public readonly static Property<string> FMaterialIdProperty = P<ErpPurchaseOrderInf>.Register(e => e.FMaterialId);


        /// <summary>
        /// Material is a code string, not an entity reference, so no existing material is checked
        /// here.
        /// </summary>
        public string FMaterialId
        {
            get { return GetProperty(FMaterialIdProperty); }
            set { SetProperty(FMaterialIdProperty, value); }
        }


        /// <summary>
        /// 业务类型
        /// </summary>
        [CYVIVO.ObjectModel.Label("业务类型")]
        public readonly static Property<string> FBusinessTypeProperty = P<ErpPurchaseOrderInf>.Register(e => e.FBusinessType);


        public string FBusinessType
        {
            get { return GetProperty(FBusinessTypeProperty); }
            set { SetProperty(FBusinessTypeProperty, value); }
        }


        /// <summary>
        /// 单据类型
        /// </summary>
        [CYVIVO.ObjectModel.Label("单据类型")]
        public readonly static Property<string> FBillTypeIdProperty = P<ErpPurchaseOrderInf>.Register(e => e.FBillTypeId);


        public string FBillTypeId
        {
            get { return GetProperty(FBillTypeIdProperty); }
            set { SetProperty(FBillTypeIdProperty, value); }
        }


        /// <summary>
        /// 采购数量
        /// </summary>
        [CYVIVO.ObjectModel.Label("采购数量")]
        public readonly static Property<string> FQtyProperty = P<ErpPurchaseOrderInf>.Register(e => e.FQty);


        /// <summary>
        /// FQty, FDeliveryMaxQty and FreceiveQty are all strings. Checking received quantity
        /// against ordered quantity or the upper limit needs numeric parsing first, because text
        /// comparison ranks "9" above "10".
        /// </summary>
        public string FQty
        {
            get { return GetProperty(FQtyProperty); }
            set { SetProperty(FQtyProperty, value); }
        }


        /// <summary>
        /// 采购单位
        /// </summary>
        [CYVIVO.ObjectModel.Label("采购单位")]
        public readonly static Property<string> FUnitIdProperty = P<ErpPurchaseOrderInf>.Register(e => e.FUnitId);


        public string FUnitId
        {
            get { return GetProperty(FUnitIdProperty); }
            set { SetProperty(FUnitIdProperty, value); }
        }


        /// <summary>
        ///  交货日期
        /// </summary>
        [CYVIVO.ObjectModel.Label(" 交货日期")]
        public readonly static Property<string> FDeliveryDateProperty = P<ErpPurchaseOrderInf>.Register(e => e.FDeliveryDate);


        /// <summary>
        /// Delivery date, like the approve time below, is a string, so date comparisons depend on
        /// every writer using the same text format.
        /// </summary>
        public string FDeliveryDate
        {
            get { return GetProperty(FDeliveryDateProperty); }
            set { SetProperty(FDeliveryDateProperty, value); }
        }


        /// <summary>
        /// 采购员
        /// </summary>
        [CYVIVO.ObjectModel.Label("采购员")]
        public readonly static Property<string> FPurchaserIdProperty = P<ErpPurchaseOrderInf>.Register(e => e.FPurchaserId);


        /// <summary>
        /// Purchaser and approver are stored as text ids rather than references, so an unknown id
        /// is kept as it is.
        /// </summary>
        public string FPurchaserId
        {
            get { return GetProperty(FPurchaserIdProperty); }
            set { SetProperty(FPurchaserIdProperty, value); }
        }


        /// <summary>
        /// 审核时间
        /// </summary>
        [CYVIVO.ObjectModel.Label("审核时间")]
        public readonly static Property<string> FApproveDateProperty = P<ErpPurchaseOrderInf>.Register(e => e.FApproveDate);


        public string FApproveDate
        {
            get { return GetProperty(FApproveDateProperty); }
            set { SetProperty(FApproveDateProperty, value); }
        }


        /// <summary>
        /// 审核人
        /// </summary>
        [CYVIVO.ObjectModel.Label("审核人")]
        public readonly static Property<string> FApproverIdProperty = P<ErpPurchaseOrderInf>.Register(e => e.FApproverId);


        public string FApproverId
        {
            get { return GetProperty(FApproverIdProperty); }
            set { SetProperty(FApproverIdProperty, value); }
        }


        /// <summary>
        /// 交货上限
        /// </summary>
        [CYVIVO.ObjectModel.Label("交货上限")]
        public readonly static Property<string> FDeliveryMaxQtyProperty = P<ErpPurchaseOrderInf>.Register(e => e.FDeliveryMaxQty);


        /// <summary>
        /// The delivery upper limit is stored as given, not computed from FQty in this class, so it
        /// can differ from FQty in either direction.
        /// </summary>
        public string FDeliveryMaxQty
        {
            get { return GetProperty(FDeliveryMaxQtyProperty); }
            set { SetProperty(FDeliveryMaxQtyProperty, value); }
        }


        /// <summary>
        /// 收料数量
        /// </summary>
        [CYVIVO.ObjectModel.Label("收料数量")]
        public readonly static Property<string> FreceiveQtyProperty = P<ErpPurchaseOrderInf>.Register(e => e.FreceiveQty);


        public string FreceiveQty
        {
            get { return GetProperty(FreceiveQtyProperty); }
            set { SetProperty(FreceiveQtyProperty, value); }
        }


        /// <summary>
        /// 行状态
        /// </summary>
        [CYVIVO.ObjectModel.Label("行状态")]
        public readonly static Property<FMRPCloseStatus?> FMRPCloseStatusProperty = P<ErpPurchaseOrderInf>.Register(e => e.FMRPCloseStatus);


        /// <summary>
        /// This status is nullable, so a row can carry no row status at all. Readers must handle
        /// null separately from every enum value.
        /// </summary>
        public FMRPCloseStatus? FMRPCloseStatus
        {
            get { return GetProperty(FMRPCloseStatusProperty); }
            set { SetProperty(FMRPCloseStatusProperty, value); }
        }


        /// <summary>
        /// 单据状态
        /// </summary>
        [CYVIVO.ObjectModel.Label("单据状态")]
        public readonly static Property<FMRPCloseStatus?> FCloseStatusProperty = P<ErpPurchaseOrderInf>.Register(e => e.FCloseStatus);


        /// <summary>
        /// The bill-level status uses the same FMRPCloseStatus enum as the row status above, so
        /// both take the same set of values. They are told apart only by which property holds them.
        /// </summary>
        public FMRPCloseStatus? FCloseStatus
        {
            get { return GetProperty(FCloseStatusProperty); }
            set { SetProperty(FCloseStatusProperty, value); }
        }


        /// <summary>
        /// 业务终止状态
        /// </summary>
        [CYVIVO.ObjectModel.Label("业务终止状态")]
        public readonly static Property<FMRPTERMINATESTATUS?> FMrpTerminateStatusProperty = P<ErpPurchaseOrderInf>.Register(e => e.FMrpTerminateStatus);


        /// <summary>
        /// The termination status is a nullable FMRPTERMINATESTATUS and is independent of the two
        /// close statuses. A row can carry any combination of the three, including all null.
        /// </summary>
        public FMRPTERMINATESTATUS? FMrpTerminateStatus
        {
            get { return GetProperty(FMrpTerminateStatusProperty); }
            set { SetProperty(FMrpTerminateStatusProperty, value); }
        }


        /// <summary>
        /// 是否赠品
        /// </summary>
        [CYVIVO.ObjectModel.Label("是否赠品")]
        public readonly static Property<bool> IsGiftProperty = P<ErpPurchaseOrderInf>.Register(e => e.IsGift);


        /// <summary>
        /// Unlike the status fields, IsGift is a non-nullable bool, so it cannot record an unknown
        /// value. A row that never sets it reads as the property's default.
        /// </summary>
        public bool IsGift
        {
            get { return this.GetProperty(IsGiftProperty); }
            set { this.SetProperty(IsGiftProperty, value); }
        }


        /// <summary>
        /// 源单单号
        /// </summary>
        [CYVIVO.ObjectModel.Label("源单单号")]
        public readonly static Property<string> SrcBillNoProperty = P<ErpPurchaseOrderInf>.Register(e => e.SrcBillNo);


        /// <summary>
        /// SrcBillNo, SrcTableName, SrcId and SrcBillId together point back to the source document.
        /// SrcTableName names the table that SrcId and SrcBillId belong to, so the ids alone are
        /// ambiguous across tables.
        /// </summary>
        public string SrcBillNo
        {
            get { return GetProperty(SrcBillNoProperty); }
            set { SetProperty(SrcBillNoProperty, value); }
        }


        /// <summary>
        /// 源单表名
        /// </summary>
        [CYVIVO.ObjectModel.Label("源单表名")]
        public readonly static Property<string> SrcTableNameProperty = P<ErpPurchaseOrderInf>.Register(e => e.SrcTableName);


        public string SrcTableName
        {
            get { return GetProperty(SrcTableNameProperty); }
            set { SetProperty(SrcTableNameProperty, value); }
        }


        /// <summary>
        /// 源单行内码
        /// </summary>
        [CYVIVO.ObjectModel.Label("源单行内码")]
        public readonly static Property<string> SrcIdProperty = P<ErpPurchaseOrderInf>.Register(e => e.SrcId);


        public string SrcId
        {
            get { return GetProperty(SrcIdProperty); }
            set { SetProperty(SrcIdProperty, value); }
        }


        /// <summary>
        /// 源单据内码
        /// </summary>
        [CYVIVO.ObjectModel.Label("源单据内码")]
        public readonly static Property<string> SrcBillIdProperty = P<ErpPurchaseOrderInf>.Register(e => e.SrcBillId);


        public string SrcBillId
        {
            get { return GetProperty(SrcBillIdProperty); }
            set { SetProperty(SrcBillIdProperty, value); }
        }

    }



    internal class ErpPurchaseOrderInfConfig : EntityConfig<ErpPurchaseOrderInf>
    {
        protected override void ConfigMeta()
        {
            // MapTable sets the name INF_ERPPO, and MapAllProperties maps every registered
            // property, including the enum and bool ones. A property added to ErpPurchaseOrderInf
            // is therefore mapped without a per-column entry here.
            Meta.MapTable("INF_ERPPO").MapAllProperties();
            // Phantom support is enabled after mapping, on the same Meta, just as in
            // DeliveryPlanInfConfig.
            Meta.EnablePhantoms();
        }
    }
}
