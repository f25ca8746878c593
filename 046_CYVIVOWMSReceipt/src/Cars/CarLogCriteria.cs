/*
 * Holds the car log search inputs, a plate fragment and two date ranges. Fetch hands the whole
 * criteria object to CarLogController, which turns only the set values into filters.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO;

namespace CYVIVO.WMS.Receipt.Cars
{
    [Serializable]
    [Label("车辆来往信息查询实体")]
    [QueryEntity]
    public class CarLogCriteria : Criteria
    {
        /// <summary>
        /// Both ranges are created up front so that the controller can read BeginValue and EndValue
        /// without null checks. Assigning null through either setter would break that assumption.
        /// </summary>
        public CarLogCriteria()
        {
            this.EnteringTime = new DateRange();
            this.LeavingTime = new DateRange();
        }

        [Label("车牌号")]
        public static readonly Property<string> CarNumberProperty = P<CarLogCriteria>.Register(e => e.CarNumber);
        public string CarNumber
        {
            get { return GetProperty(CarNumberProperty); }
            set { SetProperty(CarNumberProperty, value); }
        }

        [Label("到厂时间")]
        public static readonly Property<DateRange> EnteringTimeProperty = P<CarLogCriteria>.Register(e => e.EnteringTime);
        public DateRange EnteringTime
        {
            get { return GetProperty(EnteringTimeProperty); }
            set { SetProperty(EnteringTimeProperty, value); }
        }

        [Label("出厂时间")]
        public static readonly Property<DateRange> LeavingTimeProperty = P<CarLogCriteria>.Register(e => e.LeavingTime);
        public DateRange LeavingTime
        {
            get { return GetProperty(LeavingTimeProperty); }
            set { SetProperty(LeavingTimeProperty, value); }
        }
        /// <summary>
        /// Resolves CarLogController from AppRuntime.Service on every call, passes this criteria
        /// object in and returns the controller's paged list unchanged.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<CarLogController>().GetArrivalPlan(this);
        }
    }
}
