/*
 * Defines the child entity for one line of a traced material order. It points to its parent
 * DataTracePreMaterialOrder through DataTraceId. Each line carries a line number, item code, name
 * and specification, lot code, unit name, requested and shipped quantities, warehouse name and
 * remark. Item and warehouse details are plain strings in the line's own columns rather than
 * references, and the quantities are decimals. DataTracePreMaterialOrderDetailConfig maps it to
 * its table and indexes DataTraceId.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.DataTrace.Business.DataTracePreMaterialOrders
{
    /// <summary>
    /// Marked as a child entity; its link to the owning order is the DataTraceId reference below.
    /// </summary>
    [Serializable]
    [Label("领料单记录明细")]
    [ChildEntity]
    public class DataTracePreMaterialOrderDetail : DataEntity
    {
        #region DataTraceId

        /// <summary>
        /// 追溯领料单Id
        /// </summary>
        [Label("追溯领料单")]
        public static readonly IRefIdProperty DataTraceIdProperty = P<DataTracePreMaterialOrderDetail>.RegisterRefId<double>(e => e.DataTraceId, ReferenceType.Parent);

        /// <summary>
        /// 追溯领料单Id
        /// </summary>
        public double DataTraceId
        {
            // DataTraceIdProperty is registered with ReferenceType.Parent, making this id the link
            // to the owning order; it is read as a non-nullable double.
            get { return (double)GetRefId(DataTraceIdProperty); }
            set { this.SetRefId(DataTraceIdProperty, value); }
        }

        /// <summary>
        /// 追溯领料单
        /// </summary>
        public static readonly RefEntityProperty<DataTracePreMaterialOrder> DataTraceProperty = P<DataTracePreMaterialOrderDetail>.RegisterRef(e => e.DataTrace, DataTraceIdProperty);

        /// <summary>
        /// 追溯领料单
        /// </summary>
        public DataTracePreMaterialOrder DataTrace
        {
            // Parent order resolved from DataTraceId through GetRefEntity.
            get { return GetRefEntity(DataTraceProperty); }
            set { this.SetRefEntity(DataTraceProperty, value); }
        }

        #endregion

        #region LineNo
        /// <summary>
        /// 行号
        /// </summary>
        [Label("行号")]
        public static readonly Property<string> LineNoProperty = P<DataTracePreMaterialOrderDetail>.Register(e => e.LineNo);

        /// <summary>
        /// 行号
        /// </summary>
        public string LineNo
        {
            // Line number kept as a string, so any ordering by it compares text: "10" comes before
            // "9".
            get { return GetProperty(LineNoProperty); }
            set { SetProperty(LineNoProperty, value); }
        }
        #endregion

        #region ItemCode
        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<DataTracePreMaterialOrderDetail>.Register(e => e.ItemCode);

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            // Item code stored as text on the line rather than as an item reference, so it holds
            // whatever value was written here.
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }
        #endregion

        #region ItemName
        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<DataTracePreMaterialOrderDetail>.Register(e => e.ItemName);

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            // Item name stored next to the code; nothing in this entity ties the two together.
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }
        #endregion

        #region ItemSpecification
        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationProperty = P<DataTracePreMaterialOrderDetail>.Register(e => e.ItemSpecification);

        /// <summary>
        /// 规格型号
        /// </summary>
        public string ItemSpecification
        {
            // Specification stored as text in the line's own column, not read through an item
            // reference as the package retention's SpecificationModel view is.
            get { return GetProperty(ItemSpecificationProperty); }
            set { SetProperty(ItemSpecificationProperty, value); }
        }
        #endregion

        #region LotCode
        /// <summary>
        /// 批号
        /// </summary>
        [Label("批号")]
        public static readonly Property<string> LotCodeProperty = P<DataTracePreMaterialOrderDetail>.Register(e => e.LotCode);

        /// <summary>
        /// 批号
        /// </summary>
        public string LotCode
        {
            // Lot code as plain text.
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }
        #endregion

        #region UnitName
        /// <summary>
        /// 单位
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> UnitNameProperty = P<DataTracePreMaterialOrderDetail>.Register(e => e.UnitName);

        /// <summary>
        /// 单位
        /// </summary>
        public string UnitName
        {
            // Unit given by name, not by reference.
            get { return GetProperty(UnitNameProperty); }
            set { SetProperty(UnitNameProperty, value); }
        }
        #endregion

        #region RequestQty
        /// <summary>
        /// 申请数量
        /// </summary>
        [Label("申请数量")]
        public static readonly Property<decimal> RequestQtyProperty = P<DataTracePreMaterialOrderDetail>.Register(e => e.RequestQty);

        /// <summary>
        /// 申请数量
        /// </summary>
        public decimal RequestQty
        {
            // Requested quantity as a decimal, so a fractional amount such as 2.5 keeps its exact
            // value.
            get { return GetProperty(RequestQtyProperty); }
            set { SetProperty(RequestQtyProperty, value); }
        }
        #endregion

        #region ShippingQty
        /// <summary>
        /// 实发数量
        /// </summary>
        [Label("实发数量")]
        public static readonly Property<decimal> ShippingQtyProperty = P<DataTracePreMaterialOrderDetail>.Register(e => e.ShippingQty);

        /// <summary>
        /// 实发数量
        /// </summary>
        public decimal ShippingQty
        {
            // Shipped quantity, also a decimal, set independently of RequestQty.
            get { return GetProperty(ShippingQtyProperty); }
            set { SetProperty(ShippingQtyProperty, value); }
        }
        #endregion

        #region ErpWarehouseName
        /// <summary>
        /// 仓库
        /// </summary>
        [Label("仓库")]
        public static readonly Property<string> ErpWarehouseNameProperty = P<DataTracePreMaterialOrderDetail>.Register(e => e.ErpWarehouseName);

        /// <summary>
        /// 仓库
        /// </summary>
        public string ErpWarehouseName
        {
            // Warehouse recorded by name.
            get { return GetProperty(ErpWarehouseNameProperty); }
            set { SetProperty(ErpWarehouseNameProperty, value); }
        }
        #endregion

        #region Remark
        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<DataTracePreMaterialOrderDetail>.Register(e => e.Remark);

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            // Free-text remark.
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }
        #endregion
    }
}
