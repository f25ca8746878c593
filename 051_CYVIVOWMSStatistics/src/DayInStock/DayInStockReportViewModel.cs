/*
 * Defines the view model for the daily inbound report. It holds a composition list of
 * DayInStockViewModel rows, a layout file name and a DayInStockViewModelCriteria, which is the
 * same type named by the ConditionQueryType attribute. Its list is registered with a loader that
 * produces an empty list.
 */
using System;
using System.Linq.Expressions;

using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.Core;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Resources.Enterprises;
using CYVIVO.CSM;
using CYVIVO.CSM.Customers;
using CYVIVO.WMS.Statistics.DayInStock;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.Statistics.DayInStock
{
    /// <summary>
    /// DayInStockReportViewModel    
    ///</summary> 
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(DayInStockViewModelCriteria))]
    [Label("入库日报表")]
    public class DayInStockReportViewModel: ViewModel
    {
        #region 特性属性
        #region 属性 DayInStockList
        /// <summary>
        /// Registered as a composition list whose DataProvider calls LoadWorkOrderReachList on the
        /// owning DayInStockReportViewModel.
        /// </summary>
        [Label("入库日报表列表")]
        public static readonly ListProperty<EntityList<DayInStockViewModel>> DayInStockListProperty = P<DayInStockReportViewModel>.RegisterList(e => e.DayInStockList, new ListPropertyMeta { HasManyType = HasManyType.Composition, DataProvider = new ListLoaderProvider(e => (e as DayInStockReportViewModel).LoadWorkOrderReachList()) });

        public EntityList<DayInStockViewModel> DayInStockList
        {
            get
            {

                // Reads the list through GetLazyList with the registered property, so its contents
                // come from that property's provider.
                return GetLazyList(DayInStockListProperty);
            }
        }


        /// <summary>
        /// Returns a new, empty list each time it is called; no data is queried here.
        /// </summary>
        EntityList<DayInStockViewModel> LoadWorkOrderReachList()
        {
            return new EntityList<DayInStockViewModel>();
        }
        #endregion
        #region 属性 LayoutFileName
        [Label("布局文件名")]
        public static readonly CYVIVO.Domain.Property<string> LayoutFileNameProperty = P<DayInStockReportViewModel>.Register(e => e.LayoutFileName);

        public string LayoutFileName
        {
            get
            {
                return GetProperty(LayoutFileNameProperty);
            }
            set
            {
                SetProperty(LayoutFileNameProperty, value);
            }
        }
        #endregion
        #region 属性 Criteria
        /// <summary>
        /// Holds the criteria object as a plain property value; nothing in this class reads it.
        /// </summary>
        [Label("查询条件")]
        public static readonly CYVIVO.Domain.Property<DayInStockViewModelCriteria> CriteriaProperty = P<DayInStockReportViewModel>.Register(e => e.Criteria);

        public DayInStockViewModelCriteria Criteria
        {
            get
            {
                return GetProperty(CriteriaProperty);
            }
            set
            {
                SetProperty(CriteriaProperty, value);
            }
        }
        #endregion
        #endregion
    }
}
