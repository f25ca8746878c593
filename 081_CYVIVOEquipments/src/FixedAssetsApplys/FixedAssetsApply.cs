/*
 * Defines the fixed-asset application record as a root entity whose values are held in registered
 * managed properties, not backing fields. Each static Property or IRefIdProperty field is
 * registered once through P<FixedAssetsApply>. The matching instance property only forwards to
 * GetProperty/SetProperty or GetRefId/SetRefId with that key. Links to employees and enterprises
 * come in pairs: a numeric id property, and an entity property registered against it. The record
 * covers the applicant, the asset, the transfer-out and transfer-in sides, and a lazily read list
 * of equipment detail lines.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.Configs;
using CYVIVO.Resources.Employees;

namespace CYVIVO.Equipments.FixedAssetsApplys
{
    /// <summary>
    /// 固定资产申请
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [EntityWithConfig(typeof(NoConfig), "固定资产申请单号配置项", "固定资产申请单号配置规则")]
    [Label("固定资产申请")]
    public class FixedAssetsApply : DataEntity
    {
        /// <summary>
        /// 申请单号
        /// </summary>
        [Required]
        [Label("申请单号")]
        public static readonly Property<string> NoProperty = P<FixedAssetsApply>.Register(e => e.No);
        /// <summary>
        /// Stored under NoProperty, which the entity config names in its NotDuplicateRule, so two
        /// records sharing the same No fail validation.
        /// </summary>
        public string No
        {
            get { return base.GetProperty(NoProperty); }
            set { this.SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Required]
        [Label("状态")]
        public static readonly Property<StateEnum> StateProperty = P<FixedAssetsApply>.Register(e => e.State);
        /// <summary>
        /// State is a non-nullable enum, so it always holds some StateEnum value; there is no null
        /// to test for an unset state.
        /// </summary>
        public StateEnum State
        {
            get { return base.GetProperty(StateProperty); }
            set { this.SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// 申请人
        /// </summary>
        [Required]
        [Label("申请人")]
        public static readonly IRefIdProperty ApplicantIdProperty = P<FixedAssetsApply>.RegisterRefId(e => e.ApplicantId, ReferenceType.Normal);
        /// <summary>
        /// Reference ids are doubles here. The cast to non-nullable double treats this reference as
        /// always present, unlike the transfer references below, which cast to double?.
        /// </summary>
        public double ApplicantId
        {
            get { return (double)GetRefId(ApplicantIdProperty); }
            set { SetRefId(ApplicantIdProperty, value); }
        }

        /// <summary>
        /// Registered against ApplicantIdProperty, so Applicant and ApplicantId are two views of
        /// one reference: the id picks the Employee, and this property reads or assigns that
        /// entity.
        /// </summary>
        public static readonly RefEntityProperty<Employee> ApplicantProperty = P<FixedAssetsApply>.RegisterRef(e => e.Applicant, ApplicantIdProperty);
        public Employee Applicant
        {
            get { return base.GetRefEntity(ApplicantProperty); }
            set { this.SetRefEntity(ApplicantProperty, value); }
        }

        /// <summary>
        /// 申请部门
        /// </summary>
        [Required]
        [Label("申请部门")]
        public static readonly IRefIdProperty ApplicantDeptIdProperty = P<FixedAssetsApply>.RegisterRefId(e => e.ApplicantDeptId, ReferenceType.Normal);
        /// <summary>
        /// Same double-id pattern as ApplicantId, but pointing at an Enterprise record for the
        /// applicant's department.
        /// </summary>
        public double ApplicantDeptId
        {
            get { return (double)GetRefId(ApplicantDeptIdProperty); }
            set { SetRefId(ApplicantDeptIdProperty, value); }
        }

        public static readonly RefEntityProperty<Enterprise> ApplicantDeptProperty = P<FixedAssetsApply>.RegisterRef(e => e.ApplicantDept, ApplicantDeptIdProperty);
        /// <summary>
        /// Tied to ApplicantDeptIdProperty the same way Applicant is tied to its id, so assigning
        /// either side changes the one reference.
        /// </summary>
        public Enterprise ApplicantDept
        {
            get { return base.GetRefEntity(ApplicantDeptProperty); }
            set { this.SetRefEntity(ApplicantDeptProperty, value); }
        }

        /// <summary>
        /// 申请日期
        /// </summary>
        [Required]
        [Label("申请日期")]
        public static readonly Property<DateTime> ApplicantDateProperty = P<FixedAssetsApply>.Register(e => e.ApplicantDate);
        /// <summary>
        /// DateTime, not DateTime?, so the value can never be null; the config still backs it with
        /// an explicit RequiredRule.
        /// </summary>
        public DateTime ApplicantDate
        {
            get { return base.GetProperty(ApplicantDateProperty); }
            set { this.SetProperty(ApplicantDateProperty, value); }
        }

        /// <summary>
        /// 资产类型
        /// </summary>
        [Required]
        [Label("资产类型")]
        public static readonly Property<AssetsTypeEnum> AssetsTypeProperty = P<FixedAssetsApply>.Register(e => e.AssetsType);
        public AssetsTypeEnum AssetsType
        {
            get { return base.GetProperty(AssetsTypeProperty); }
            set { this.SetProperty(AssetsTypeProperty, value); }
        }

        /// <summary>
        /// 资产编码
        /// </summary>
        [Required]
        [Label("资产编码")]
        public static readonly Property<string> AssetsCodeProperty = P<FixedAssetsApply>.Register(e => e.AssetsCode);
        /// <summary>
        /// One of three fields the config backs with an explicit RequiredRule, together with
        /// ApplicantDate and AllocateDate.
        /// </summary>
        public string AssetsCode
        {
            get { return base.GetProperty(AssetsCodeProperty); }
            set { this.SetProperty(AssetsCodeProperty, value); }
        }

        /// <summary>
        /// 资产名称
        /// </summary>
        [Required]
        [Label("资产名称")]
        public static readonly Property<string> AssetsNameProperty = P<FixedAssetsApply>.Register(e => e.AssetsName);
        public string AssetsName
        {
            get { return base.GetProperty(AssetsNameProperty); }
            set { this.SetProperty(AssetsNameProperty, value); }
        }

        /// <summary>
        /// 购入日期
        /// </summary>
        [Label("购入日期")]
        public static readonly Property<DateTime?> BuyDateProperty = P<FixedAssetsApply>.Register(e => e.BuyDate);
        /// <summary>
        /// Nullable, and the only date on the entity without [Required], so null means no purchase
        /// date was entered.
        /// </summary>
        public DateTime? BuyDate
        {
            get { return base.GetProperty(BuyDateProperty); }
            set { this.SetProperty(BuyDateProperty, value); }
        }

        /// <summary>
        /// 调拨日期
        /// </summary>
        [Required]
        [Label("调拨日期")]
        public static readonly Property<DateTime> AllocateDateProperty = P<FixedAssetsApply>.Register(e => e.AllocateDate);
        /// <summary>
        /// Non-nullable and given a RequiredRule in the config, like ApplicantDate, while BuyDate
        /// stays optional.
        /// </summary>
        public DateTime AllocateDate
        {
            get { return base.GetProperty(AllocateDateProperty); }
            set { this.SetProperty(AllocateDateProperty, value); }
        }

        /// <summary>
        /// 资产残值(RMB)
        /// </summary>
        [Label("资产残值(RMB)")]
        public static readonly Property<decimal?> RmbValueProperty = P<FixedAssetsApply>.Register(e => e.RmbValue);
        /// <summary>
        /// decimal? lets a missing residual value stay null instead of reading as 0.
        /// </summary>
        public decimal? RmbValue
        {
            get { return base.GetProperty(RmbValueProperty); }
            set { this.SetProperty(RmbValueProperty, value); }
        }

        /// <summary>
        /// 调出工厂
        /// </summary>
        [Label("调出工厂")]
        public static readonly IRefIdProperty OutFactoryIdProperty = P<FixedAssetsApply>.RegisterRefId(e => e.OutFactoryId, ReferenceType.Normal);
        /// <summary>
        /// None of the transfer-out fields (factory, department, keeper, address) carry [Required].
        /// Each of their ids is therefore a double?, and null means the reference is not set.
        /// </summary>
        public double? OutFactoryId
        {
            get { return (double?)GetRefId(OutFactoryIdProperty); }
            set { SetRefId(OutFactoryIdProperty, value); }
        }

        /// <summary>
        /// The factory is typed as Enterprise, the same as the departments, so factories and
        /// departments differ only in which property holds them.
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> OutFactoryProperty = P<FixedAssetsApply>.RegisterRef(e => e.OutFactory, OutFactoryIdProperty);
        public Enterprise OutFactory
        {
            get { return base.GetRefEntity(OutFactoryProperty); }
            set { this.SetRefEntity(OutFactoryProperty, value); }
        }

        /// <summary>
        /// 调出部门
        /// </summary>
        [Label("调出部门")]
        public static readonly IRefIdProperty OutDeptIdProperty = P<FixedAssetsApply>.RegisterRefId(e => e.OutDeptId, ReferenceType.Normal);
        public double? OutDeptId
        {
            get { return (double?)GetRefId(OutDeptIdProperty); }
            set { SetRefId(OutDeptIdProperty, value); }
        }

        public static readonly RefEntityProperty<Enterprise> OutDeptProperty = P<FixedAssetsApply>.RegisterRef(e => e.OutDept, OutDeptIdProperty);
        public Enterprise OutDept
        {
            get { return base.GetRefEntity(OutDeptProperty); }
            set { this.SetRefEntity(OutDeptProperty, value); }
        }

        /// <summary>
        /// 调出部门资产管理员
        /// </summary>
        [Label("调出部门资产管理员")]
        public static readonly IRefIdProperty OutDeptUserIdProperty = P<FixedAssetsApply>.RegisterRefId(e => e.OutDeptUserId, ReferenceType.Normal);
        /// <summary>
        /// Points at an Employee, unlike the Enterprise-typed factory and department ids beside it.
        /// </summary>
        public double? OutDeptUserId
        {
            get { return (double?)GetRefId(OutDeptUserIdProperty); }
            set { SetRefId(OutDeptUserIdProperty, value); }
        }

        /// <summary>
        /// Registered against OutDeptUserIdProperty, so clearing the id also leaves this Employee
        /// reference empty.
        /// </summary>
        public static readonly RefEntityProperty<Employee> OutDeptUserProperty = P<FixedAssetsApply>.RegisterRef(e => e.OutDeptUser, OutDeptUserIdProperty);
        public Employee OutDeptUser
        {
            get { return base.GetRefEntity(OutDeptUserProperty); }
            set { this.SetRefEntity(OutDeptUserProperty, value); }
        }

        /// <summary>
        /// 调出地点
        /// </summary>
        [Label("调出地点")]
        public static readonly Property<string> OutAddressProperty = P<FixedAssetsApply>.Register(e => e.OutAddress);
        public string OutAddress
        {
            get { return base.GetProperty(OutAddressProperty); }
            set { this.SetProperty(OutAddressProperty, value); }
        }

        /// <summary>
        /// 调入工厂
        /// </summary>
        [Label("调入工厂")]
        public static readonly IRefIdProperty InFactoryIdProperty = P<FixedAssetsApply>.RegisterRefId(e => e.InFactoryId, ReferenceType.Normal);
        /// <summary>
        /// The transfer-in side mirrors the transfer-out fields one for one, with the same optional
        /// double? ids and Enterprise or Employee targets.
        /// </summary>
        public double? InFactoryId
        {
            get { return (double?)GetRefId(InFactoryIdProperty); }
            set { SetRefId(InFactoryIdProperty, value); }
        }

        public static readonly RefEntityProperty<Enterprise> InFactoryProperty = P<FixedAssetsApply>.RegisterRef(e => e.InFactory, InFactoryIdProperty);
        public Enterprise InFactory
        {
            get { return base.GetRefEntity(InFactoryProperty); }
            set { this.SetRefEntity(InFactoryProperty, value); }
        }

        /// <summary>
        /// 调入部门
        /// </summary>
        [Label("调入部门")]
        public static readonly IRefIdProperty InDeptIdProperty = P<FixedAssetsApply>.RegisterRefId(e => e.InDeptId, ReferenceType.Normal);
        /// <summary>
        /// Optional like OutDeptId; an in-department may be set without an in-factory, as nothing
        /// here links the two.
        /// </summary>
        public double? InDeptId
        {
            get { return (double?)GetRefId(InDeptIdProperty); }
            set { SetRefId(InDeptIdProperty, value); }
        }

        public static readonly RefEntityProperty<Enterprise> InDeptProperty = P<FixedAssetsApply>.RegisterRef(e => e.InDept, InDeptIdProperty);
        public Enterprise InDept
        {
            get { return base.GetRefEntity(InDeptProperty); }
            set { this.SetRefEntity(InDeptProperty, value); }
        }

        /// <summary>
        /// 调入部门资产管理员
        /// </summary>
        [Label("调入部门资产管理员")]
        public static readonly IRefIdProperty InDeptUserIdProperty = P<FixedAssetsApply>.RegisterRefId(e => e.InDeptUserId, ReferenceType.Normal);
        public double? InDeptUserId
        {
            get { return (double?)GetRefId(InDeptUserIdProperty); }
            set { SetRefId(InDeptUserIdProperty, value); }
        }

        /// <summary>
        /// Registered against InDeptUserIdProperty, so this Employee and that id always describe
        /// the same reference.
        /// </summary>
        public static readonly RefEntityProperty<Employee> InDeptUserProperty = P<FixedAssetsApply>.RegisterRef(e => e.InDeptUser, InDeptUserIdProperty);
        public Employee InDeptUser
        {
            get { return base.GetRefEntity(InDeptUserProperty); }
            set { this.SetRefEntity(InDeptUserProperty, value); }
        }

        /// <summary>
        /// 调入地点
        /// </summary>
        [Label("调入地点")]
        public static readonly Property<string> InAddressProperty = P<FixedAssetsApply>.Register(e => e.InAddress);
        public string InAddress
        {
            get { return base.GetProperty(InAddressProperty); }
            set { this.SetProperty(InAddressProperty, value); }
        }

        /// <summary>
        /// 原因及依据
        /// </summary>
        [Label("原因及依据")]
        public static readonly Property<string> ApplyReasonProperty = P<FixedAssetsApply>.Register(e => e.ApplyReason);
        /// <summary>
        /// The config gives this column a length of 500, the only explicit column length set for
        /// this entity.
        /// </summary>
        public string ApplyReason
        {
            get { return base.GetProperty(ApplyReasonProperty); }
            set { this.SetProperty(ApplyReasonProperty, value); }
        }

        /// <summary>
        /// OaNo
        /// </summary>
        [Label("OaNo")]
        public static readonly Property<string> OaNoProperty = P<FixedAssetsApply>.Register(e => e.OaNo);
        /// <summary>
        /// Optional text field; the config attaches no rule to it.
        /// </summary>
        public string OaNo
        {
            get { return base.GetProperty(OaNoProperty); }
            set { this.SetProperty(OaNoProperty, value); }
        }

        /// <summary>
        /// 设备清单
        /// </summary>
        [Label("设备清单")]
        public static readonly ListProperty<EntityList<EquipApplyDetail>> EquipApplyDetailListProperty = P<FixedAssetsApply>.RegisterList(e => e.EquipApplyDetailList);
        /// <summary>
        /// Has only a getter, so callers add or remove EquipApplyDetail items on the returned list
        /// instead of replacing it.
        /// </summary>
        public EntityList<EquipApplyDetail> EquipApplyDetailList
        {
            // GetLazyList reads the child list through EquipApplyDetailListProperty, so the
            // details are fetched when the list is first used, not with the parent record.
            get { return GetLazyList(EquipApplyDetailListProperty); }
        }

    }
}
