/*
 * Carries one order's appointed-time edit as a bindable object: order code, factory, loading text
 * and review status, with old and new start dates, end dates and per-loading text. Every value is
 * stored through ObservableObject under a string key equal to its property name.
 */
using System;
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.ResourceGroups;

namespace CYVIVO.APS.AdvancePlan.OrderPlans
{
    [Serializable]

    public class AppointTimeSetting : CYVIVO.ObjectModel.ObservableObject
    {
        public string OrderCode
        {
            get { return GetProperty<string>("OrderCode"); }
            set { SetProperty<string>(value, "OrderCode"); }
        }
        public string Loading
        {
            get { return GetProperty<string>("Loading"); }
            set { SetProperty<string>(value, "Loading"); }
        }
        public ReviewStatus ReviewStatus
        {
            get { return GetProperty<ReviewStatus>("ReviewStatus"); }
            set { SetProperty<ReviewStatus>(value, "ReviewStatus"); }
        }
        /// <summary>
        /// Has no storage of its own and casts to and from ReviewStatus. Setting 3 stores
        /// (ReviewStatus)3 even if the enum names no such member, because an int-to-enum cast does
        /// no range check.
        /// </summary>
        public int iReviewStatus
        {
            get { return (int)ReviewStatus; }
            set { ReviewStatus = (ReviewStatus)value; }
        }
        public string Factory
        {
            get { return GetProperty<string>("Factory"); }
            set { SetProperty<string>(value, "Factory"); }
        }
        /// <summary>
        /// OldStartDate, OldEndDate and OldPerLoading sit beside StartDate, EndDate and PerLoading
        /// as separate keys. Setting the new values leaves the old ones as they were.
        /// </summary>
        public DateTime OldStartDate
        {
            get { return GetProperty<DateTime>("OldStartDate"); }
            set { SetProperty<DateTime>(value, "OldStartDate"); }
        }

        public DateTime OldEndDate
        {
            get { return GetProperty<DateTime>("OldEndDate"); }
            set { SetProperty<DateTime>(value, "OldEndDate"); }
        }
        public string OldPerLoading
        {
            get { return GetProperty<string>("OldPerLoading"); }
            set { SetProperty<string>(value, "OldPerLoading"); }
        }
        public DateTime StartDate
        {
            get { return GetProperty<DateTime>("StartDate"); }
            set { SetProperty<DateTime>(value, "StartDate"); }
        }
        public DateTime EndDate
        {
            get { return GetProperty<DateTime>("EndDate"); }
            set { SetProperty<DateTime>(value, "EndDate"); }
        }
        public string PerLoading
        {
            get { return GetProperty<string>("PerLoading"); }
            set { SetProperty<string>(value, "PerLoading"); }
        }
    }
}
