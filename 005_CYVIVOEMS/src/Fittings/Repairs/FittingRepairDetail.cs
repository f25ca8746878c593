/*
 * Describes one line of a fitting repair order as a child data entity. Plain values (serial-number
 * flag, demand text, quantity, demand date, remark) are read and written through static
 * managed-property keys registered with P<FittingRepairDetail>. Each reference (to an item, a
 * using department, an employee and the owning FittingRepair) is split into an id property and an
 * entity property registered from it. The name, phone, unit and code fields are registered as
 * views whose values are defined by paths through those references. No accessor in the class uses
 * a field of its own; all go through the DataEntity helpers with the static keys.
 */
using CYVIVO.Items;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.Enterprises;
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Fittings.Repairs
{
    /// <summary>
    /// 明细
    /// </summary>
    [Serializable]
    [Label("明细")]
    [ChildEntity]
    public class FittingRepairDetail : global::CYVIVO.Domain.DataEntity
    {
        #region 属性 Property

        /// <summary>
        /// IsSerialNumber
        ///</summary>
        [Label("序列号管控")]
        public static readonly global::CYVIVO.Domain.Property<bool> IsSerialNumberProperty =
            P<FittingRepairDetail>.Register(e => e.IsSerialNumber);

        /// <summary>
        /// 序列号管控
        /// </summary>
        public bool IsSerialNumber
        {
            // The value is kept by the DataEntity base under IsSerialNumberProperty, not in a
            // field of this class, so code that bypasses this accessor must use the same key.
            get { return this.GetProperty(IsSerialNumberProperty); }
            set { this.SetProperty(IsSerialNumberProperty, value); }
        }

        /// <summary>
        /// Demand
        ///</summary>
        [Label("需求描述")]
        public static readonly global::CYVIVO.Domain.Property<string> DemandProperty =
            P<FittingRepairDetail>.Register(e => e.Demand);

        /// <summary>
        /// 需求描述
        /// </summary>
        public string Demand
        {
            // Demand has no length or emptiness check in this class; null and empty strings are
            // both handed straight to SetProperty.
            get { return this.GetProperty(DemandProperty); }
            set { this.SetProperty(DemandProperty, value); }
        }

        /// <summary>
        /// Num
        ///</summary>
        [Label("数量")]
        public static readonly global::CYVIVO.Domain.Property<int> NumProperty =
            P<FittingRepairDetail>.Register(e => e.Num);

        /// <summary>
        /// 数量
        /// </summary>
        public int Num
        {
            // There is no range check here: any int, including zero or a negative number, goes to
            // SetProperty as given.
            get { return this.GetProperty(NumProperty); }
            set { this.SetProperty(NumProperty, value); }
        }
        /// <summary>
        /// DemandTime
        ///</summary>
        [Label("需求日期")]
        public static readonly global::CYVIVO.Domain.Property<DateTime?> DemandTimeProperty =
            P<FittingRepairDetail>.Register(e => e.DemandTime);

        /// <summary>
        /// 需求日期
        /// </summary>
        public DateTime? DemandTime
        {
            // Nullable, so a detail line can exist with no demand date; readers must handle null
            // rather than assume a value.
            get { return this.GetProperty(DemandTimeProperty); }
            set { this.SetProperty(DemandTimeProperty, value); }
        }

        /// <summary>
        /// Remark
        ///</summary>
        [Label("备注")]
        public static readonly global::CYVIVO.Domain.Property<string> RemarkProperty =
            P<FittingRepairDetail>.Register(e => e.Remark);

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return this.GetProperty(RemarkProperty); }
            set { this.SetProperty(RemarkProperty, value); }
        }
        #endregion

        #region 关联属性
        //物料Id关联属性
        [Label("返修物料")]
        public static readonly global::CYVIVO.Domain.IRefIdProperty ItemIdProperty =
            P<FittingRepairDetail>.RegisterRefId(e => e.ItemId, CYVIVO.Domain.ReferenceType.Superior);

        /// <summary>
        /// This must stay below ItemIdProperty. Static initializers run in textual order, and
        /// RegisterRef receives ItemIdProperty, which would still be null if this line ran first.
        /// </summary>
        public static readonly global::CYVIVO.Domain.RefEntityProperty<Item> ItemProperty =
            P<FittingRepairDetail>.RegisterRef(e => e.Item, ItemIdProperty);

        /// <summary>
        /// 物料Id
        /// </summary>		
        public double ItemId
        {
            // ItemProperty was registered on top of ItemIdProperty, so ItemId and Item address one
            // reference: the id as a double, the entity as an Item.
            get { return GetRefId(ItemIdProperty); }
            set { this.SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        public global::CYVIVO.Items.Item Item
        {
            get { return this.GetRefEntity(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }

        //使用部门Id关联属性
        [Label("使用部门")]
        public static readonly global::CYVIVO.Domain.IRefIdProperty UseDeptIdProperty =
            P<FittingRepairDetail>.RegisterRefId(e => e.UseDeptId, CYVIVO.Domain.ReferenceType.Superior);

        /// <summary>
        /// This is registered from UseDeptIdProperty, so it has the same ordering rule as
        /// ItemProperty. Like Item and UseBy, the department reference uses ReferenceType.Superior
        /// rather than Parent.
        /// </summary>
        public static readonly global::CYVIVO.Domain.RefEntityProperty<Enterprise> UseDeptProperty =
            P<FittingRepairDetail>.RegisterRef(e => e.UseDept, UseDeptIdProperty);

        /// <summary>
        /// 使用部门Id
        /// </summary>		
        public double UseDeptId
        {
            // The department id is exposed as a double, the same numeric type as the other
            // reference ids in this class.
            get { return GetRefId(UseDeptIdProperty); }
            set { this.SetRefId(UseDeptIdProperty, value); }
        }

        /// <summary>
        /// 使用部门
        /// </summary>
        public global::CYVIVO.Resources.Enterprises.Enterprise UseDept
        {
            get { return this.GetRefEntity(UseDeptProperty); }
            set { this.SetRefEntity(UseDeptProperty, value); }
        }

        //使用人Id关联属性
        [Label("使用人")]
        public static readonly global::CYVIVO.Domain.IRefIdProperty UseByIdProperty =
            P<FittingRepairDetail>.RegisterRefId(e => e.UseById, CYVIVO.Domain.ReferenceType.Superior);

        /// <summary>
        /// This must follow UseByIdProperty for the same static-initialization-order reason as the
        /// other RegisterRef calls.
        /// </summary>
        public static readonly global::CYVIVO.Domain.RefEntityProperty<Employee> UseByProperty =
            P<FittingRepairDetail>.RegisterRef(e => e.UseBy, UseByIdProperty);

        /// <summary>
        /// 使用人Id
        /// </summary>		
        public double UseById
        {
            // UseById and UseBy share UseByIdProperty, and the UseByName and UseByPhone views
            // below both start their paths at this reference.
            get { return GetRefId(UseByIdProperty); }
            set { this.SetRefId(UseByIdProperty, value); }
        }

        /// <summary>
        /// 使用人
        /// </summary>
        public global::CYVIVO.Resources.Employees.Employee UseBy
        {
            get { return this.GetRefEntity(UseByProperty); }
            set { this.SetRefEntity(UseByProperty, value); }
        }

        //配件返修单Id关联属性
        [Label("所属配件返修单 FittingRepair")]
        public static readonly global::CYVIVO.Domain.IRefIdProperty RepairIdProperty =
            P<FittingRepairDetail>.RegisterRefId(e => e.FittingRepairId, CYVIVO.Domain.ReferenceType.Parent);

        /// <summary>
        /// This is the only reference in the class registered with ReferenceType.Parent, which
        /// matches the ChildEntity attribute: it links the line to its owning repair order.
        /// </summary>
        public static readonly global::CYVIVO.Domain.RefEntityProperty<FittingRepair> RepairProperty =
            P<FittingRepairDetail>.RegisterRef(e => e.FittingRepair, RepairIdProperty);

        /// <summary>
        /// 配件返修单Id
        /// </summary>
        public double FittingRepairId
        {
            get
            {
                // The key is RepairIdProperty while the CLR property is FittingRepairId; the
                // lambda e => e.FittingRepairId passed to RegisterRefId is what ties the two
                // together.
                return GetRefId(RepairIdProperty);
            }
            set
            {
                this.SetRefId(RepairIdProperty, value);
            }
        }

        /// <summary>
        /// 配件返修单
        /// </summary>
        public FittingRepair FittingRepair
        {
            // This reads the owning order through RepairProperty, which was registered from
            // RepairIdProperty, so it addresses the same link as FittingRepairId.
            get { return this.GetRefEntity(RepairProperty); }
            set { this.SetRefEntity(RepairProperty, value); }
        }

        /// <summary>
        /// UseByNameProperty
        ///</summary>
        [Label("使用人")]
        public static readonly Property<string> UseByNameProperty = P<FittingRepairDetail>.RegisterView(e => e.UseByName, p => p.UseBy.Name);

        /// <summary>
        /// 使用人
        /// </summary>
        public string UseByName
        {
            // The view path is UseBy.Name, so the value follows whichever employee UseById points
            // at.
            get { return this.GetProperty(UseByNameProperty); }
            set { this.SetProperty(UseByNameProperty, value); }
        }

        /// <summary>
        ///UseDeptNameProperty
        ///</summary>
        [Label("使用部门名称")]
        public static readonly Property<string> UseDeptNameProperty = P<FittingRepairDetail>.RegisterView(e => e.UseDeptName, p => p.UseDept.Name);

        /// <summary>
        /// 使用部门
        /// </summary>
        public string UseDeptName
        {
            // The view path is UseDept.Name. The label reads "name" while the doc comment reads
            // only "department".
            get { return this.GetProperty(UseDeptNameProperty); }
            set { this.SetProperty(UseDeptNameProperty, value); }
        }
        /// <summary>
        /// UseByPhoneProperty
        ///</summary>
        [Label("联系电话")]
        public static readonly Property<string> UseByPhoneProperty = P<FittingRepairDetail>.RegisterView(e => e.UseByPhone, p => p.UseBy.Phone);

        /// <summary>
        ///使用人电话
        /// </summary>
        public string UseByPhone
        {
            // Defined by the same UseBy hop as UseByName, so both views follow one employee
            // reference.
            get { return this.GetProperty(UseByPhoneProperty); }
            set { this.SetProperty(UseByPhoneProperty, value); }
        }
        /// <summary>
        /// UnitProperty
        ///</summary>
        [Label("单位")]
        public static readonly Property<string> UnitProperty = P<FittingRepairDetail>.RegisterView(e => e.Unit, p => p.Item.Unit.Name);

        /// <summary>
        /// 单位
        /// </summary>
        public string Unit
        {
            // This is the only two-hop view in the class: Item, then the item's Unit, then that
            // unit's Name. For example, an Item whose Unit is named "pcs" gives Unit = "pcs".
            get { return this.GetProperty(UnitProperty); }
            set { this.SetProperty(UnitProperty, value); }
        }

        /// <summary>
        /// ItemCodeProperty
        ///</summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<FittingRepairDetail>.RegisterView(e => e.ItemCode, p => p.Item.Code);

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            // The view path is Item.Code, through the same ItemIdProperty reference as ItemName.
            get { return this.GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// ItemNameProperty
        ///</summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<FittingRepairDetail>.RegisterView(e => e.ItemName, p => p.Item.Name);

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            // The view path is Item.Name, so ItemCode and ItemName always describe the same
            // referenced item.
            get { return this.GetProperty(ItemNameProperty); }
            set { this.SetProperty(ItemNameProperty, value); }
        }

        #endregion
    }
}
