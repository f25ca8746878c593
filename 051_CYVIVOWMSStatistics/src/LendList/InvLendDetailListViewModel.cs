/*
 * Describes one row of the 借货清单 (lend detail list) as a view model that is flagged as a root
 * entity and is queried through InvLendDetailListViewModelCriteria, as named in its
 * ConditionQueryType attribute. Every column is a pair: a static Property<T> descriptor registered
 * with P<InvLendDetailListViewModel>.Register, and a CLR property whose getter and setter go
 * through the base class's property store with that descriptor. The class holds no backing fields
 * and has no logic of its own. The columns cover the lend header and line, the lent and returned
 * quantities, the item, the warehouse, location, lot and LPN, and the audit fields. Two of the
 * dates are nullable, and the create and update dates are not.
 */
namespace CYVIVO.WMS.Statistics.LendList
{
    using CYVIVO.Domain;
    using CYVIVO.ManagedProperty;
    using CYVIVO.MetaModel;
    using CYVIVO.ObjectModel;
    using System;

    /// <summary>
    /// 借货清单
    /// </summary>
    [Serializable]
    [Label("借货清单")]
    [RootEntity]
    [ConditionQueryType(typeof(InvLendDetailListViewModelCriteria))]
    public class InvLendDetailListViewModel : ViewModel
    {
        /// <summary>
        /// 借货单号
        /// </summary>
        [Label("借货单号")]
        public static readonly Property<string> InvLendNoProperty = P<InvLendDetailListViewModel>.Register(e => e.InvLendNo);
        /// <summary>
        /// 借货单号
        /// </summary>
        public string InvLendNo
        {
            // The value is read from the base ViewModel store using InvLendNoProperty as the key,
            // not from a field. The getter and the registered descriptor must name the same
            // Property object, or the CLR property and the metadata seen through Label and
            // Register would drift apart.
            get { return GetProperty(InvLendNoProperty); }
            // SetValue writes under the same descriptor that the getter reads. Every setter here
            // uses this pattern except IsFinish, so a new column should copy a neighbouring getter
            // and setter pair together with its descriptor.
            set { SetValue(InvLendNoProperty, value); }
        }

        /// <summary>
        /// 借货单行号
        /// </summary>
        [Label("借货单行号")]
        public static readonly Property<string> InvLendLineNoProperty = P<InvLendDetailListViewModel>.Register(e => e.InvLendLineNo);
        /// <summary>
        /// 借货单行号
        /// </summary>
        public string InvLendLineNo
        {
            // The line number is a string, so any ordering done on it is textual: "10" sorts
            // before "9" unless the consumer converts it to a number first.
            get { return GetProperty(InvLendLineNoProperty); }
            set { SetValue(InvLendLineNoProperty, value); }
        }

        /// <summary>
        /// 借出人
        /// </summary>
        [Label("借出人")]
        public static readonly Property<string> InvLenderProperty = P<InvLendDetailListViewModel>.Register(e => e.InvLender);
        /// <summary>
        /// 借出人
        /// </summary>
        public string InvLender
        {
            // The lender is held as plain text on the row, not as a reference to another entity,
            // so it shows whatever string the query filled in.
            get { return GetProperty(InvLenderProperty); }
            set { SetValue(InvLenderProperty, value); }
        }

        /// <summary>
        /// 借出部门
        /// </summary>
        [Label("借出部门")]
        public static readonly Property<string> InvLendDepartmentProperty = P<InvLendDetailListViewModel>.Register(e => e.InvLendDepartment);
        /// <summary>
        /// 借出部门
        /// </summary>
        public string InvLendDepartment
        {
            // The department, like the lender, is a free string on this row.
            get { return GetProperty(InvLendDepartmentProperty); }
            set { SetValue(InvLendDepartmentProperty, value); }
        }

        /// <summary>
        /// 借出时间
        /// </summary>
        [Label("借出时间")]
        public static readonly Property<DateTime?> InvLendDateProperty = P<InvLendDetailListViewModel>.Register(e => e.InvLendDate);
        /// <summary>
        /// 借出时间
        /// </summary>
        public DateTime? InvLendDate
        {
            // DateTime? lets a row carry no lend time at all, and callers formatting or comparing
            // this value have to handle null.
            get { return GetProperty(InvLendDateProperty); }
            set { SetValue(InvLendDateProperty, value); }
        }

