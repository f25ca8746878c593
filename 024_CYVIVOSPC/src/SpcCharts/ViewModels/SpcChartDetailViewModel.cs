/*
 * Models the detail view of a running control chart as a root view model. It carries two boolean
 * flags and two child lists, basic information and raw data. Both lists are registered as
 * composition children and are fetched lazily. Each list gets its contents from a private loader
 * method, which the framework calls through a ListLoaderProvider the first time the list getter is
 * used.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.SPC.SpcCharts.ViewModels
{
    [Serializable]
    [RootEntity]
    [Label("控制图运行-详细信息")]
    public class SpcChartDetailViewModel : ViewModel
    {

        #region MaxValue
        [Label("最大值")]
        public static readonly Property<bool> MaxValueProperty = P<SpcChartDetailViewModel>.Register(e => e.MaxValue);
        public bool MaxValue
        {
            get
            {
                return GetProperty(MaxValueProperty);
            }
            set
            {
                SetProperty(MaxValueProperty, value);
            }
        }
        #endregion

        #region MinValue
        [Label("最小值")]
        public static readonly Property<bool> MinValueProperty = P<SpcChartDetailViewModel>.Register(e => e.MinValue);
        public bool MinValue
        {
            get
            {
                return GetProperty(MinValueProperty);
            }
            set
            {
                SetProperty(MinValueProperty, value);
            }
        }
        #endregion

        #region BaseInfoList
        [Label("基本信息")]
        public static readonly ListProperty<EntityList<SpcChartBaseInfoViewModel>> BaseInfoListProperty = P<SpcChartDetailViewModel>.RegisterList(
                e => e.BaseInfoList,
                new ListPropertyMeta
                {
                    HasManyType = HasManyType.Composition,
                    DataProvider = new ListLoaderProvider(e => ((SpcChartDetailViewModel)e).LoadBaseInfoList())
                });
        public EntityList<SpcChartBaseInfoViewModel> BaseInfoList
        {
            get { return GetLazyList(BaseInfoListProperty); }
        }
        /// <summary>
        /// Returns a new, empty EntityList&lt;SpcChartBaseInfoViewModel&gt;. LoadSourceList does
        /// the same for the raw-data list.
        /// </summary>
        private EntityList<SpcChartBaseInfoViewModel> LoadBaseInfoList()
        {

            return new EntityList<SpcChartBaseInfoViewModel>();
        }
        #endregion

        #region SourceInfoList
        [Label("原始数据")]
        public static readonly ListProperty<EntityList<SpcChartSourceInfoViewModel>> SourceInfoListProperty = P<SpcChartDetailViewModel>.RegisterList(
                e => e.SourceInfoList,
                new ListPropertyMeta
                {
                    HasManyType = HasManyType.Composition,
                    DataProvider = new ListLoaderProvider(e => ((SpcChartDetailViewModel)e).LoadSourceList())
                });
        public EntityList<SpcChartSourceInfoViewModel> SourceInfoList
        {
            get { return GetLazyList(SourceInfoListProperty); }
        }
        private EntityList<SpcChartSourceInfoViewModel> LoadSourceList()
        {

            return new EntityList<SpcChartSourceInfoViewModel>();
        }
        #endregion
    }
}
