/*
 * Holds the search conditions for charge tasks: a task number, a status, a product line and three
 * employee roles (issuer, canceller and item manager). Each reference is kept as an id property
 * plus an entity property registered on that id. Values are stored through the Criteria base's
 * managed-property accessors rather than in fields. When the base asks for data, Fetch hands the
 * whole object to ChargeTaskController.GetChargeTasks, so whatever the controller reads from these
 * properties decides the result list.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.WipResources;
using CYVIVO.Services;
using System;

namespace CYVIVO.Inventory.Onhands
{
    [Serializable]
    [QueryEntity]
    public class ChargeTaskCriteria : Criteria
    {
        #region 属性

        /// <summary>
        ///   <para>任务单号</para>
        /// </summary>
        [Label("任务单号")]
        public static readonly Property<string> NoProperty = P<ChargeTaskCriteria>.Register(e => e.No);
        public string No
        {
            get => GetProperty(NoProperty);
            set => SetProperty(NoProperty, value);
        }

        /// <summary>
        ///   标识<see cref="WipResource"/>
        /// </summary>
        [Label("产线")]
        public static readonly IRefIdProperty WipResourceIdProperty = P<ChargeTaskCriteria>.RegisterRefId(e => e.WipResourceId, ReferenceType.Entity);
        /// <summary>
        /// Unlike the three employee ids below, the product line id is a plain double read with
        /// GetRefId, so it has no null state in this criteria.
        /// </summary>
        public double WipResourceId
        {
            get => GetRefId(WipResourceIdProperty);
            set => SetRefId(WipResourceIdProperty, value);
        }
        /// <summary>
        /// Registered on WipResourceIdProperty, so this entity and the id above describe one
        /// reference, and GetRefEntity/SetRefEntity work through that pairing.
        /// </summary>
        public static readonly RefEntityProperty<WipResource> WipResourceProperty = P<ChargeTaskCriteria>.RegisterRef(e => e.WipResource, WipResourceIdProperty);
        public WipResource WipResource
        {
            get => GetRefEntity(WipResourceProperty);
            set => SetRefEntity(WipResourceProperty, value);
        }

        /// <summary>
        ///   <para>单据状态</para>
        /// </summary>
        [Label("单据状态")]
        public static readonly Property<ChargeTaskStatus?> StatusProperty = P<ChargeTaskCriteria>.Register(e => e.Status);
        /// <summary>
        /// Nullable here, while ChargeTaskDetail.Status is not, so the criteria can hold no status
        /// at all.
        /// </summary>
        public ChargeTaskStatus? Status
        {
            get => GetProperty(StatusProperty);
            set => SetProperty(StatusProperty, value);
        }

        /// <summary>
        ///   标识<see cref="Employee"/>
        /// </summary>
        [Label("下达人")]
        public static readonly IRefIdProperty IssuerIdProperty = P<ChargeTaskCriteria>.RegisterRefId(e => e.IssuerId, ReferenceType.Entity);
        /// <summary>
        /// Nullable id read with GetRefNullableId. IssuerId, CancellerId and ItemManagerId all
        /// follow this form, and each has an Employee entity property registered on it.
        /// </summary>
        public double? IssuerId
        {
            get => GetRefNullableId(IssuerIdProperty);
            set => SetRefNullableId(IssuerIdProperty, value);
        }
        public static readonly RefEntityProperty<Employee> IssuerProperty = P<ChargeTaskCriteria>.RegisterRef(e => e.Issuer, IssuerIdProperty);
        public Employee Issuer
        {
            get => GetRefEntity(IssuerProperty);
            set => SetRefEntity(IssuerProperty, value);
        }
        /// <summary>
        ///   标识<see cref="Employee"/>
        /// </summary>
        [Label("取消人")]
        public static readonly IRefIdProperty CancellerIdProperty = P<ChargeTaskCriteria>.RegisterRefId(e => e.CancellerId, ReferenceType.Entity);
        public double? CancellerId
        {
            get => GetRefNullableId(CancellerIdProperty);
            set => SetRefNullableId(CancellerIdProperty, value);
        }
        public static readonly RefEntityProperty<Employee> CancellerProperty = P<ChargeTaskCriteria>.RegisterRef(e => e.Canceller, CancellerIdProperty);
        public Employee Canceller
        {
            get => GetRefEntity(CancellerProperty);
            set => SetRefEntity(CancellerProperty, value);
        }

        /// <summary>
        ///   标识<see cref="Employee"/>
        /// </summary>
        [Label("物料负责人")]
        public static readonly IRefIdProperty ItemManagerIdProperty = P<ChargeTaskCriteria>.RegisterRefId(e => e.ItemManagerId, ReferenceType.Entity);
        public double? ItemManagerId
        {
            get => GetRefNullableId(ItemManagerIdProperty);
            set => SetRefNullableId(ItemManagerIdProperty, value);
        }
        public static readonly RefEntityProperty<Employee> ItemManagerProperty = P<ChargeTaskCriteria>.RegisterRef(e => e.ItemManager, ItemManagerIdProperty);
        public Employee ItemManager
        {
            get => GetRefEntity(ItemManagerProperty);
            set => SetRefEntity(ItemManagerProperty, value);
        }
        #endregion 属性

        #region 构造函数
        /// <summary>
        /// The constructor sets nothing, so every condition comes from the property setters after
        /// creation.
        /// </summary>
        public ChargeTaskCriteria() { }
        #endregion 构造函数

        #region 数据获取

        /// <summary>
        /// The Criteria base calls this to load results. It resolves ChargeTaskController from
        /// AppRuntime.Service on each call and passes this object, so the query sees the property
        /// values as they stand at that moment.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<ChargeTaskController>().GetChargeTasks(this);
        }
        #endregion 数据获取
    }
}
