/*
 * Summarises shipping records. The view model class declares the columns, and its config maps it
 * onto a grouped query over ShippingInCnRecord instead of a table. Records that share the same
 * shipper, packing list number, item, box, detail and sales order collapse into one row. In that
 * row the quantity is summed, the time is the latest one, and Id is the number of records merged.
 */
using System;
using System.Linq;
using CYVIVO.Items;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.ShipPlan.ShippingInCns.ViewModels
{
    /// <summary>
    /// 发货及装箱记录视图模型
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("发货及装箱记录")]
    public class ShippingInCnRecordViewModel : Entity<double>
    {
        #region 属性
        /// <summary>
        /// 国内装箱明细Id
        /// </summary>
        [Label("详情Id")]
        public static readonly Property<double> ShippingInCnDetailIdProperty = P<ShippingInCnRecordViewModel>.Register(e => e.ShippingInCnDetailId);
        /// <summary>
        /// Taken directly from the record's detail reference; it is one of the grouping keys.
        /// </summary>
        public double ShippingInCnDetailId
        {
            get { return GetProperty(ShippingInCnDetailIdProperty); }
            set { this.SetProperty(ShippingInCnDetailIdProperty, value); }
        }

        [Label("销售出库单")]
        public static readonly Property<string> ShippingOrderNoProperty = P<ShippingInCnRecordViewModel>.Register(e => e.ShippingOrderNo);
        /// <summary>
        /// Grouping key, together with ShippingOrderId, which the query also groups on. Both must
        /// match for records to merge.
        /// </summary>
        public string ShippingOrderNo
        {
            get { return GetProperty(ShippingOrderNoProperty); }
            set { this.SetProperty(ShippingOrderNoProperty, value); }
        }

        /// <summary>
        /// 物料Id
        /// </summary>
        [Label("物料Id")]
        public static readonly Property<double> ItemIdProperty = P<ShippingInCnRecordViewModel>.Register(e => e.ItemId);
        /// <summary>
        /// Grouping key, so the same item shipped in two boxes gives two rows, one per box.
        /// </summary>
        public double ItemId
        {
            get { return GetProperty(ItemIdProperty); }
            set { this.SetProperty(ItemIdProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编号")]

        public static readonly Property<string> ItemCodeProperty = P<ShippingInCnRecordViewModel>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]

        public static readonly Property<string> ItemNameProperty = P<ShippingInCnRecordViewModel>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { this.SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 纸箱Id
        /// </summary>
        [Label("纸箱Id")]
        public static readonly Property<double?> BoxIdProperty = P<ShippingInCnRecordViewModel>.Register(e => e.BoxId);
        public double? BoxId
        {
            get { return GetProperty(BoxIdProperty); }
            set { this.SetProperty(BoxIdProperty, value); }
        }

        /// <summary>
        /// 纸箱编码
        /// </summary>
        [Label("纸箱编码")]

        public static readonly Property<string> BoxCodeProperty = P<ShippingInCnRecordViewModel>.Register(e => e.BoxCode);
        public string BoxCode
        {
            get { return GetProperty(BoxCodeProperty); }
            set { this.SetProperty(BoxCodeProperty, value); }
        }

        /// <summary>
        /// 纸箱名称
        /// </summary>
        [Label("纸箱名称")]
        [MaxLength(50)]

        public static readonly Property<string> BoxNameProperty = P<ShippingInCnRecordViewModel>.Register(e => e.BoxName);
        public string BoxName
        {
            get { return GetProperty(BoxNameProperty); }
            set { this.SetProperty(BoxNameProperty, value); }
        }

        /// <summary>
        /// 发货人Id
        /// </summary>
        [Label("员工Id")]
        public static readonly Property<double> EmployeeIdProperty = P<ShippingInCnRecordViewModel>.Register(e => e.EmployeeId);
        public double EmployeeId
        {
            get { return GetProperty(EmployeeIdProperty); }
            set { this.SetProperty(EmployeeIdProperty, value); }
        }

        /// <summary>
        /// 发货人名称
        /// </summary>
        [Label("发货人")]
        public static readonly Property<string> EmployeeNameProperty = P<ShippingInCnRecordViewModel>.Register(e => e.EmployeeName);
        public string EmployeeName
        {
            get { return GetProperty(EmployeeNameProperty); }
            set { this.SetProperty(EmployeeNameProperty, value); }
        }

        /// <summary>
        /// 发货时间
        /// </summary>
        [Label("发货时间")]
        public static readonly Property<DateTime?> ShippingTimeProperty = P<ShippingInCnRecordViewModel>.Register(e => e.ShippingTime);
        /// <summary>
        /// Not a grouping key. The query takes MAX over the grouped records, so times of 09:00 and
        /// 10:30 give 10:30.
        /// </summary>
        public DateTime? ShippingTime
        {
            get { return GetProperty(ShippingTimeProperty); }
            set { this.SetProperty(ShippingTimeProperty, value); }
        }

        /// <summary>
        /// 发货数量
        /// </summary>
        [Label("发货数量")]
        public static readonly Property<decimal> ShippingQtyProperty = P<ShippingInCnRecordViewModel>.Register(e => e.ShippingQty);
        /// <summary>
        /// SUM of ShippingQty over the group, so records of 3, 5 and 2 for the same box and item
        /// give 10.
        /// </summary>
        public decimal ShippingQty
        {
            get { return GetProperty(ShippingQtyProperty); }
            set { this.SetProperty(ShippingQtyProperty, value); }
        }

        /// <summary>
        /// 箱单编号
        /// </summary>
        [Label("装箱单号")]
        public static readonly Property<string> RePackingNoProperty = P<ShippingInCnRecordViewModel>.Register(e => e.RePackingNo);
        /// <summary>
        /// Grouping key, so records in different packing lists never merge, even when every other
        /// key matches.
        /// </summary>
        public string RePackingNo
        {
            get { return GetProperty(RePackingNoProperty); }
            set { this.SetProperty(RePackingNoProperty, value); }
        }
        #endregion
    }
    /// <summary>
    /// Binds ShippingInCnRecordViewModel to a grouped query over the records rather than to a
    /// table.
    /// </summary>
    internal class ShippingInCnRecordViewModelEntityConfig : EntityConfig<ShippingInCnRecordViewModel>
    {

        protected override void ConfigMeta()
        {
            // The query groups on nine keys: shipper, packing list number, item, box id, box code,
            // box name, detail, sales order number and sales order id. ShippingInCnId, RePackingId
            // and ReItemListId are not keys, so they do not split rows. Time uses MAX, quantity
            // uses SUM, and Id is the COUNT of grouped records. For example, two records of 3 and
            // 5 pieces give quantity 8 and Id 2. MapAllPropertiesExcept leaves Entity.IdProperty
            // out of the automatic property mapping.
            Meta.MapView(() =>
                 DB.Query<ShippingInCnRecord>()
                   .GroupBy(t => new
                   {
                       t.EmployeeId,
                       t.RePackingNo,
                       t.ItemId,
                       t.BoxId,
                       t.BoxName,
                       t.BoxCode,
                       t.ShippingInCnDetailId,
                       t.ShippingOrderNo,
                       t.ShippingOrderId
                   })
                   .Select(a => new
                   {
                       Shipping_Order_No = a.ShippingOrderNo,
                       Shipping_Order_Id = a.ShippingOrderId,
                       Item_Id = a.ItemId,
                       Shipping_In_Cn_Detail_Id = a.ShippingInCnDetailId,
                       Employee_Id = a.EmployeeId,
                       Box_Id = a.BoxId,
                       Box_Code = a.BoxCode,
                       Box_Name = a.BoxName,
                       Shipping_Time = a.ShippingTime.MAX(),
                       Shipping_Qty = a.ShippingQty.SUM(),
                       Re_Packing_No = a.RePackingNo,
                       Id = a.Id.COUNT()
                   })
                   .ToQuery()
            )
           .MapAllPropertiesExcept(
             Entity.IdProperty
           );
        }
    }
}