        /// <summary>
        /// 借出数量
        /// </summary>
        [Label("借出数量")]
        public static readonly Property<decimal> InvLendQtyProperty = P<InvLendDetailListViewModel>.Register(e => e.InvLendQty);
        /// <summary>
        /// 借出数量
        /// </summary>
        public decimal InvLendQty
        {
            // Quantities are decimal, so fractional amounts such as 0.1 + 0.2 add exactly to 0.3
            // with no binary floating-point rounding.
            get { return GetProperty(InvLendQtyProperty); }
            set { SetValue(InvLendQtyProperty, value); }
        }

        /// <summary>
        /// 预计返还日期
        /// </summary>
        [Label("预计返还日期")]
        public static readonly Property<DateTime?> ExpectReturnDateProperty = P<InvLendDetailListViewModel>.Register(e => e.ExpectReturnDate);
        /// <summary>
        /// 预计返还日期
        /// </summary>
        public DateTime? ExpectReturnDate
        {
            // The expected return date is also nullable, unlike CreateDate and UpdateDate further
            // down.
            get { return GetProperty(ExpectReturnDateProperty); }
            set { SetValue(ExpectReturnDateProperty, value); }
        }

        /// <summary>
        /// 已返还数量
        /// </summary>
        [Label("已返还数量")]
        public static readonly Property<decimal> ReturnQtyProperty = P<InvLendDetailListViewModel>.Register(e => e.ReturnQty);
        /// <summary>
        /// 已返还数量
        /// </summary>
        public decimal ReturnQty
        {
            // The class stores no outstanding or balance field. Any remaining quantity has to be
            // worked out by the consumer from InvLendQty, ReturnQty and NoItemQty.
            get { return GetProperty(ReturnQtyProperty); }
            set { SetValue(ReturnQtyProperty, value); }
        }

        /// <summary>
        /// 无实物返还数
        /// </summary>
        [Label("无实物返还数")]
        public static readonly Property<decimal> NoItemQtyProperty = P<InvLendDetailListViewModel>.Register(e => e.NoItemQty);
        /// <summary>
        /// 无实物返还数
        /// </summary>
        public decimal NoItemQty
        {
            // NoItemQty is kept as a decimal separate from ReturnQty, so the two quantities can be
            // shown and totalled independently.
            get { return GetProperty(NoItemQtyProperty); }
            set { SetValue(NoItemQtyProperty, value); }
        }

