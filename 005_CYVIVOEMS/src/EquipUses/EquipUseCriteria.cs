/*
 * Holds the filter values for a query over equipment use records and runs that query. Each filter
 * is a property registered with the framework. Some are plain values: the number, the type and the
 * state. Two are date ranges, for creation and confirmation time. The rest are reference pairs,
 * where a nullable id property and an entity property registered against it describe the same
 * department or employee. Fetch resolves EquipUseController from the application's service
 * container and passes this whole object to its CriteriaEquipUse method, whose list is the query
 * result.
 */
using System;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Equipments.Enums;
using CYVIVO.Resources.Employees;
using CYVIVO.Services;

namespace CYVIVO.EMS.EquipUses
{
    /// <summary>
    /// The attributes register the class as a serializable query entity. The Criteria base supplies
    /// the GetProperty and SetProperty storage that every accessor below reads and writes through
    /// its static Property key.
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("设备使用管理查询实体")]
    public class EquipUseCriteria : Criteria
    {
        [Label("单号")]
        public static readonly Property<string> NoProperty =
 P<EquipUseCriteria>.Register(e => e.No);
        public string No
        {
            get
            {
                return GetProperty(NoProperty);
            }
            set { SetProperty(NoProperty, value); }
        }
        /// <summary>
        /// Type and State are nullable enums, so a criteria can hold no choice for them, unlike the
        /// non-nullable type and state that EquipUseDetail views.
        /// </summary>
        [Label("类型")]
        public static readonly Property<EquipUseType?> TypeProperty =
 P<EquipUseCriteria>.Register(e => e.Type);
        public EquipUseType? Type
        {
            get
            {
                return GetProperty(TypeProperty);
            }
            set { SetProperty(TypeProperty, value); }
        }
        [Label("状态")]
        public static readonly Property<EquipUseState?> StateProperty =
 P<EquipUseCriteria>.Register(e => e.State);
        public EquipUseState? State
        {
            get
            {
                return GetProperty(StateProperty);
            }
            set { SetProperty(StateProperty, value); }
        }
        /// <summary>
        /// The id is registered as a double reference but exposed as double?. GetRefNullableId
        /// returns an object that this getter casts, so only a boxed double or null can be read
        /// back.
        /// </summary>
        [Label("管理部门")]
        public static readonly IRefIdProperty ManageDepartmentIdProperty =
 P<EquipUseCriteria>.RegisterRefId<double>(e => e.ManageDepartmentId);
        public double? ManageDepartmentId
        {
            get
            {
	            return (double?)GetRefNullableId(ManageDepartmentIdProperty);
            }
            set
            {
		        SetRefNullableId(ManageDepartmentIdProperty, value);
            }
        }
        /// <summary>
        /// The entity side of the managing department pair is registered with
        /// ManageDepartmentIdProperty as its id, so both properties describe one reference.
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> ManageDepartmentProperty =
 P<EquipUseCriteria>.RegisterRef(e => e.ManageDepartment, ManageDepartmentIdProperty);
        public Enterprise ManageDepartment
        {
            get { return GetRefEntity(ManageDepartmentProperty); }
            set { SetRefEntity(ManageDepartmentProperty, value); }
        }
        /// <summary>
        /// Same nullable id and entity pairing as the managing department, here for the using
        /// department.
        /// </summary>
        [Label("使用部门")]
        public static readonly IRefIdProperty UseDepartmentIdProperty =
 P<EquipUseCriteria>.RegisterRefId<double>(e => e.UseDepartmentId);
        public double? UseDepartmentId
        {
            get
            {
	            return (double?)GetRefNullableId(UseDepartmentIdProperty);
            }
            set
            {
		        SetRefNullableId(UseDepartmentIdProperty, value);
            }
        }
        public static readonly RefEntityProperty<Enterprise> UseDepartmentProperty =
 P<EquipUseCriteria>.RegisterRef(e => e.UseDepartment, UseDepartmentIdProperty);
        public Enterprise UseDepartment
        {
            get { return GetRefEntity(UseDepartmentProperty); }
            set { SetRefEntity(UseDepartmentProperty, value); }
        }
        /// <summary>
        /// The creator filter pairs a nullable id with an Employee entity rather than an
        /// Enterprise.
        /// </summary>
        [Label("发起人")]
        public static readonly IRefIdProperty CreatorIdProperty =
 P<EquipUseCriteria>.RegisterRefId<double>(e => e.CreatorId);
        public double? CreatorId
        {
            get
            {
	            return (double?)GetRefNullableId(CreatorIdProperty);
            }
            set
            {
		        SetRefNullableId(CreatorIdProperty, value);
            }
        }
        public static readonly RefEntityProperty<Employee> CreatorProperty =
 P<EquipUseCriteria>.RegisterRef(e => e.Creator, CreatorIdProperty);
        public Employee Creator
        {
            get { return GetRefEntity(CreatorProperty); }
            set { SetRefEntity(CreatorProperty, value); }
        }
        /// <summary>
        /// DateRange holds a span, so creation time is filtered by interval rather than by a single
        /// moment.
        /// </summary>
        [Label("发起时间")]
        public static readonly Property<DateRange> CreatorTimeProperty =
 P<EquipUseCriteria>.Register(e => e.CreatorTime);
        public DateRange CreatorTime
        {
            get
            {
                return GetProperty(CreatorTimeProperty);
            }
            set { SetProperty(CreatorTimeProperty, value); }
        }
        /// <summary>
        /// The target department filter uses the same id and entity pairing, backed by
        /// ToDepartmentIdProperty.
        /// </summary>
        [Label("领用/调拨部门")]
        public static readonly IRefIdProperty ToDepartmentIdProperty =
 P<EquipUseCriteria>.RegisterRefId<double>(e => e.ToDepartmentId);
        public double? ToDepartmentId
        {
            get
            {
	            return (double?)GetRefNullableId(ToDepartmentIdProperty);
            }
            set
            {
		        SetRefNullableId(ToDepartmentIdProperty, value);
            }
        }
        public static readonly RefEntityProperty<Enterprise> ToDepartmentProperty =
 P<EquipUseCriteria>.RegisterRef(e => e.ToDepartment, ToDepartmentIdProperty);
        public Enterprise ToDepartment
        {
            get { return GetRefEntity(ToDepartmentProperty); }
            set { SetRefEntity(ToDepartmentProperty, value); }
        }
        /// <summary>
        /// The confirmer filter pairs a nullable id with an Employee entity, like the creator
        /// filter.
        /// </summary>
        [Label("确认人")]
        public static readonly IRefIdProperty ConfirmByIdProperty =
 P<EquipUseCriteria>.RegisterRefId<double>(e => e.ConfirmById);
        public double? ConfirmById
        {
            get
            {
	            return (double?)GetRefNullableId(ConfirmByIdProperty);
            }
            set
            {
		        SetRefNullableId(ConfirmByIdProperty, value);
            }
        }
        public static readonly RefEntityProperty<Employee> ConfirmByProperty =
 P<EquipUseCriteria>.RegisterRef(e => e.ConfirmBy, ConfirmByIdProperty);
        public Employee ConfirmBy
        {
            get { return GetRefEntity(ConfirmByProperty); }
            set { SetRefEntity(ConfirmByProperty, value); }
        }
        /// <summary>
        /// A span for confirmation time, stored like CreatorTime.
        /// </summary>
        [Label("确认时间")]
        public static readonly Property<DateRange> ConfirmTimeProperty =
 P<EquipUseCriteria>.Register(e => e.ConfirmTime);
        public DateRange ConfirmTime
        {
            get
            {
                return GetProperty(ConfirmTimeProperty);
            }
            set { SetProperty(ConfirmTimeProperty, value); }
        }

        /// <summary>
        /// Overrides the Criteria base's fetch step. The controller is resolved on each call, so
        /// the service container decides which instance serves it. The criteria is passed as is,
        /// including any filters left empty.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<EquipUseController>().CriteriaEquipUse(this);
        }
    }
}
