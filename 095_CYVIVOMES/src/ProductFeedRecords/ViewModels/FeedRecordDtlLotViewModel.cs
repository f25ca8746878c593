/*
 * Carries display data for one feed-record detail lot: product code and name, production lot,
 * colour masterbatch number, work group id and name, and machine number. It derives from ViewModel
 * rather than DataEntity and, unlike BatchRecipeLog, declares no table mapping. Every property
 * follows the same pattern: a static Property<T> registered through
 * P<FeedRecordDtlLotViewModel>.Register and accessed by GetProperty and SetProperty. The class
 * itself has no fields.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System.Linq.Expressions;

namespace CYVIVO.MES.ProductFeedRecords.ViewModels
{
    /// <summary>
    /// 入料记录详情视图对象
    /// </summary>
    [Serializable]
    [RootEntity]
    public class FeedRecordDtlLotViewModel : ViewModel
    {

        /// <summary>
        /// 产品编码属性
        /// </summary>
        [Label("产品编码")]
        public static readonly Property<string> ProductCodeProperty = P<FeedRecordDtlLotViewModel>.Register<string>(e => e.ProductCode);

        /// <summary>
        /// 产品编码
        /// </summary>
        public string ProductCode
        {
            get { return GetProperty(ProductCodeProperty); }
            set { SetProperty(ProductCodeProperty, value); }
        }

        /// <summary>
        /// 产品名称属性
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<string> ProductNameProperty = P<FeedRecordDtlLotViewModel>.Register<string>(e => e.ProductName);

        /// <summary>
        /// 产品名称
        /// </summary>
        public string ProductName
        {
            get { return GetProperty(ProductNameProperty); }
            set { SetProperty(ProductNameProperty, value); }
        }

        /// <summary>
        /// 生产批次属性
        /// </summary>
        [Label("生产批次")]
        public static readonly Property<string> ProductLotProperty = P<FeedRecordDtlLotViewModel>.Register<string>(e => e.ProductLot);

        /// <summary>
        /// 生产批次
        /// </summary>
        public string ProductLot
        {
            get { return GetProperty(ProductLotProperty); }
            set { SetProperty(ProductLotProperty, value); }
        }

        /// <summary>
        /// 色母号属性
        /// </summary>
        [Label("色母号")]
        public static readonly Property<string> ColorMasterBatchProperty = P<FeedRecordDtlLotViewModel>.Register<string>(e => e.ColorMasterBatch);

        /// <summary>
        /// 色母号
        /// </summary>
        public string ColorMasterBatch
        {
            get { return GetProperty(ColorMasterBatchProperty); }
            set { SetProperty(ColorMasterBatchProperty, value); }
        }

        /// <summary>
        /// 班组Id属性
        /// </summary>
        [Label("班组ID")]
        public static readonly Property<string> WorkGroupIdProperty = P<FeedRecordDtlLotViewModel>.Register<string>(e => e.WorkGroupId);

        /// <summary>
        /// 班组Id
        /// </summary>
        public string WorkGroupId
        {
            get { return GetProperty(WorkGroupIdProperty); }
            set { SetProperty(WorkGroupIdProperty, value); }
        }

        /// <summary>
        /// 班组属性
        /// </summary>
        [Label("班组")]
        public static readonly Property<string> WorkGroupProperty = P<FeedRecordDtlLotViewModel>.Register<string>(e => e.WorkGroup);

        /// <summary>
        /// 班组
        /// </summary>
        public string WorkGroup
        {
            get { return GetProperty(WorkGroupProperty); }
            set { SetProperty(WorkGroupProperty, value); }
        }

        /// <summary>
        /// 机台号属性
        /// </summary>
        [Label("机台号")]
        public static readonly Property<string> MachineProperty = P<FeedRecordDtlLotViewModel>.Register<string>(e => e.Machine);

        /// <summary>
        /// 机台号
        /// </summary>
        public string Machine
        {
            get { return GetProperty(MachineProperty); }
            set { SetProperty(MachineProperty, value); }
        }
		 
    }
}
