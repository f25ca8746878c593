/*
 * Defines the root view model for the 进出存 summary report. It holds three things: a lazily loaded
 * composition list of BillStockViewModel rows, a layout file name, and a
 * BillStockViewModelCriteria, which is the same type the ConditionQueryType attribute names. Each
 * property is registered through P<BillStockReportViewModel>, so values live in the property
 * system behind GetProperty and SetProperty rather than in fields of this class.
 */
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.WMS.Statistics.Commons;
using System;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Statistics.BillStock
{
    /// <summary>
    /// 进出存汇总明细
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("进出存汇总报表")]
    [ConditionQueryType(typeof(BillStockViewModelCriteria))]
    public class BillStockReportViewModel : ViewModel
    {
        /// <summary>
        /// 列表ObList
        /// </summary>
        [Label("进出存汇总数据列表")]
        public static readonly ListProperty<EntityList<BillStockViewModel>> BillStockListProperty = P<BillStockReportViewModel>.RegisterList<EntityList<BillStockViewModel>>(e => e.BillStockList, new ListPropertyMeta()
        {
            HasManyType = HasManyType.Composition,
            DataProvider = new ListLoaderProvider(e => (e as BillStockReportViewModel).LoadWorkOrderReachList()),
        });
        /// <summary>
        /// 进出存汇总数据列表
        /// </summary>
        public EntityList<BillStockViewModel> BillStockList
        {
            get
            {
                // GetLazyList fills the list through the ListLoaderProvider registered on
                // BillStockListProperty, and that provider casts the owner back to this class and
                // calls LoadWorkOrderReachList.
                return this.GetLazyList(BillStockListProperty);
            }
        }

        /// <summary>
        /// 加载进出存列表
        /// </summary>
        /// <returns></returns>
        private EntityList<BillStockViewModel> LoadWorkOrderReachList()
        {
            // The loader runs no query and returns a new empty list, so the report starts with
            // zero rows.
            var list = new EntityList<BillStockViewModel>();
            return list;
        }

        /// <summary>
        /// 布局文件名
        /// </summary>
        [Label("布局文件名")]
        public static readonly Property<string> LayoutFileNameProperty = P<BillStockReportViewModel>.Register<string>(e => e.LayoutFileName);
        /// <summary>
        /// 布局文件名
        /// </summary>
        public string LayoutFileName
        {
            // Nothing here checks the name, so null or an empty string is stored as given.
            get { return GetProperty(LayoutFileNameProperty); }
            set { this.SetProperty(LayoutFileNameProperty, value); }
        }

        /// <summary>
        /// 查询条件
        /// </summary>
        [Label("查询条件")]
        public static readonly Property<BillStockViewModelCriteria> CriteriaProperty = P<BillStockReportViewModel>.Register<BillStockViewModelCriteria>(e => e.Criteria);
        /// <summary>
        /// 查询条件
        /// </summary>
        public BillStockViewModelCriteria Criteria
        {
            // Criteria is kept as an ordinary registered property, so the same criteria object can
            // be read back after it is assigned.
            get { return GetProperty(CriteriaProperty); }
            set { this.SetProperty(CriteriaProperty, value); }
        }
    }
}
