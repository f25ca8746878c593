/*
 * Defines the stored child line of a trace supply bill. Each line points to one
 * DataTraceSupplyBill through a strong reference id. It carries the item code, name and
 * specification, lot, unit, requested and shipped quantities, warehouse name and remark that the
 * controller copies from a shipped assignment. Every value is a managed property read and written
 * through GetProperty/SetProperty or the reference accessors. The config class maps all properties
 * to the DTRC_SUPPLY_BILL_DTL table and indexes the parent id column.
 */
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using System;
using System.Linq.Expressions;

namespace CYVIVO.DataTrace.Business.DataTraceSupplyBills
{
    /// <summary>
    /// 追溯补料单记录明细
    /// </summary>
    [Serializable]
    [Label("补料单记录明细")]
    [ChildEntity]
    public class DataTraceSupplyBillDetail : DataEntity
    {
        /// <summary>
        /// The id property and the entity reference below are paired: DataTraceProperty is
        /// registered on DataTraceIdProperty, so both views share one stored parent id.
        /// </summary>
        [Label("追溯-生产补料单")]
        public static readonly IRefIdProperty DataTraceIdProperty = P<DataTraceSupplyBillDetail>.RegisterRefId(e => e.DataTraceId, ReferenceType.Strong);
        public static readonly RefEntityProperty<DataTraceSupplyBill> DataTraceProperty = P<DataTraceSupplyBillDetail>.RegisterRef(e => e.DataTrace, DataTraceIdProperty);

        /// <summary>
        /// 追溯-生产补料单
        /// </summary>
        public double DataTraceId
        {
            // Reads the parent id held by the reference id property and returns it as a double,
            // the type the controller assigns from the trace bill's Id.
            get { return (double)this.GetRefId(DataTraceIdProperty); }
            set { this.SetRefId(DataTraceIdProperty, value); }
        }

        /// <summary>
        /// 追溯-生产补料单
        /// </summary>
            public DataTraceSupplyBill DataTrace
            {
                // The parent entity is resolved through the reference property tied to
                // DataTraceIdProperty, so it follows whatever DataTraceId currently holds.
                get { return this.GetRefEntity(DataTraceProperty); }
                set { this.SetRefEntity(DataTraceProperty, value); }
            }


        /// <summary>
        /// The line number is kept as text. The controller fills it with a running count starting
        /// at "1" each time the detail list is rebuilt.
        /// </summary>
        [Label("行号")]
        public static readonly Property<String> LineNoProperty = P<DataTraceSupplyBillDetail>.Register(e => e.LineNo);
        /// <summary>
        /// 行号
        /// </summary>
        public String LineNo
        {
            get { return this.GetProperty(LineNoProperty); }
            set { this.SetProperty(LineNoProperty, value); }
        }
        
        [Label("物料编码")]
        public static readonly Property<String> ItemCodeProperty = P<DataTraceSupplyBillDetail>.Register(e => e.ItemCode);
        /// <summary>
        /// 物料编码
        /// </summary>
        public String ItemCode
        {
            get { return this.GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }
        
        [Label("物料名称")]
        public static readonly Property<String> ItemNameProperty = P<DataTraceSupplyBillDetail>.Register(e => e.ItemName);
        /// <summary>
        /// 物料名称
        /// </summary>
        public String ItemName
        {
            get { return this.GetProperty(ItemNameProperty); }
            set { this.SetProperty(ItemNameProperty, value); }
        }
        
        [Label("规格型号")]
        public static readonly Property<String> ItemSpecificationProperty = P<DataTraceSupplyBillDetail>.Register(e => e.ItemSpecification);
        /// <summary>
        /// 规格型号
        /// </summary>
        public String ItemSpecification
        {
            get { return this.GetProperty(ItemSpecificationProperty); }
            set { this.SetProperty(ItemSpecificationProperty, value); }
        }
        
        /// <summary>
        /// The controller fills the lot from the picking lot's LotAtt04 value, which is null when
        /// the assignment has no picking lot.
        /// </summary>
        [Label("批号")]
        public static readonly Property<String> LotCodeProperty = P<DataTraceSupplyBillDetail>.Register(e => e.LotCode);
        /// <summary>
        /// 批号
        /// </summary>
        public String LotCode
        {
            get { return this.GetProperty(LotCodeProperty); }
            set { this.SetProperty(LotCodeProperty, value); }
        }
        
        [Label("单位")]
        public static readonly Property<String> UnitNameProperty = P<DataTraceSupplyBillDetail>.Register(e => e.UnitName);
        /// <summary>
        /// 单位
        /// </summary>
        public String UnitName
        {
            get { return this.GetProperty(UnitNameProperty); }
            set { this.SetProperty(UnitNameProperty, value); }
        }

        /// <summary>
        /// The requested quantity is taken from the assignment's assigned quantity.
        /// </summary>
        [Label("申请数量")]
        public static readonly Property<Decimal> RequestQtyProperty = P<DataTraceSupplyBillDetail>.Register(e => e.RequestQty);
        /// <summary>
        /// 申请数量
        /// </summary>
        public Decimal RequestQty
        {
            get { return this.GetProperty(RequestQtyProperty); }
            set { this.SetProperty(RequestQtyProperty, value); }
        }

        /// <summary>
        /// The shipped quantity is not nullable here, so the controller stores 0 when the
        /// assignment has no shipped quantity.
        /// </summary>
        [Label("实发数量")]
        public static readonly Property<Decimal> ShippingQtyProperty = P<DataTraceSupplyBillDetail>.Register(e => e.ShippingQty);
        /// <summary>
        /// 实发数量
        /// </summary>
        public Decimal ShippingQty
        {
            get { return this.GetProperty(ShippingQtyProperty); }
            set { this.SetProperty(ShippingQtyProperty, value); }
        }

        /// <summary>
        /// Holds the name of the source warehouse on the shipping-order detail, or null when either
        /// reference is missing.
        /// </summary>
        [Label("仓库")]
        public static readonly Property<String> ErpWarehouseNameProperty= P<DataTraceSupplyBillDetail>.Register(e => e.ErpWarehouseName);
        /// <summary>
        /// 仓库
        /// </summary>
        public String ErpWarehouseName
        {
            get { return this.GetProperty(ErpWarehouseNameProperty); }
            set { this.SetProperty(ErpWarehouseNameProperty, value); }
        }
          
        /// <summary>
        /// The remark is copied unchanged from the assignment.
        /// </summary>
        [Label("备注")]
        public static readonly Property<String> RemarkProperty = P<DataTraceSupplyBillDetail>.Register(e => e.Remark);
        /// <summary>
        /// 备注
        /// </summary>
        public String Remark
        {
            get { return this.GetProperty(RemarkProperty); }
            set { this.SetProperty(RemarkProperty, value); }
        }
    }
    /// <summary>
    /// Maps the detail entity to its table. The index on the parent id column serves lookups of all
    /// lines for one trace bill.
    /// </summary>
    internal class DataTraceSupplyBillDetailConfig : EntityConfig<DataTraceSupplyBillDetail>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("DTRC_SUPPLY_BILL_DTL")
                .MapAllProperties();

            // Index on the parent id column, which is how a bill's lines are found.
            this.Meta.Property(DataTraceSupplyBillDetail.DataTraceIdProperty).ColumnMeta.HasIndex();
            this.Meta.EnablePhantoms();
            this.Meta.EnableInvOrg();
        }
    }
}
