/*
 * Holds the filter fields for the long-cycle item requirement analysis and runs the query. The
 * constructor seeds a seven-day date window from the host time. Fetch hands the whole criteria
 * object to APItemRequirementController, then splits the returned DataSet into a single
 * APItemRequirementViewModel whose Criteria points back here. Find is the public way to call
 * Fetch. The static lists hold column names for the summary and detail output, with separate sort
 * and grouping subsets.
 */
using CYVIVO;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.DataPortal;
using CYVIVO.Services;
using CYVIVO.APS.AdvancePlan.CapacityQuotas;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.APS.AdvancePlan.Simulations.Pool;
using CYVIVO.APS.Common.Calendars;
using System.Collections.Generic;
using System;
using System.Data;

namespace CYVIVO.APS.AdvancePlan.Simulations.ReportViewModels
{
    [QueryEntity]
    [Serializable]
    [Label("长周期物料需求分析")]
    public class APItemRequirementCriteria : Criteria
    {
        #region Methods
        public APItemRequirementCriteria()
        {
            // Takes the time from HostController, and .Date drops the time of day. For example,
            // 14:30 on a given day gives a start of midnight that day and an end of midnight seven
            // days later.
            SuggestStart = AppRuntime.Service.Resolve<HostController>().GetHostTime().Date;
            SuggestEnd = SuggestStart.Value.AddDays(7); //物料需求分析 为计算容量需求  以7天为默认值
        }

        public static readonly List<string> SummaryColList =
            new List<string> { "物料编号", "物料名称", "单位", "来源类型", "基本分类", "规格型号", "总需求量" };
        /// <summary>
        /// Same as SummaryColList without the source type, basic category and total requirement
        /// columns.
        /// </summary>
        public static readonly List<string> SummarySortColList = new List<string> { "物料编号", "物料名称", "单位", "规格型号" };
        public static readonly List<string> DetailGroupColList = new List<string> { "物料编号" };
        public static readonly List<string> DetailColList = new List<string>() { "制程工艺", "生产订单号", "工艺单号", "物料编号", "物料名称", "订单数量", "工厂交期", "客户交期", "总需求量" };
        /// <summary>
        /// DetailColList without its last entry, the total requirement quantity.
        /// </summary>
        public static readonly List<string> DetailSortColList = new List<string>() { "制程工艺", "生产订单号", "工艺单号", "物料编号", "物料名称", "订单数量", "工厂交期", "客户交期" };
        /// <summary>
        /// Returns a list with exactly one view model. The controller's DataSet must hold the
        /// summary at index 0 and the detail at index 1; with fewer than two tables the indexer
        /// throws.
        /// </summary>
        protected override EntityList Fetch()
        {
            EntityList<APItemRequirementViewModel> invLis = new EntityList<APItemRequirementViewModel>();

            APItemRequirementViewModel invVM = new APItemRequirementViewModel();
            // Links the result back to this criteria object.
            invVM.Criteria = this;
            

            DataSet ds = AppRuntime.Service.Resolve<APItemRequirementController>().GetItemRequirementTable(this);
            invVM.RequirementSummaryTable = ds.Tables[0];
            invVM.RequirementDetailTable = ds.Tables[1];

            invLis.Add(invVM);

            return invLis;
        }
        /// <summary>
        /// Public wrapper so callers can run the protected Fetch directly.
        /// </summary>
        public EntityList Find()
        {
            return this.Fetch();
        }

        #endregion

        #region Properties
        [Label("生产订单编号")]
        public static readonly Property<String> ProductOrderProperty = P<APItemRequirementCriteria>.Register(e => e.ProductOrder);
        public String ProductOrder
        {
            get { return this.GetProperty(ProductOrderProperty); }
            set { this.SetProperty(ProductOrderProperty, value); }
        }

        [Label("物料编号")]
        public static readonly Property<String> ItemCodeProperty = P<APItemRequirementCriteria>.Register(e => e.ItemCode);
        public String ItemCode
        {
            get { return this.GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }
        [Label("制程类型")]
        public static readonly Property<String> ProcessTechTypeProperty = P<APItemRequirementCriteria>.Register(e => e.ProcessTechType);
        public String ProcessTechType
        {
            get { return this.GetProperty(ProcessTechTypeProperty); }
            set { this.SetProperty(ProcessTechTypeProperty, value); }
        }
        [Label("工厂")]
        public static readonly Property<String> FactoryProperty = P<APItemRequirementCriteria>.Register(e => e.Factory);
        public String Factory
        {
            get { return this.GetProperty(FactoryProperty); }
            set { this.SetProperty(FactoryProperty, value); }
        }

        [Label("建议开始日期")]
        public static readonly Property<DateTime?> SuggestStartProperty = P<APItemRequirementCriteria>.Register(e => e.SuggestStart);
        /// <summary>
        /// Nullable, though the constructor fills both it and SuggestEnd.
        /// </summary>
        public DateTime? SuggestStart
        {
            get { return this.GetProperty(SuggestStartProperty); }
            set { this.SetProperty(SuggestStartProperty, value); }
        }

        [Label("建议结束日期")]
        public static readonly Property<DateTime?> SuggestEndProperty = P<APItemRequirementCriteria>.Register(e => e.SuggestEnd);
        public DateTime? SuggestEnd
        {
            get { return this.GetProperty(SuggestEndProperty); }
            set { this.SetProperty(SuggestEndProperty, value); }
        }
        [Label("计算方式")]
        public static readonly Property<CalculateQtyType> CalQtyTypeProperty = P<APItemRequirementCriteria>.Register(e => e.CalQtyType);
        public CalculateQtyType CalQtyType
        {
            get { return this.GetProperty(CalQtyTypeProperty); }
            set { this.SetProperty(CalQtyTypeProperty, value); }
        }
        #endregion
    }
}
