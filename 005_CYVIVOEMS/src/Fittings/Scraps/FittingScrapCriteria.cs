/*
 * Holds the search filters for fitting scrap records and, when fetched, passes itself to
 * FittingController.QueryFittingScrapData to get the matching list. Each filter is a managed
 * property registered on the class, so values sit in the framework's property store and are read
 * back through these getters. The department filter is kept both as a nullable id and as an
 * Enterprise reference bound to that id. Callers set the filters first and then trigger Fetch,
 * since Fetch hands over this object as it stands.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Services;
using CYVIVO.EMS.Fittings.Repairs;

namespace CYVIVO.EMS.Fittings.Scraps
{
    /// <summary>
    /// Criteria: 配件报废管理查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("配件报废管理查询实体")]
    public class FittingScrapCriteria : Criteria
    {
        /// <summary>
        /// Property: 配件报废类型
        /// </summary>
        [Label("配件报废类型")]
        public static readonly Property<FittingScrapType?> FittingScrapTypeProperty = P<FittingScrapCriteria>.Register(e => e.FittingScrapType);
        /// <summary>
        /// 配件报废类型
        /// </summary>
        public FittingScrapType? FittingScrapType
        {
            // The value type is nullable, so null means no scrap type has been chosen; how an
            // empty filter is handled is decided in QueryFittingScrapData.
            get { return GetProperty(FittingScrapTypeProperty); }
            set { SetProperty(FittingScrapTypeProperty, value); }
        }

        /// <summary>
        /// Property: 申请部门
        /// </summary>
        [Label("申请部门")]
        public static readonly IRefIdProperty DepartmentIdProperty = P<FittingScrapCriteria>.RegisterRefId<double>(e => e.DepartmentId);
        /// <summary>
        /// 申请部门编码
        /// </summary>
        public double? DepartmentId
        {
            // The id property is registered with double but exposed as double?, so a department
            // left unchosen reads as null here.
            get { return GetRefId(DepartmentIdProperty); }
            set { SetRefId(DepartmentIdProperty, value); }
        }
        /// <summary>
        /// 申请部门
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> DepartmentProperty = P<FittingScrapCriteria>.RegisterRef(e => e.Department, DepartmentIdProperty);
        /// <summary>
        /// 申请部门
        /// </summary>
        public Enterprise Department
        {
            // DepartmentProperty is registered against DepartmentIdProperty, so Department and
            // DepartmentId describe one and the same reference.
            get { return GetRefEntity(DepartmentProperty); }
            set { SetRefEntity(DepartmentProperty, value); }
        }

        /// <summary>
        /// Property:单据状态。
        /// </summary>
        [Label("单据状态")]
        public static readonly Property<BillState?> BillStateProperty = P<FittingScrapCriteria>.Register(e => e.BillState);
        /// <summary>
        /// 单据状态
        /// </summary>
        public BillState? BillState
        {
            // BillState is nullable like FittingScrapType, so null stands for no state selected.
            get { return this.GetProperty(BillStateProperty); }
            set { SetProperty(BillStateProperty, value); }
        }

        /// <summary>
        /// Property: 申请人
        /// </summary>
        [Label("申请人")]
        public static readonly Property<string> EmployeeNameProperty = P<FittingScrapCriteria>.Register(e => e.EmployeeName);
        /// <summary>
        /// 申请人
        /// </summary>
        public string EmployeeName
        {
            // A plain string filter; any matching rule for the applicant name lives in
            // QueryFittingScrapData.
            get { return this.GetProperty(EmployeeNameProperty); }
            set { SetProperty(EmployeeNameProperty, value); }
        }

        /// <summary>
        /// Property: OA流程编号
        /// </summary>
        [Label("OA流程编号")]
        public static readonly Property<string> OAFlowNOProperty = P<FittingScrapCriteria>.Register(e => e.OAFlowNO);
        /// <summary>
        /// OA流程编号
        /// </summary>
        public string OAFlowNO
        {
            get { return this.GetProperty(OAFlowNOProperty); }
            set { SetProperty(OAFlowNOProperty, value); }
        }

        /// <summary>
        /// Property: 创建时间
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<FittingScrapCriteria>.Register(e => e.CreateDate);
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateRange CreateDate
        {
            // DateRange holds a span rather than a single date, so the creation-time filter can
            // cover a period.
            get { return this.GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        /// <summary>
        /// Property: 是否发起工作流
        /// </summary>
        [Label("是否发起流程")]
        public static readonly Property<YesNo> IsStartFlowProperty = P<FittingScrapCriteria>.Register(e => e.IsStartFlow);
        /// <summary>
        /// 是否发起工作流
        /// </summary>
        public YesNo IsStartFlow
        {
            // Unlike the enum filters above, this one is not nullable, so it always carries a
            // YesNo value.
            get { return GetProperty(IsStartFlowProperty); }
            set { SetProperty(IsStartFlowProperty, value); }
        }

        /// <summary>
        /// 提取数据。
        /// </summary>
        protected override EntityList Fetch()
        {
            // The controller is resolved from the application service container on every call, and
            // this whole criteria object is passed in, so every filter set above reaches the
            // query.
            return AppRuntime.Service.Resolve<FittingController>().QueryFittingScrapData(this);
        }
    }
}
