/*
 * Holds the search conditions for stock preparation plans: a plan number, a process reference and
 * a creation date range. It runs the search by handing itself to
 * MaterialStockPlanController.GetList.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Items;
using CYVIVO.Domain;
using CYVIVO.MES.MaterialStocks;
using CYVIVO.MES.MaterialStocks.Configs;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Tech.Processs;
using System;
using System.ComponentModel.DataAnnotations;


namespace CYVIVO.MES.MaterialStocks
{
    [Serializable]
    [QueryEntity]
    [Label("备料计划查询实体")]
    public class MaterialStockPlanCriteria : Criteria
    {
        #region 属性定义

        /// <summary>
        /// 计划单号
        /// </summary>
        [Label("计划单号")]
        public static readonly Property<string> NoProperty = P<MaterialStockPlanCriteria>.Register(e => e.No);
        /// <summary>
        /// Matched against plan numbers as a substring; when empty, no number condition is added.
        /// </summary>
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }
        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<MaterialStockPlanCriteria>.RegisterRefId(e => e.ProcessId, ReferenceType.Normal);
        /// <summary>
        /// 工序
        /// </summary>
        public double? ProcessId
        {
            get { return GetRefNullableId(ProcessIdProperty); }
            set { SetRefNullableId(ProcessIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.Tech.Processs.Process> ProcessProperty = P<MaterialStockPlanCriteria>.RegisterRef(e => e.Process, ProcessIdProperty);
        /// <summary>
        /// 工序
        /// </summary>
        public CYVIVO.Tech.Processs.Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<MaterialStockPlanCriteria>.Register(e => e.CreateDate);
        /// <summary>
        /// Either end of the range may be left empty, and each end that has a value is compared
        /// inclusively against the plan's creation date.
        /// </summary>
        public DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }
        #endregion
        /// <summary>
        /// Resolves the plan controller from the runtime services on each fetch, so results come
        /// with its eager loading and the paging info carried by this criteria.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<MaterialStockPlanController>().GetList(this);
        }
    }
}
