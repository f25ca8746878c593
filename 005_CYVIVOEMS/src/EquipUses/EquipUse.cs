/*
 * Defines the equipment-use bill as a root data entity and maps it to storage. The bill has a
 * number, type, state, remark, timestamps, a lazily loaded detail list and nullable references to
 * departments and employees. Each reference is a pair: an id property holding a nullable double
 * key, and an entity property registered against that id. Two read-only view properties expose the
 * parent tree id of the referenced departments. The two shop-name fields are registered but
 * excluded from column mapping by EquipUseConfig, which maps the rest to table EMS_EQ_USE.
 */
using CYVIVO.Core;
using CYVIVO.Equipments.Enums;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using System;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.Employees;

namespace CYVIVO.EMS.EquipUses
{
    /// <summary>
    /// EquipUseCriteria is the query type for condition searches, and NoConfig is attached with its
    /// own name and description for bill numbering.
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember("No")]
    [ConditionQueryType(typeof(EquipUseCriteria))]
    [EntityWithConfig(typeof(NoConfig), "设备使用管理单号配置项", "设备使用管理单号生成规则")]
    [EntityWithConfig(typeof(EquipUseConfirmConfig))]// 添加单据配置项不然在设备使用管理的单据Entity中查不到
    [Label("设备使用管理")]
    public class EquipUse : DataEntity
    {
        /// <summary>
        /// Required and NotDuplicate put the bill number under the framework's presence and
        /// uniqueness checks.
        /// </summary>
        [Label("单号"), Required, NotDuplicate]
        public static readonly Property<string> NoProperty = P<EquipUse>.Register(e => e.No);
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        [Label("类型")]
        public static readonly  Property<EquipUseType> TypeProperty = P<EquipUse>.Register(e => e.Type);
        public EquipUseType Type
        {
            get { return GetProperty(TypeProperty); }
            set { SetProperty(TypeProperty, value); }
        }

        [Label("状态")]
        public static readonly Property<EquipUseState> StateProperty = P<EquipUse>.Register(e => e.State);
        public EquipUseState State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        // 管理部门
        [Label("管理部门")]
        public static readonly IRefIdProperty ManageDepartmentIdProperty = P<EquipUse>.RegisterRefId<double>(e => e.ManageDepartmentId);
        /// <summary>
        /// The getter casts the framework's nullable id to double?, so null means no managing
        /// department is linked.
        /// </summary>
        public double? ManageDepartmentId
        {
            get { return (double?)GetRefNullableId(ManageDepartmentIdProperty); }
            set { SetRefNullableId(ManageDepartmentIdProperty, value); }
        }

        /// <summary>
        /// Registered against ManageDepartmentIdProperty, so this Enterprise reference and the id
        /// above describe the same link; every other reference pair below follows this pattern.
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> ManageDepartmentProperty = P<EquipUse>.RegisterRef(e => e.ManageDepartment, ManageDepartmentIdProperty);
        public Enterprise ManageDepartment
        {
            get { return GetRefEntity(ManageDepartmentProperty); }
            set { SetRefEntity(ManageDepartmentProperty, value); }
        }

        // 使用部门
        [Label("使用部门")]
        public static readonly IRefIdProperty UseDepartmentIdProperty = P<EquipUse>.RegisterRefId<double>(e => e.UseDepartmentId);
        /// <summary>
        /// The department using the equipment, stored as a nullable key like the managing
        /// department.
        /// </summary>
        public double? UseDepartmentId
        {
            get { return (double?)GetRefNullableId(UseDepartmentIdProperty); }
            set { SetRefNullableId(UseDepartmentIdProperty, value); }
        }

        public static readonly RefEntityProperty<Enterprise> UseDepartmentProperty = P<EquipUse>.RegisterRef(e => e.UseDepartment, UseDepartmentIdProperty);
        public Enterprise UseDepartment
        {
            get { return GetRefEntity(UseDepartmentProperty); }
            set { SetRefEntity(UseDepartmentProperty, value); }
        }

        // 发起人
        [Label("发起人")]
        public static readonly IRefIdProperty CreatorIdProperty = P<EquipUse>.RegisterRefId<double>(e => e.CreatorId);
        /// <summary>
        /// The bill's initiator is an Employee reference, not an Enterprise reference like the
        /// departments.
        /// </summary>
        public double? CreatorId
        {
            get { return (double?)GetRefNullableId(CreatorIdProperty); }
            set { SetRefNullableId(CreatorIdProperty, value); }
        }

        public static readonly RefEntityProperty<Employee> CreatorProperty = P<EquipUse>.RegisterRef(e => e.Creator, CreatorIdProperty);
        public Employee Creator
        {
            get { return GetRefEntity(CreatorProperty); }
            set { SetRefEntity(CreatorProperty, value); }
        }

        [Label("发起时间")]
        public static readonly Property<DateTime?> CreatorTimeProperty = P<EquipUse>.Register(e => e.CreatorTime);
        /// <summary>
        /// Nullable, so a bill can exist without an initiation time.
        /// </summary>
        public DateTime? CreatorTime
        {
            get { return GetProperty(CreatorTimeProperty); }
            set { SetProperty(CreatorTimeProperty, value); }
        }

        // 领用部门
        [Label("领用/调拨部门")]
        public static readonly IRefIdProperty ToDepartmentIdProperty = P<EquipUse>.RegisterRefId<double>(e => e.ToDepartmentId);
        /// <summary>
        /// One field covers both the receiving and the transfer department, as its label shows.
        /// </summary>
        public double? ToDepartmentId
        {
            get { return (double?)GetRefNullableId(ToDepartmentIdProperty); }
            set { SetRefNullableId(ToDepartmentIdProperty, value); }
        }

        public static readonly RefEntityProperty<Enterprise> ToDepartmentProperty = P<EquipUse>.RegisterRef(e => e.ToDepartment, ToDepartmentIdProperty);
        public Enterprise ToDepartment
        {
            get { return GetRefEntity(ToDepartmentProperty); }
            set { SetRefEntity(ToDepartmentProperty, value); }
        }

        // 确认人
        [Label("确认人")]
        public static readonly IRefIdProperty ConfirmByIdProperty = P<EquipUse>.RegisterRefId<double>(e => e.ConfirmById);
        /// <summary>
        /// The confirmer and the confirm time below are nullable, so a bill can carry neither.
        /// </summary>
        public double? ConfirmById
        {
            get { return (double?)GetRefNullableId(ConfirmByIdProperty); }
            set { SetRefNullableId(ConfirmByIdProperty, value); }
        }

        public static readonly RefEntityProperty<Employee> ConfirmByProperty = P<EquipUse>.RegisterRef(e => e.ConfirmBy, ConfirmByIdProperty);
        public Employee ConfirmBy
        {
            get { return GetRefEntity(ConfirmByProperty); }
            set { SetRefEntity(ConfirmByProperty, value); }
        }

        // 确认时间
        [Label("确认时间")]
        public static readonly Property<DateTime?> ConfirmTimeProperty = P<EquipUse>.Register(e => e.ConfirmTime);
        public DateTime? ConfirmTime
        {
            get { return GetProperty(ConfirmTimeProperty); }
            set { SetProperty(ConfirmTimeProperty, value); }
        }

        // 备注
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<EquipUse>.Register(e => e.Remark);
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        // 设备台账
        [Label("设备台账")]
        public static readonly ListProperty<EntityList<EquipUseDetail>> DetailListProperty = P<EquipUse>.RegisterList(e => e.DetailList);
        /// <summary>
        /// There is no setter; GetLazyList loads the list on demand, so detail rows are changed
        /// through the returned list.
        /// </summary>
        public EntityList<EquipUseDetail> DetailList
        {
            get { return GetLazyList(DetailListProperty); }
        }

        [Label("使用部门父ID")]
        public static readonly Property<double?> UseDepartmentTreePIdProperty = P<EquipUse>.RegisterView(e => e.UseDepartmentTreePId, p => p.UseDepartment.TreePId);
        /// <summary>
        /// A view property on the path UseDepartment.TreePId: it has only a getter and takes its
        /// value from the referenced department.
        /// </summary>
        public double? UseDepartmentTreePId
        {
            get { return GetProperty<double?>(UseDepartmentTreePIdProperty); }
        }

        [Label("领用调拨部门父ID")]
        public static readonly Property<double?> ToDepartmentTreePIdProperty = P<EquipUse>.RegisterView(e => e.ToDepartmentTreePId, p => p.ToDepartment.TreePId);
        /// <summary>
        /// The same view pattern as UseDepartmentTreePId, but read through ToDepartment.
        /// </summary>
        public double? ToDepartmentTreePId
        {
            get { return GetProperty<double?>(ToDepartmentTreePIdProperty); }
        }

        [Label("使用车间")]
        public static readonly Property<string> UseShopNameProperty = P<EquipUse>.Register(e => e.UseShopName);
        /// <summary>
        /// Excluded from column mapping in EquipUseConfig, so this value is not written to or read
        /// from EMS_EQ_USE.
        /// </summary>
        public string UseShopName
        {
            get { return GetProperty(UseShopNameProperty); }
            set { SetProperty(UseShopNameProperty, value); }
        }

        [Label("领用/调拨车间")]
        public static readonly Property<string> ToShopNameProperty = P<EquipUse>.Register(e => e.ToShopName);
        /// <summary>
        /// Excluded from column mapping like UseShopName.
        /// </summary>
        public string ToShopName
        {
            get { return GetProperty(ToShopNameProperty); }
            set { SetProperty(ToShopNameProperty, value); }
        }
    }

    internal class EquipUseConfig : EntityConfig<EquipUse>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property first, so the two DontMapColumn
            // calls must come after it to exclude the shop names.
            Meta.MapTable("EMS_EQ_USE").MapAllProperties();
            Meta.Property(EquipUse.UseShopNameProperty).DontMapColumn();
            Meta.Property(EquipUse.ToShopNameProperty).DontMapColumn();
            Meta.EnablePhantoms();
        }
    }
}
