/*
 * Declares the car log root entity, which records a vehicle's plate, entry and exit times,
 * weighing count and several weight readings. As with the other entities, values live in the
 * framework property store through static Property registrations, and the CLR properties only
 * forward to GetProperty and SetProperty. CarLogConfig maps these properties to CAR_LOG.
 * CarLogCriteria is named as the condition query type, and its Fetch runs the filtered, paged
 * search in CarLogController.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt.Cars
{
    [Serializable]
    [ConditionQueryType(typeof(CarLogCriteria))]
    [RootEntity]
    [Label("车辆来往信息")]
    public class CarLog : DataEntity
    {
        [Label("车牌号")]
        public static readonly Property<string> CarNumberProperty = P<CarLog>.Register(e => e.CarNumber);
        /// <summary>
        /// Unlike ArrivalPlan.CarNumber, this plate number carries no Required attribute. The
        /// controller matches it by substring.
        /// </summary>
        public string CarNumber
        {
            get { return GetProperty(CarNumberProperty); }
            set { SetProperty(CarNumberProperty, value); }
        }

        [Label("进厂时间")]
        public static readonly Property<DateTime?> EnteringTimeProperty = P<CarLog>.Register(e => e.EnteringTime);
        /// <summary>
        /// Entry and exit times are nullable. A null time never satisfies a &gt;= or &lt;= bound,
        /// so once a criteria range has a begin or end value, rows without that time drop out of
        /// the results.
        /// </summary>
        public DateTime? EnteringTime
        {
            get { return GetProperty(EnteringTimeProperty); }
            set { SetProperty(EnteringTimeProperty, value); }
        }

        [Label("出厂时间")]
        public static readonly Property<DateTime?> LeavingTimeProperty = P<CarLog>.Register(e => e.LeavingTime);
        public DateTime? LeavingTime
        {
            get { return GetProperty(LeavingTimeProperty); }
            set { SetProperty(LeavingTimeProperty, value); }
        }

        [Label("称重次数")]
        public static readonly Property<int> WeighingTimesProperty = P<CarLog>.Register(e => e.WeighingTimes);
        /// <summary>
        /// WeighingTimes is a non-nullable int, so it always holds a number, whereas every weight
        /// reading here is nullable.
        /// </summary>
        public int WeighingTimes
        {
            get { return GetProperty(WeighingTimesProperty); }
            set { SetProperty(WeighingTimesProperty, value); }
        }

        [Label("进厂重量")]
        public static readonly Property<decimal?> EnteringWeightProperty = P<CarLog>.Register(e => e.EnteringWeight);
        public decimal? EnteringWeight
        {
            get { return GetProperty(EnteringWeightProperty); }
            set { SetProperty(EnteringWeightProperty, value); }
        }

        [Label("出厂重量")]
        public static readonly Property<decimal?> LeavingWeightProperty = P<CarLog>.Register(e => e.LeavingWeight);
        public decimal? LeavingWeight
        {
            get { return GetProperty(LeavingWeightProperty); }
            set { SetProperty(LeavingWeightProperty, value); }
        }

        [Label("净重")]
        public static readonly Property<decimal?> NetWeightProperty = P<CarLog>.Register(e => e.NetWeight);
        /// <summary>
        /// NetWeight is stored as its own column and is not computed from EnteringWeight and
        /// LeavingWeight, so nothing in this entity keeps the three values consistent.
        /// </summary>
        public decimal? NetWeight
        {
            get { return GetProperty(NetWeightProperty); }
            set { SetProperty(NetWeightProperty, value); }
        }

        [Label("重量3")]
        public static readonly Property<decimal?> Weight3Property = P<CarLog>.Register(e => e.Weight3);
        /// <summary>
        /// Weight3 through Weight6 are generic nullable decimal slots that differ only in their
        /// labels.
        /// </summary>
        public decimal? Weight3
        {
            get { return GetProperty(Weight3Property); }
            set { SetProperty(Weight3Property, value); }
        }

        [Label("重量4")]
        public static readonly Property<decimal?> Weight4Property = P<CarLog>.Register(e => e.Weight4);
        public decimal? Weight4
        {
            get { return GetProperty(Weight4Property); }
            set { SetProperty(Weight4Property, value); }
        }

        [Label("重量5")]
        public static readonly Property<decimal?> Weight5Property = P<CarLog>.Register(e => e.Weight5);
        public decimal? Weight5
        {
            get { return GetProperty(Weight5Property); }
            set { SetProperty(Weight5Property, value); }
        }

        [Label("重量6")]
        public static readonly Property<decimal?> Weight6Property = P<CarLog>.Register(e => e.Weight6);
        public decimal? Weight6
        {
            get { return GetProperty(Weight6Property); }
            set { SetProperty(Weight6Property, value); }
        }

        [Label("重量7")]
        public static readonly Property<string> Weight7Property = P<CarLog>.Register(e => e.Weight7);
        /// <summary>
        /// Unlike the other weight slots, Weight7 is registered as string, so any numeric use needs
        /// parsing by the caller.
        /// </summary>
        public string Weight7
        {
            get { return GetProperty(Weight7Property); }
            set { SetProperty(Weight7Property, value); }
        }
    }
}
