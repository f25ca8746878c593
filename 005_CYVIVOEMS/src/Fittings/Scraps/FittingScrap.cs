/*
 * Models a fitting scrap document and maps it to the EMS_FITTING_SCRAP table. The root
 * FittingScrap holds header values such as the document number, scrap type and bill state. It also
 * holds two child lists, the scrap details and the approval flow entries, and two references, to a
 * department and an applicant employee. Each reference is a pair: a double id property, plus an
 * entity property registered on top of that id. DepartmentName is a view property read from
 * Department.Name. Through its attributes, the class names FittingScrapCriteria for condition
 * queries and FittingScrapNoConfig as an attached configuration.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.EMS.Fittings.Configs;
using CYVIVO.EMS.Fittings.Repairs;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.Employees;
using System;

namespace CYVIVO.EMS.Fittings.Scraps
{
    /// <summary>
    /// 配件报废管理
    /// </summary>
    [RootEntity]
    [Serializable]
    [ConditionQueryType(typeof(FittingScrapCriteria))]
    [EntityWithConfig(typeof(EMS.Fittings.Configs.FittingScrapNoConfig))]
    [Label("配件报废管理")]
    public class FittingScrap : DataEntity
    {
        /// <summary>
        /// 报废单据号
        /// </summary>
        [Label("报废单据号")]
        [Required]
        [NotDuplicate]
        public static readonly Property<string> ScarpDocumentNoProperty = P<FittingScrap>.Register<string>(e => e.ScarpDocumentNo);
        /// <summary>
        /// 报废单据号           
        /// </summary>           
        public string ScarpDocumentNo
        {
            // ScarpDocumentNoProperty carries Required and NotDuplicate, so the document number
            // must be present and unique. Keep the property name's spelling as it is, because the
            // registration lambda binds to it.
            get { return GetProperty(ScarpDocumentNoProperty); }
            set { SetProperty(ScarpDocumentNoProperty, value); }
        }
        /// <summary>
        /// OA流程编号
        /// </summary>
        [Label("OA流程编号")]
        public static readonly Property<string> OAFlowNoProperty = P<FittingScrap>.Register<string>(e => e.OAFlowNo);
        /// <summary>
        /// OA流程编号
        /// </summary>           
        public string OAFlowNo
        {
            get { return GetProperty(OAFlowNoProperty); }
            set { SetProperty(OAFlowNoProperty, value); }
        }
        #region 子集: 报废明细
        /// <summary>
        /// The child detail list is declared with RegisterList and exposed without a setter.
        /// Callers change the EntityList returned by GetLazyList in place instead of assigning a
        /// new list.
        /// </summary>
        public static readonly ListProperty<CYVIVO.Domain.EntityList<FittingScrapDetail>> FittingScrapDetailListProperty =
            P<FittingScrap>.RegisterList<CYVIVO.Domain.EntityList<FittingScrapDetail>>(e => e.FittingScrapDetailList);
        public CYVIVO.Domain.EntityList<FittingScrapDetail> FittingScrapDetailList
        {
            get { return GetLazyList(FittingScrapDetailListProperty); }
        }
        #endregion
        /// <summary>
        /// 配件报废类型
        /// </summary>
        [Label("配件报废类型")]
        [Required]
        public static readonly Property<FittingScrapType> FittingScrapTypeProperty = P<FittingScrap>.Register<FittingScrapType>(e => e.FittingScrapType);
        /// <summary>
        /// 配件报废类型           
        /// </summary>           
        public FittingScrapType FittingScrapType
        {
            // FittingScrapTypeProperty is marked Required, so a scrap document needs a scrap type
            // set.
            get { return GetProperty(FittingScrapTypeProperty); }
            set { SetProperty(FittingScrapTypeProperty, value); }
        }
        /// <summary>
        /// 单据状态
        /// </summary>
        [Label("单据状态")]
        public static readonly Property<BillState> BillStateProperty = P<FittingScrap>.Register<BillState>(e => e.BillState);
        /// <summary>
        /// 单据状态           
        /// </summary>           
        public BillState BillState
        {
            get { return GetProperty(BillStateProperty); }
            set { SetProperty(BillStateProperty, value); }
        }
        #region 子集: 审批流程
        /// <summary>
        /// The approval flow entries form a second child list, registered the same way as the
        /// detail list and also read through GetLazyList with no setter.
        /// </summary>
        public static readonly ListProperty<EntityList<FittingScrapFlow>> FittingScrapFlowListProperty = P<FittingScrap>.RegisterList<EntityList<FittingScrapFlow>>(e => e.FittingScrapFlowList);
        public EntityList<FittingScrapFlow> FittingScrapFlowList
        {
            get { return GetLazyList(FittingScrapFlowListProperty); }
        }
        #endregion
        /// <summary>
        /// 申请部门
        /// </summary>
        [Label("申请部门")]
        public static readonly IRefIdProperty DepartmentIdProperty = P<FittingScrap>.RegisterRefId<double>(e => e.DepartmentId);
       
        /// <summary>
        /// DepartmentId casts the result of GetRefId to double, so the registered id type
        /// (RegisterRefId&lt;double&gt;) and this cast must stay the same type.
        /// </summary>
        public double DepartmentId
        {
            get { return ((double)(GetRefId(FittingScrap.DepartmentIdProperty))); }
            set { SetRefId(FittingScrap.DepartmentIdProperty, value); }
        }
        
        /// <summary>
        /// DepartmentProperty is registered with DepartmentIdProperty as its id. Static field
        /// initializers run in textual order, so this line must stay below the DepartmentIdProperty
        /// declaration, or the registration would receive null.
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> DepartmentProperty = P<FittingScrap>.RegisterRef<Enterprise>(e => e.Department, DepartmentIdProperty);
        
        public CYVIVO.Resources.Enterprises.Enterprise Department
        {
            get { return GetRefEntity<CYVIVO.Resources.Enterprises.Enterprise>(DepartmentProperty); }
            set { SetRefEntity(DepartmentProperty, value); }
        }
        /// <summary>
        /// 申请人
        /// </summary>
        [Label("申请人")]
        public static readonly IRefIdProperty EmployeeIdProperty = P<FittingScrap>.RegisterRefId<double>(e => e.EmployeeId);
        
        /// <summary>
        /// EmployeeId follows the same pattern as DepartmentId, casting the result of GetRefId for
        /// EmployeeIdProperty to double.
        /// </summary>
        public double EmployeeId
        {
            get { return ((double)(GetRefId(FittingScrap.EmployeeIdProperty))); }
            set { SetRefId(FittingScrap.EmployeeIdProperty, value); }
        }
        
        /// <summary>
        /// EmployeeProperty depends on EmployeeIdProperty having been initialized first, so the two
        /// declarations must keep this order.
        /// </summary>
        public static readonly RefEntityProperty<Employee> EmployeeProperty = P<FittingScrap>.RegisterRef<Employee>(e => e.Employee, EmployeeIdProperty);
        
        public CYVIVO.Resources.Employees.Employee Employee
        {
            get { return GetRefEntity<CYVIVO.Resources.Employees.Employee>(EmployeeProperty); }
            set { SetRefEntity(EmployeeProperty, value); }
        }
        /// <summary>
        /// 是否发起流程
        /// </summary>
        [Label("是否发起流程")]
        public static readonly Property<YesNo> IsStartFlowProperty = P<FittingScrap>.Register<YesNo>(e => e.IsStartFlow);
        /// <summary>
        /// 是否发起流程           
        /// </summary>           
        public YesNo IsStartFlow
        {
            // IsStartFlow uses the YesNo type, not bool, so it is compared against YesNo values.
            get { return GetProperty(IsStartFlowProperty); }
            set { SetProperty(IsStartFlowProperty, value); }
        }
        /// <summary>
        /// 申请部门部门名称
        /// </summary>
        [Label("申请部门部门名称")]
        public static readonly Property<string> DepartmentNameProperty = P<FittingScrap>.RegisterView<string>(e => e.DepartmentName, p => p.Department.Name);
        /// <summary>
        /// 申请部门部门名称           
        /// </summary>           
        public string DepartmentName
        {
            // DepartmentName is registered through RegisterView with the path p.Department.Name,
            // so its value follows the Department reference. Unlike the view properties of the
            // stock entity, it also has a setter.
            get { return GetProperty(DepartmentNameProperty); }
            set { SetProperty(DepartmentNameProperty, value); }
        }
    }

    /// <summary>
    /// 配件报废管理 配置类
    /// 为FittingScrap实体配置其字段和元数据
    /// </summary>
    class FittingScrapConfig : EntityConfig<FittingScrap>
    {
        protected override void ConfigMeta()
        {
            // The scrap header is mapped to EMS_FITTING_SCRAP with all registered properties, the
            // same mapping pattern as the fitting list entity.
            Meta.MapTable("EMS_FITTING_SCRAP")
                        .MapAllProperties()
                        .EnablePhantoms();
        }
    }
}
