/*
 * Defines the view model for the daily shipping report. It pairs a DayOutStockViewModelCriteria
 * query condition, named both by the ConditionQueryType attribute and by the Criteria property,
 * with a lazily loaded list of DayOutStockViewModel rows and a layout file name. The list's data
 * provider calls a private loader that returns a new empty list.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Shipment;
using System;
using System.Linq.Expressions;

namespace CYVIVO.WMS.Statistics.DayOutStock
{
    /// <summary>
    /// 发货日报视图模型
    /// </summary>
    [Serializable]
    [Label("出库日报表")]
    [RootEntity]
    [ConditionQueryType( typeof(DayOutStockViewModelCriteria))]
    public class DayOutStockReportViewModel : ViewModel
    {
        /// <summary>
        /// The list is registered as an association, and its rows come from the ListLoaderProvider
        /// rather than from a child table of this view model.
        /// </summary>
        [Label("出库日报表数据列表")]
        public static readonly ListProperty<EntityList<DayOutStockViewModel>> DayOutStockListProperty = 
            P<DayOutStockReportViewModel>.RegisterList(e => e.DayOutStockList,
                                                       new ListPropertyMeta()
                                                       {
                                                           HasManyType = HasManyType.Association,
                                                           DataProvider = new ListLoaderProvider(e => (e as DayOutStockReportViewModel).LoadWorkOrderReachList())
                                                       });
        /// <summary>
        /// GetLazyList runs the provider registered above on first access.
        /// </summary>
        public EntityList<DayOutStockViewModel> DayOutStockList
        {
            get { return GetLazyList(DayOutStockListProperty); }
        }
        
        /// <summary>
        /// Returns a new empty EntityList on each call, so the lazily loaded list starts with no
        /// rows.
        /// </summary>
        private EntityList<DayOutStockViewModel> LoadWorkOrderReachList()
        {
            return new EntityList<DayOutStockViewModel>();
        }

        /// <summary>
        /// Gets or sets 布局文件名
        /// </summary>
        [Label("布局文件名")]
        public static readonly Property<string> LayoutFileNameProperty = P<DayOutStockReportViewModel>.Register(e => e.LayoutFileName);
        /// <summary>
        /// Name of the layout file for the report.
        /// </summary>
        public string LayoutFileName
        {
            get { return GetProperty(LayoutFileNameProperty); }
            set { this.SetProperty(LayoutFileNameProperty, value); }
        }

        /// <summary>
        /// Gets or sets 查询条件
        /// </summary>
        [Label("查询条件")]
        public static readonly Property<DayOutStockViewModelCriteria> CriteriaProperty = P<DayOutStockReportViewModel>.Register(e => e.Criteria);
        //下面这样的查询属性请不要为替换为Property<ReportViewModelCriteria> .二者不可混淆
        public DayOutStockViewModelCriteria Criteria
        {
            // The typed getter returns DayOutStockViewModelCriteria, matching the type given in
            // the ConditionQueryType attribute.
            get { return GetProperty(CriteriaProperty); }
            set { this.SetProperty(CriteriaProperty, value); }
        }
    }
}
