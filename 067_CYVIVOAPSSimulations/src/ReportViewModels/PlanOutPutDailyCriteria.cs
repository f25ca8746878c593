/*
 * Query criteria for the daily planned output analysis report. It holds the filter properties
 * along with the column labels and row-type labels that PlanOutPutDailyController reads while
 * building the table. Fetch resolves the controller, builds the DataTable from these criteria, and
 * wraps it in a single PlanOutPutViewModel that keeps a reference back to the criteria.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Data;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System.Collections.Generic;
using CYVIVO.APS.Simulations.ReportViewModels;

namespace CYVIVO.APS.Simulations.ReportViewModels
{
    //日计划产量分析报表
    [Serializable]
    [QueryEntity]
    [Label("日计划产量分析报表")]
    public class PlanOutPutDailyCriteria : Criteria
    {
        public PlanOutPutDailyCriteria()
        {
            // PlanDate starts as an empty DateRange rather than null. The controller still
            // requires both BeginValue and EndValue to be set.
            PlanDate = new DateRange();
        }

        /// <summary>
        /// The order must match the positional writes in SetProductionTaskRow, and the count marks
        /// the first day column. Labels are localized with L10N when the columns are created.
        /// </summary>
        public List<string> ColList { get; set; } = new List<string>()
        {
            "制程工艺",  "生产资源", "资源数",
            "生产订单号", "销售订单号", "工艺单号",
            "物料编码", "物料名称", "工艺定额(s)",
            "订单数量", "计划数量", "完成数量",
            "开始日期", "结束日期",
            "工厂交期", "客户交期", "项目"
        };

        public string TypeCol { get; set; } = "项目".L10N();

        public List<string> GroupColList { get; set; } = new List<string>()
        {
            "生产资源"
        };

        /// <summary>
        /// Indexes 0, 1 and 2 label the plan, actual and difference rows, so at least three entries
        /// are required.
        /// </summary>
        public List<string> TypeRowList { get; set; } = new List<string>()
        {
            "计划产量", "实际产量", "差异"
        };

        [Label("生产订单编号")]
        public static readonly Property<string> ProductOrderProperty = P<PlanOutPutDailyCriteria>.Register(e => e.ProductOrder);
        public string ProductOrder
        {
            get { return GetProperty(ProductOrderProperty); }
            set { SetProperty(ProductOrderProperty, value); }
        }

        [Label("物料编号")]
        public static readonly Property<string> ItemCodeProperty = P<PlanOutPutDailyCriteria>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// A ';'-separated list of numeric ProcessTechTypeId values. Each part must parse as a
        /// double.
        /// </summary>
        [Label("制程类型")]
        public static readonly Property<string> ProcessTechTypeProperty = P<PlanOutPutDailyCriteria>.Register(e => e.ProcessTechType);
        public string ProcessTechType
        {
            get { return GetProperty(ProcessTechTypeProperty); }
            set { SetProperty(ProcessTechTypeProperty, value); }
        }

        /// <summary>
        /// A ';'-separated list of numeric workshop ids, used both to limit the simulation load and
        /// to filter tasks by resource.
        /// </summary>
        [Label("所属车间")]
        public static readonly Property<string> WorkShopProperty = P<PlanOutPutDailyCriteria>.Register(e => e.WorkShop);
        public string WorkShop
        {
            get { return GetProperty(WorkShopProperty); }
            set { SetProperty(WorkShopProperty, value); }
        }

        [Label("计划日期")]
        public static readonly Property<DateRange> PlanDateProperty = P<PlanOutPutDailyCriteria>.Register(e => e.PlanDate);
        public DateRange PlanDate
        {
            get { return GetProperty(PlanDateProperty); }
            set { SetProperty(PlanDateProperty, value); }
        }

        #region methods

        /// <summary>
        /// Always returns a list holding exactly one view model, whose PlanOutPutList carries the
        /// whole report table.
        /// </summary>
        protected override EntityList Fetch()
        {
            EntityList<PlanOutPutViewModel> listResult = new EntityList<PlanOutPutViewModel>();
            DataTable planOutPutTable = AppRuntime.Service.Resolve<PlanOutPutDailyController>().GetPlanOutPutTable(this);
            PlanOutPutViewModel planOutPutVm = new PlanOutPutViewModel();
            planOutPutVm.Criteria = this;
            listResult.Add(planOutPutVm);
            planOutPutVm.PlanOutPutList = planOutPutTable;
            return listResult;
        }

        /// <summary>
        /// Exposes the protected Fetch publicly, with no extra steps.
        /// </summary>
        public EntityList Find()
        {
            return Fetch();
        }

        #endregion //methods
    }
}
