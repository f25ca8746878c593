/*
 * Carries the report filters: a sub-resource code, a name and a mandatory date range. On Fetch it
 * validates the range and then hands itself to the controller's QueryDatas.
 */
using CYVIVO.APS.AdvancePlan.OrderLoadings;
using CYVIVO.APS.SubResources;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.APS.AdvancePlan.Simulations.SecResourceCapReports
{
    [Serializable]
    [QueryEntity]
    [Label("副资源产能表查询")]
    public class SecResourceCapReportCriteria : Criteria
    {
        #region 副资源编码
            /// <summary>
            /// 副资源编码
            /// </summary>
            [Label("副资源编码")]
            public readonly static Property<string> SubResourceCodeProperty = P<SecResourceCapReportCriteria>.Register(e => e.SubResourceCode);
            /// <summary>
            /// Matched as a substring of SubResource.Code; empty means no filter.
            /// </summary>
            public string SubResourceCode
            {
                get { return GetProperty(SubResourceCodeProperty); }
                set { SetProperty(SubResourceCodeProperty, value); }
            }

    #endregion

        #region 副资源名称
            /// <summary>
            /// 副资源名称
            /// </summary>
            [Label("副资源名称")]
            public readonly static Property<string> SubResourceNameProperty = P<SecResourceCapReportCriteria>.Register(e => e.SubResourceName);
            public string SubResourceName
            {
                get { return GetProperty(SubResourceNameProperty); }
                set { SetProperty(SubResourceNameProperty, value); }
            }

    #endregion


        #region 日期
        /// <summary>
        /// 日期
        /// </summary>
        [Label("日期")]
        public readonly static Property<DateRange> DateProperty = P<SecResourceCapReportCriteria>.Register(e => e.Date);
        /// <summary>
        /// Both ends are required. They do not filter rows; they are copied onto each returned row
        /// as its detail range.
        /// </summary>
        public DateRange Date
        {
            get { return GetProperty(DateProperty); }
            set { SetProperty(DateProperty, value); }
        }
        #endregion

        protected override EntityList Fetch()
        {
            // Rejects a missing range or a span above 60*60*24*32*6 seconds, which is 192 days: 1
            // Jan to 1 Jul of a non-leap year (181 days) passes, while 1 Jan to 15 Jul (195 days)
            // throws the validation message.
            if (this.Date == null || !this.Date.BeginValue.HasValue || !this.Date.EndValue.HasValue || (this.Date.EndValue.Value - this.Date.BeginValue.Value).TotalSeconds > (60 * 60 * 24 * 32*6))
            {
                throw new Domain.Validation.ValidationException("查询条件的日期范围最大不能超过半年!");
            }
            // The controller comes from the service container rather than being created directly.
            return AppRuntime.Service.Resolve<SecResourceCapReportController>().QueryDatas(this);
        }
    }
}
