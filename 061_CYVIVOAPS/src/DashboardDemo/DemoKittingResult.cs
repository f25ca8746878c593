/*
 * Defines a demo root entity holding one kitting result row: a related order number, product name,
 * planned start and end, production resource, and the kitted and unkitted quantities. All values
 * are plain stored fields in the base property store, keyed by the static Property fields; none is
 * required, checked or computed here.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Services;

namespace CYVIVO.APS.DashboardDemo
{
    ///<summary>
    ///工单齐套结果
    ///</summary>
    [Serializable]
    [RootEntity]
    [ObjectModel.Label("工单齐套")]
    public partial class DemoKittingResult: DataEntity
    {
        #region Domain Properties

        /// <summary>
        /// OrderNo is a free string, not a link to an order entity, so nothing here checks that the
        /// number exists.
        /// </summary>
        [ObjectModel.Label("相关单号")]
        public static readonly Property<string> OrderNoProperty = P<DemoKittingResult>.Register( e => e.OrderNo);
        [ObjectModel.Label("相关单号")]
        public string OrderNo
        {
            get { return GetProperty<string>(OrderNoProperty); }
            set { SetProperty(OrderNoProperty, value); }

		}
		[ObjectModel.Label("产品名称")]
        public static readonly Property<string> ItemNameProperty = P<DemoKittingResult>.Register( e => e.ItemName);
        [ObjectModel.Label("产品名称")]
        public string ItemName
        {
            get { return GetProperty<string>(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }

		}
		/// <summary>
		/// StartTime and EndTime are non-nullable DateTime values, and no rule here keeps EndTime
		/// after StartTime.
		/// </summary>
		[ObjectModel.Label("计划开始时间")]
        public static readonly Property<DateTime> StartTimeProperty = P<DemoKittingResult>.Register( e => e.StartTime);
        [ObjectModel.Label("计划开始时间")]
        public DateTime StartTime
        {
            get { return GetProperty<DateTime>(StartTimeProperty); }
            set { SetProperty(StartTimeProperty, value); }

		}
		[ObjectModel.Label("计划结束时间")]
        public static readonly Property<DateTime> EndTimeProperty = P<DemoKittingResult>.Register( e => e.EndTime);
        [ObjectModel.Label("计划结束时间")]
        public DateTime EndTime
        {
            get { return GetProperty<DateTime>(EndTimeProperty); }
            set { SetProperty(EndTimeProperty, value); }

		}
		/// <summary>
		/// Resource stores a name as text rather than a reference to a resource entity.
		/// </summary>
		[ObjectModel.Label("生产资源")]
        public static readonly Property<string> ResourceProperty = P<DemoKittingResult>.Register( e => e.Resource);
        [ObjectModel.Label("生产资源")]
        public string Resource
        {
            get { return GetProperty<string>(ResourceProperty); }
            set { SetProperty(ResourceProperty, value); }

		}
		/// <summary>
		/// KittingNumber and UnKittingNumber are stored separately; nothing here derives one from
		/// the other or checks them against a total or for sign.
		/// </summary>
		[ObjectModel.Label("齐套数量")]
        public static readonly Property<decimal> KittingNumberProperty = P<DemoKittingResult>.Register( e => e.KittingNumber);
        [ObjectModel.Label("齐套数量")]
        public decimal KittingNumber
        {
            get { return GetProperty<decimal>(KittingNumberProperty); }
            set { SetProperty(KittingNumberProperty, value); }

		}
		[ObjectModel.Label("不齐套数量")]
        public static readonly Property<decimal> UnKittingNumberProperty = P<DemoKittingResult>.Register( e => e.UnKittingNumber);
        [ObjectModel.Label("不齐套数量")]
        public decimal UnKittingNumber
        {
            get { return GetProperty<decimal>(UnKittingNumberProperty); }
            set { SetProperty(UnKittingNumberProperty, value); }

		}
		#endregion // Domain Properties

		public DemoKittingResult()
        {
        }
    }
}
