/*
 * Defines a demo planned work order entity: work number, planned quantity, resource name, planned
 * start and end, finished and actual output, two rates, a colour and a line status. Every value is
 * a plain field in the base property store, keyed by its static Property; none is required or
 * derived from another, so callers fill the rates and status themselves.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Services;

namespace CYVIVO.APS.DashboardDemo
{
    ///<summary>
    ///工单计划
    ///</summary>
    [Serializable]
    [CriteriaQuery]
    [RootEntity]
    [ObjectModel.Label("计划工单")]
    public partial class DemoWorkNoPlanInfo: DataEntity
    {
        #region Domain Properties

        [ObjectModel.Label("工单编号")]
        public static readonly Property<string> WorkNoProperty = P<DemoWorkNoPlanInfo>.Register( e => e.WorkNo);
        [ObjectModel.Label("工单编号")]
        public string WorkNo
        {
            get { return GetProperty<string>(WorkNoProperty); }
            set { SetProperty(WorkNoProperty, value); }

		}
		/// <summary>
		/// Qty, FinishQty and ActualQty are independent decimals; nothing here keeps FinishQty or
		/// ActualQty at or below Qty.
		/// </summary>
		[ObjectModel.Label("计划数量")]
        public static readonly Property<decimal> QtyProperty = P<DemoWorkNoPlanInfo>.Register( e => e.Qty);
        [ObjectModel.Label("计划数量")]
        public decimal Qty
        {
            get { return GetProperty<decimal>(QtyProperty); }
            set { SetProperty(QtyProperty, value); }

		}
		[ObjectModel.Label("生产资源名称")]
        public static readonly Property<string> ResourceNameProperty = P<DemoWorkNoPlanInfo>.Register( e => e.ResourceName);
        [ObjectModel.Label("生产资源名称")]
        public string ResourceName
        {
            get { return GetProperty<string>(ResourceNameProperty); }
            set { SetProperty(ResourceNameProperty, value); }

		}
		/// <summary>
		/// Planned times are non-nullable DateTime with no ordering rule between them.
		/// </summary>
		[ObjectModel.Label("计划开始时间")]
        public static readonly Property<DateTime> StartTimeProperty = P<DemoWorkNoPlanInfo>.Register( e => e.StartTime);
        [ObjectModel.Label("计划开始时间")]
        public DateTime StartTime
        {
            get { return GetProperty<DateTime>(StartTimeProperty); }
            set { SetProperty(StartTimeProperty, value); }

		}
		[ObjectModel.Label("计划结束时间")]
        public static readonly Property<DateTime> EndTimeProperty = P<DemoWorkNoPlanInfo>.Register( e => e.EndTime);
        [ObjectModel.Label("计划结束时间")]
        public DateTime EndTime
        {
            get { return GetProperty<DateTime>(EndTimeProperty); }
            set { SetProperty(EndTimeProperty, value); }

		}
		[ObjectModel.Label("已经完成数量")]
        public static readonly Property<decimal> FinishQtyProperty = P<DemoWorkNoPlanInfo>.Register( e => e.FinishQty);
        [ObjectModel.Label("已经完成数量")]
        public decimal FinishQty
        {
            get { return GetProperty<decimal>(FinishQtyProperty); }
            set { SetProperty(FinishQtyProperty, value); }

		}
		/// <summary>
		/// FinishRate is a double while ActualRate is a decimal, so the two rates need different
		/// numeric types when compared or computed; neither is calculated from the quantities here.
		/// </summary>
		[ObjectModel.Label("实际完成比例")]
        public static readonly Property<double> FinishRateProperty = P<DemoWorkNoPlanInfo>.Register( e => e.FinishRate);
        [ObjectModel.Label("实际完成比例")]
        public double FinishRate
        {
            get { return GetProperty<double>(FinishRateProperty); }
            set { SetProperty(FinishRateProperty, value); }

		}
		/// <summary>
		/// Color holds free text; no format or set of allowed values is enforced.
		/// </summary>
		[ObjectModel.Label("颜色")]
        public static readonly Property<string> ColorProperty = P<DemoWorkNoPlanInfo>.Register( e => e.Color);
        [ObjectModel.Label("颜色")]
        public string Color
        {
            get { return GetProperty<string>(ColorProperty); }
            set { SetProperty(ColorProperty, value); }

		}
		/// <summary>
		/// ResourceStatus is a plain string, not an enum, so any text is accepted.
		/// </summary>
		[ObjectModel.Label("产线状态")]
        public static readonly Property<string> ResourceStatusProperty = P<DemoWorkNoPlanInfo>.Register( e => e.ResourceStatus);
        [ObjectModel.Label("产线状态")]
        public string ResourceStatus
        {
            get { return GetProperty<string>(ResourceStatusProperty); }
            set { SetProperty(ResourceStatusProperty, value); }

		}
		[ObjectModel.Label("实际达成率")]
        public static readonly Property<decimal> ActualRateProperty = P<DemoWorkNoPlanInfo>.Register( e => e.ActualRate);
        [ObjectModel.Label("实际达成率")]
        public decimal ActualRate
        {
            get { return GetProperty<decimal>(ActualRateProperty); }
            set { SetProperty(ActualRateProperty, value); }

		}
		[ObjectModel.Label("实际总产量")]
        public static readonly Property<decimal> ActualQtyProperty = P<DemoWorkNoPlanInfo>.Register( e => e.ActualQty);
        [ObjectModel.Label("实际总产量")]
        public decimal ActualQty
        {
            get { return GetProperty<decimal>(ActualQtyProperty); }
            set { SetProperty(ActualQtyProperty, value); }

		}
		#endregion // Domain Properties

		public DemoWorkNoPlanInfo()
        {
        }
    }
}
