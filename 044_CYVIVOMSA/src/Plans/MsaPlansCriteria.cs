/*
 * Holds the filter values for a query over MSA plans and, when fetched, hands itself to
 * MsaPlanService to get the matching plans. Each filter is a managed property: a static Property,
 * IRefIdProperty or RefEntityProperty registered through P<MsaPlansCriteria>, plus an instance
 * accessor that reads and writes through the base class's GetProperty/SetProperty or
 * GetRefId/SetRefId/GetRefEntity/SetRefEntity. Callers set the properties before triggering Fetch,
 * since the service receives the whole criteria object with whatever values it holds at that
 * moment.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.Resources;
using CYVIVO.Resources.Employees;

namespace CYVIVO.MSA.Plans
{
    /// <summary>
    /// Keeps no ordinary instance fields; every filter is a registered managed property.
    /// AnalysisDimension, EquipAccountId, CreateById and PlanStartTime carry Required, while Code,
    /// Name, MsaType, No and the two reference-entity properties do not.
    /// </summary>
    [Serializable]
    [QueryEntity]
    public class MsaPlansCriteria : Criteria
    {
        #region 属性

        /// <summary>
        /// 测量系统编码
        /// </summary>
        [Label("测量系统编码")]
        public static readonly Property<string> CodeProperty =
            P<MsaPlansCriteria>.Register(e => e.Code);

        /// <summary>
        /// 测量系统编码
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 测量系统名称
        /// </summary>
        [Label("测量系统名称")]
        public static readonly Property<string> NameProperty =
            P<MsaPlansCriteria>.Register(e => e.Name);

        /// <summary>
        /// 测量系统名称
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// MSA类型
        /// </summary>
        [Label("MSA类型")]
        public static readonly Property<MsaType?> MsaTypeProperty =
            P<MsaPlansCriteria>.Register(e => e.MsaType);

        /// <summary>
        /// MSA类型
        /// </summary>
        public MsaType? MsaType
        {
            // Nullable, so the criteria can carry no MSA type at all as well as any value of the
            // enum.
            get { return GetProperty(MsaTypeProperty); }
            set { SetProperty(MsaTypeProperty, value); }
        }

        /// <summary>
        /// 计划编码
        /// </summary>		
        [Label("计划编码")]
        public static readonly Property<string> NoProperty =
            P<MsaPlansCriteria>.Register(e => e.No);

        /// <summary>
        /// 计划编码
        /// </summary>
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 分析维度
        /// </summary>		
        [Label("分析维度")]
        [Required]
        public static readonly Property<AnalysisDimension?> AnalysisDimensionProperty =
            P<MsaPlansCriteria>.Register(e => e.AnalysisDimension);

        /// <summary>
        /// 分析维度
        /// </summary>
        public AnalysisDimension? AnalysisDimension
        {
            // Nullable even though its registration is marked Required, so the property itself can
            // still hold null.
            get { return GetProperty(AnalysisDimensionProperty); }
            set { SetProperty(AnalysisDimensionProperty, value); }
        }
        /// <summary>
        /// 量具编号
        /// </summary>
        [Label("量具编号")]
        [Required]
        public static readonly IRefIdProperty EquipAccountIdProperty =
            P<MsaPlansCriteria>.RegisterRefId<double>(e => e.EquipAccountId);

        /// <summary>
        /// 量具编号
        /// </summary>
        public double EquipAccountId { get { return GetRefId(EquipAccountIdProperty); } set { SetRefId(EquipAccountIdProperty, value); } }
        /// <summary>
        /// 量具编号 参照属性
        /// </summary>
        public static readonly RefEntityProperty<EquipAccount> EquipAccountProperty =
                        P<MsaPlansCriteria>.RegisterRef(e => e.EquipAccount, EquipAccountIdProperty);

        /// <summary>
        /// 量具编号
        /// </summary>
        public EquipAccount EquipAccount
        {
            // The entity side of the same reference whose id EquipAccountId exposes;
            // EquipAccountProperty is registered against EquipAccountIdProperty, which pairs the
            // two.
            get { return GetRefEntity(EquipAccountProperty); }
            set { SetRefEntity(EquipAccountProperty, value); }
        }
        /// <summary>
        /// 创建人
        /// </summary>
        [Label("创建人")]
        [Required]
        public static readonly IRefIdProperty CreateByIdProperty =
            P<MsaPlansCriteria>.RegisterRefId<double>(e => e.CreateById);

        /// <summary>
        /// 创建人
        /// </summary>
        public double CreateById { get { return GetRefId(CreateByIdProperty); } set { SetRefId(CreateByIdProperty, value); } }
        /// <summary>
        /// 创建人 参照属性
        /// </summary>
        public static readonly RefEntityProperty<Employee> CreateByProperty =
                        P<MsaPlansCriteria>.RegisterRef(e => e.CreateBy, CreateByIdProperty);

        /// <summary>
        /// 创建人
        /// </summary>
        public Employee CreateBy
        {
            // Follows the same pairing as EquipAccount: CreateByProperty is registered with
            // CreateByIdProperty, whose id is typed double.
            get { return GetRefEntity(CreateByProperty); }
            set { SetRefEntity(CreateByProperty, value); }
        }

        /// <summary>
        /// 计划开始时间
        /// </summary>		
        [Label("计划开始时间")]
        [Required]
        public static readonly Property<DateRange> PlanStartTimeProperty =
            P<MsaPlansCriteria>.Register(e => e.PlanStartTime);

        /// <summary>
        /// 计划开始时间
        /// </summary>
        public DateRange PlanStartTime
        {
            // A DateRange rather than a single DateTime, so this filter describes a span of
            // planned start times.
            get { return GetProperty(PlanStartTimeProperty); }
            set { SetProperty(PlanStartTimeProperty, value); }
        }

        #endregion

        #region 数据访问

        /// <summary>
        /// Overrides the Criteria fetch step and returns the typed EntityList&lt;MsaPlan&gt;
        /// unchanged, as the base EntityList type the override declares.
        /// </summary>
        protected override EntityList Fetch()
        {
            // The service is resolved from AppRuntime.Service on every call, and this criteria
            // object is passed whole, so every property set on it is available to GetMsaPlanList.
            EntityList<MsaPlan> list = AppRuntime.Service.Resolve<MsaPlanService>().GetMsaPlanList(this);

            return list;
        }

        #endregion
    }
}
