/*
 * Carries the filters for the search for bills not yet uploaded: a date range, a bill type and a
 * bill number. Fetch passes the criteria to BillUnUploadLogViewController.GetPage, resolved from
 * the application's service container, and returns the list it builds.
 */
using Newtonsoft.Json.Linq;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;

namespace CYVIVO.WMS.UnUploadLogs  
{
    [Serializable]
    [RootEntity]
    public class BillUnUploadLogViewCriteria : Criteria
    {
        /// <summary>
        /// Range is created here so GetPage can read Range.BeginValue and EndValue without a null
        /// check; leaving both unset adds no date filter.
        /// </summary>
        public BillUnUploadLogViewCriteria()
        {
            Range = new DateRange();
        }
        [Label("日期范围")]
        public static readonly Property<DateRange> RangeProperty = P<BillUnUploadLogViewCriteria>.Register(e => e.Range);
        public DateRange Range
        {
            get { return GetProperty(RangeProperty); }
            set { SetProperty(RangeProperty, value); }
        }

        [Label("单据类型")]
        public static readonly Property<BillType> BillTypeProperty = P<BillUnUploadLogViewCriteria>.Register(e => e.BillType);
        public BillType BillType
        {
            get { return GetProperty(BillTypeProperty); }
            set { SetProperty(BillTypeProperty, value); }
        }

        /// <summary>
        /// When empty, no number filter is added; otherwise GetPage matches it as a substring of
        /// NO.
        /// </summary>
        [Label("单据号")]
        public static readonly Property<string> BillNoProperty = P<BillUnUploadLogViewCriteria>.Register(e => e.BillNo);
        public string BillNo
        {
            get { return GetProperty(BillNoProperty); }
            set { SetProperty(BillNoProperty, value); }
        }         

        protected override EntityList Fetch()
        {
            var billViewResult = AppRuntime.Service.Resolve<BillUnUploadLogViewController>()
                    .GetPage(this);
            return billViewResult;
        }
    }
}
