/*
 * Records one serial-numbered fitting on a repair order as a root data entity. It holds a
 * quantity, a repair type, a delivery time and state, and an OA purchase-request number. It also
 * references the managed fitting, the FittingRepair it belongs to and, optionally, one
 * FittingRepairDetail line. Each reference pairs an id property with an entity property registered
 * from it. The supplier code and name, serial number and item code are views along paths that all
 * start at FittingManage.
 */
using CYVIVO.EMS.Fittings.Manages;
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Fittings.Repairs
{
    /// <summary>
    /// 序列号
    /// </summary>
    [Serializable]
    [Label("序列号")]
    [RootEntity]
    public class FittingRepairSeq : global::CYVIVO.Domain.DataEntity
    {
        #region 属性 Property

        /// <summary>
        /// Num
        ///</summary>
        [Label("数量")]
        public static readonly global::CYVIVO.Domain.Property<int> NumProperty =
            P<FittingRepairSeq>.Register(e => e.Num);

        /// <summary>
        /// 数量
        /// </summary>
        public int Num
        {
            // Num has no range check in this class; any int, zero included, is passed to
            // SetProperty.
            get { return this.GetProperty(NumProperty); }
            set { this.SetProperty(NumProperty, value); }
        }

        /// <summary>
        /// FittingRepairType
        ///</summary>
        [Label("返修类型")]
        public static readonly global::CYVIVO.Domain.Property<FittingRepairType> FittingRepairTypeProperty =
            P<FittingRepairSeq>.Register(e => e.FittingRepairType);

        /// <summary>
        /// 返修类型
        /// </summary>
        public FittingRepairType FittingRepairType
        {
            // The value is an enum stored under FittingRepairTypeProperty; this class does not
            // restrict which members may be set.
            get { return this.GetProperty(FittingRepairTypeProperty); }
            set { this.SetProperty(FittingRepairTypeProperty, value); }
        }

        /// <summary>
        /// DeliveryTime
        ///</summary>
        [Label("收货时间")]
        public static readonly global::CYVIVO.Domain.Property<DateTime?> DeliveryTimeProperty =
            P<FittingRepairSeq>.Register(e => e.DeliveryTime);

        /// <summary>
        /// 收货时间
        /// </summary>
        public DateTime? DeliveryTime
        {
            // Nullable, so a record can exist before any delivery time is known; null means no
            // time has been set.
            get { return this.GetProperty(DeliveryTimeProperty); }
            set { this.SetProperty(DeliveryTimeProperty, value); }
        }

        /// <summary>
        /// DeliveryState
        ///</summary>
        [Label("收货状态")]
        public static readonly global::CYVIVO.Domain.Property<DeliveryState> DeliveryStateProperty =
            P<FittingRepairSeq>.Register(e => e.DeliveryState);

        /// <summary>
        /// 收货状态
        /// </summary>
        public DeliveryState DeliveryState
        {
            // This enum is kept separately from DeliveryTime, and nothing here checks that the two
            // agree.
            get { return this.GetProperty(DeliveryStateProperty); }
            set { this.SetProperty(DeliveryStateProperty, value); }
        }

        /// <summary>
        /// OaProcessNo
        ///</summary>
        [Label("所属OA采购申请单")]
        public static readonly global::CYVIVO.Domain.Property<string> OaProcessNoProperty =
            P<FittingRepairSeq>.Register(e => e.OaProcessNo);

        /// <summary>
        /// 所属OA采购申请单
        /// </summary>
        public string OaProcessNo
        {
            // OaProcessNo is a free string with no format or emptiness check in this class.
            get { return this.GetProperty(OaProcessNoProperty); }
            set { this.SetProperty(OaProcessNoProperty, value); }
        }

        #endregion 属性 Property


        #region 关联属性
        //配件Id关联属性
        [Label("返修序列号")]
        public static readonly global::CYVIVO.Domain.IRefIdProperty FittingManageIdProperty =
           P<FittingRepairSeq>.RegisterRefId(e => e.FittingManageId, CYVIVO.Domain.ReferenceType.Superior);

        /// <summary>
        /// This must stay below FittingManageIdProperty, because static initializers run in textual
        /// order and RegisterRef needs the already-built id property.
        /// </summary>
        public static readonly global::CYVIVO.Domain.RefEntityProperty<FittingManage> FittingManageProperty =
            P<FittingRepairSeq>.RegisterRef(e => e.FittingManage, FittingManageIdProperty);

        /// <summary>
        /// 配件Id
        /// </summary>		
        public double FittingManageId
        {
            // The fitting id is a non-nullable double read through GetRefId, unlike the detail id
            // further down.
            get { return GetRefId(FittingManageIdProperty); }
            set { this.SetRefId(FittingManageIdProperty, value); }
        }

        /// <summary>
        /// 配件
        /// </summary>
        public global::CYVIVO.EMS.Fittings.Manages.FittingManage FittingManage
        {
            get { return this.GetRefEntity(FittingManageProperty); }
            set { this.SetRefEntity(FittingManageProperty, value); }
        }
        //配件返修单Id关联属性
        [Label("所属配件返修单 FittingRepair")]
        public static readonly global::CYVIVO.Domain.IRefIdProperty FittingRepairIdProperty =
            P<FittingRepairSeq>.RegisterRefId(e => e.FittingRepairId, CYVIVO.Domain.ReferenceType.Parent);

        /// <summary>
        /// Registered with ReferenceType.Parent even though the class carries RootEntity; it is the
        /// reference to the owning repair order.
        /// </summary>
        public static readonly global::CYVIVO.Domain.RefEntityProperty<FittingRepair> FittingRepairProperty =
            P<FittingRepairSeq>.RegisterRef(e => e.FittingRepair, FittingRepairIdProperty);

        /// <summary>
        /// 配件返修单Id
        /// </summary>
        public double FittingRepairId
        {
            get
            {
                // Here the key and the CLR property share the FittingRepairId name, unlike
                // RepairIdProperty on the detail class.
                return GetRefId(FittingRepairIdProperty);
            }
            set
            {
                this.SetRefId(FittingRepairIdProperty, value);
            }
        }

        /// <summary>
        /// 配件返修单
        /// </summary>
        public FittingRepair FittingRepair
        {
            get { return this.GetRefEntity(FittingRepairProperty); }
            set { this.SetRefEntity(FittingRepairProperty, value); }
        }
        //配件返修单明细Id关联属性
        [Label("所属配件返修单明细 FittingRepairDetail")]
        public static readonly global::CYVIVO.Domain.IRefIdProperty FittingRepairDetailIdProperty =
            P<FittingRepairSeq>.RegisterRefId(e => e.FittingRepairDetailId, CYVIVO.Domain.ReferenceType.Superior);

        /// <summary>
        /// This must follow FittingRepairDetailIdProperty for the same static-initialization-order
        /// reason.
        /// </summary>
        public static readonly global::CYVIVO.Domain.RefEntityProperty<FittingRepairDetail> FittingRepairDetailProperty =
            P<FittingRepairSeq>.RegisterRef(e => e.FittingRepairDetail, FittingRepairDetailIdProperty);

        /// <summary>
        /// 配件返修单明细Id
        /// </summary>		
        public double? FittingRepairDetailId
        {
            get
            {
                // This is the only nullable id in the class: it is read with GetRefNullableId, so
                // null means the record is tied to no detail line.
                return GetRefNullableId(FittingRepairDetailIdProperty);
            }
            set
            {
                // Writing null through SetRefNullableId is how the link to a detail line is
                // cleared; the other reference ids have no null form.
                this.SetRefNullableId(FittingRepairDetailIdProperty, value);
            }
        }
        /// <summary>
        /// 配件返修单明细
        /// </summary>
        public FittingRepairDetail FittingRepairDetail
        {
            get { return this.GetRefEntity(FittingRepairDetailProperty); }
            set { this.SetRefEntity(FittingRepairDetailProperty, value); }
        }
        /// <summary>
        /// FittingBuySupplierCodeProperty
        ///</summary>
        [Label("购买供应商编码")]
        public static readonly Property<string> FittingBuySupplierCodeProperty = P<FittingRepairSeq>.RegisterView(e => e.FittingBuySupplierCode, p => p.FittingManage.BuySupplier.Code);

        /// <summary>
        /// 购买供应商编码
        /// </summary>
        public string FittingBuySupplierCode
        {
            // This is a two-hop view (FittingManage, then its BuySupplier, then Code), so it
            // depends on both references being present.
            get { return this.GetProperty(FittingBuySupplierCodeProperty); }
            set { this.SetProperty(FittingBuySupplierCodeProperty, value); }
        }

        /// <summary>
        /// FittingBuySupplierNameProperty
        ///</summary>
        [Label("购买供应商名称")]
        public static readonly Property<string> FittingBuySupplierNameProperty = P<FittingRepairSeq>.RegisterView(e => e.FittingBuySupplierName, p => p.FittingManage.BuySupplier.Name);

        /// <summary>
        /// 购买供应商名称
        /// </summary>
        public string FittingBuySupplierName
        {
            // This uses the same FittingManage.BuySupplier path as FittingBuySupplierCode, ending
            // at Name.
            get { return this.GetProperty(FittingBuySupplierNameProperty); }
            set { this.SetProperty(FittingBuySupplierNameProperty, value); }
        }

        /// <summary>
        /// FittingNoProperty
        ///</summary>
        [Label("序列号")]
        public static readonly Property<string> FittingNoProperty = P<FittingRepairSeq>.RegisterView(e => e.FittingNo, p => p.FittingManage.FittingNo);

        /// <summary>
        /// 序列号
        /// </summary>
        public string FittingNo
        {
            // The serial number is defined by FittingManage.FittingNo, so it follows
            // FittingManageId rather than any value held on this record.
            get { return this.GetProperty(FittingNoProperty); }
            set { this.SetProperty(FittingNoProperty, value); }
        }
        /// <summary>
        /// FittingItemCodeProperty
        ///</summary>
        [Label("物料编码")]
        public static readonly Property<string> FittingItemCodeProperty = P<FittingRepairSeq>.RegisterView(e => e.FittingItemCode, p => p.FittingManage.Item.Code);

        /// <summary>
        /// 物料编码
        /// </summary>
        public string FittingItemCode
        {
            // The path goes through FittingManage.Item, not FittingRepairDetail.Item, and nothing
            // here ties the two items together, so this code can differ from the detail line's
            // ItemCode.
            get { return this.GetProperty(FittingItemCodeProperty); }
            set { this.SetProperty(FittingItemCodeProperty, value); }
        }
        #endregion
    }
}
