/*
 * Query criteria for Lab color reports, holding a notice number and a work order number as filters
 * and handing the lookup to LabColorController.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;

namespace CYVIVO.MES.LabColors
{
    [Serializable]
    [QueryEntity]
    public class LabColorReportCriteria : Criteria
    {
        [Label("通知单号")] public static readonly Property<string> ProductNoProperty = P<LabColorReportCriteria>.Register(e => e.ProductNo);
        public string ProductNo { get { return GetProperty(ProductNoProperty); } set { SetProperty(ProductNoProperty, value); } }

        [Label("工单号")] public static readonly Property<string> WoNoProperty = P<LabColorReportCriteria>.Register(e => e.WoNo);
        public string WoNo { get { return GetProperty(WoNoProperty); } set { SetProperty(WoNoProperty, value); } }

        /// <summary>
        /// Resolves LabColorController from AppRuntime.Service on each call and passes this
        /// criteria, with its ProductNo and WoNo, to GetReports; the list it returns is the query
        /// result.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<LabColorController>().GetReports(this);
        }
    }
}