        /// <summary>
        /// 已完工
        /// </summary>
        [Label("已完工")]
        public static readonly Property<bool> IsFinishProperty = P<InvLendDetailListViewModel>.Register(e => e.IsFinish);
        /// <summary>
        /// 已完工
        /// </summary>
        public bool IsFinish
        {
            // The bool is non-nullable, so a row always reports either finished or not finished,
            // with no third state.
            get { return this.GetProperty(IsFinishProperty); }
            // This setter calls this.SetProperty, while every other setter in the class calls
            // SetValue. The descriptor is used the same way in both cases.
            set { this.SetProperty(IsFinishProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<InvLendDetailListViewModel>.Register(e => e.ItemCode);
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            // The item code and the item name are stored as separate strings, so the row can show
            // both without a lookup from this class.
            get { return GetProperty(ItemCodeProperty); }
            set { SetValue(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<InvLendDetailListViewModel>.Register(e => e.ItemName);
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetValue(ItemNameProperty, value); }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<InvLendDetailListViewModel>.Register(e => e.ItemSpecificationModel);
        /// <summary>
        /// 规格型号
        /// </summary>
        public string ItemSpecificationModel
        {
            // The specification and model text is carried as a single string column.
            get { return GetProperty(ItemSpecificationModelProperty); }
            set { SetValue(ItemSpecificationModelProperty, value); }
        }

        /// <summary>
        /// 单位
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> ItemUnitNameProperty = P<InvLendDetailListViewModel>.Register(e => e.ItemUnitName);
        /// <summary>
        /// 单位
        /// </summary>
        public string ItemUnitName
        {
            // The unit is held by its name only, with no unit code column beside it.
            get { return GetProperty(ItemUnitNameProperty); }
            set { SetValue(ItemUnitNameProperty, value); }
        }

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropNameProperty = P<InvLendDetailListViewModel>.Register(e => e.ItemExtPropName);
        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public string ItemExtPropName
        {
            // The extended item attributes arrive as one display string, not as structured values.
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetValue(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// 仓库编码
        /// </summary>
        [Label("仓库编码")]
        public static readonly Property<string> WarehouseCodeProperty = P<InvLendDetailListViewModel>.Register(e => e.WarehouseCode);
        /// <summary>
        /// 仓库编码
        /// </summary>
        public string WarehouseCode
        {
            // The warehouse has a code and a name stored side by side, in the same way as the item
            // and the location.
            get { return GetProperty(WarehouseCodeProperty); }
            set { SetValue(WarehouseCodeProperty, value); }
        }

        /// <summary>
        /// 仓库名称
        /// </summary>
        [Label("仓库名称")]
        public static readonly Property<string> WarehouseNameProperty = P<InvLendDetailListViewModel>.Register(e => e.WarehouseName);
        /// <summary>
        /// 仓库名称
        /// </summary>
        public string WarehouseName
        {
            get { return GetProperty(WarehouseNameProperty); }
            set { SetValue(WarehouseNameProperty, value); }
        }

        /// <summary>
        /// 库位编码
        /// </summary>
        [Label("库位编码")]
        public static readonly Property<string> LocationCodeProperty = P<InvLendDetailListViewModel>.Register(e => e.LocationCode);
        /// <summary>
        /// 库位编码
        /// </summary>
        public string LocationCode
        {
            // The location code is paired with LocationName below and follows the same code and
            // name pattern.
            get { return GetProperty(LocationCodeProperty); }
            set { SetValue(LocationCodeProperty, value); }
        }

        /// <summary>
        /// 库位名称
        /// </summary>
        [Label("库位名称")]
        public static readonly Property<string> LocationNameProperty = P<InvLendDetailListViewModel>.Register(e => e.LocationName);
        /// <summary>
        /// 库位名称
        /// </summary>
        public string LocationName
        {
            get { return GetProperty(LocationNameProperty); }
            set { SetValue(LocationNameProperty, value); }
        }

        /// <summary>
        /// 批次号
        /// </summary>
        [Label("批次号")]
        public static readonly Property<string> LotCodeProperty = P<InvLendDetailListViewModel>.Register(e => e.LotCode);
        /// <summary>
        /// 批次号
        /// </summary>
        public string LotCode
        {
            // The lot number is a plain string. It does not reference the lot entities that the
            // LotList criteria query.
            get { return GetProperty(LotCodeProperty); }
            set { SetValue(LotCodeProperty, value); }
        }

        /// <summary>
        /// LPN
        /// </summary>
        [Label("LPN")]
        public static readonly Property<string> LpnProperty = P<InvLendDetailListViewModel>.Register(e => e.Lpn);
        /// <summary>
        /// Lpn
        /// </summary>
        public string Lpn
        {
            // The descriptor label reads "LPN" while the property is named Lpn. The label is what
            // the Label metadata exposes.
            get { return GetProperty(LpnProperty); }
            set { SetValue(LpnProperty, value); }
        }

        /// <summary>
        /// 创建人
        /// </summary>
        [Label("创建人")]
        public static readonly Property<string> CreateNameProperty = P<InvLendDetailListViewModel>.Register(e => e.CreateName);
        /// <summary>
        /// 创建人
        /// </summary>
        public string CreateName
        {
            get { return GetProperty(CreateNameProperty); }
            set { SetValue(CreateNameProperty, value); }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateTime> CreateDateProperty = P<InvLendDetailListViewModel>.Register(e => e.CreateDate);
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDate
        {
            // CreateDate is a non-nullable DateTime, so it always holds a value, unlike the
            // nullable lend and return dates.
            get { return GetProperty(CreateDateProperty); }
            set { SetValue(CreateDateProperty, value); }
        }

        /// <summary>
        /// 修改人
        /// </summary>
        [Label("修改人")]
        public static readonly Property<string> UpdateNameProperty = P<InvLendDetailListViewModel>.Register(e => e.UpdateName);
        /// <summary>
        /// 修改人
        /// </summary>
        public string UpdateName
        {
            get { return GetProperty(UpdateNameProperty); }
            set { SetValue(UpdateNameProperty, value); }
        }

        /// <summary>
        /// 更新日期
        /// </summary>
        [Label("更新日期")]
        public static readonly Property<DateTime> UpdateDateProperty = P<InvLendDetailListViewModel>.Register(e => e.UpdateDate);
        /// <summary>
        /// 更新日期
        /// </summary>
        public DateTime UpdateDate
        {
            // UpdateDate is also non-nullable, and it pairs with UpdateName as the audit columns
            // for the last change.
            get { return GetProperty(UpdateDateProperty); }
            set { SetValue(UpdateDateProperty, value); }
        }
    }
}
