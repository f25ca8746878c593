using System;
using System.Linq.Expressions;
using CYVIVO.WMS.Inspections;
using CYVIVO.Common;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.XPort;
using CYVIVO.WMS.Shipment;

namespace CYVIVO.WMS.Receipt
{
    [Serializable]
    [QueryEntity]
    [Label(Text = "IQC检验管理查询")]
    public class AsnIqcInspectionCriteria : BaseIqcInspectionCriteria
    {
        /// <summary>
        /// Fetches through AsnIqcInspectionController, passing this criteria object itself as the
        /// search filter.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<AsnIqcInspectionController>().GetAsnIqcInspection(this);
        }
    }
}
