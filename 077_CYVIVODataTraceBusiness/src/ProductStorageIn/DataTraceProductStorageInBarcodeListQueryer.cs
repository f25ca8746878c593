/*
 * Supplies the activity's storage-in barcode list. It parses the workflow variables JSON into a
 * DataTraceVariable and asks DataTraceProductStorageInController for the records that belong to
 * its trace main data id.
 */
using Elsa.Services.Models;
using CYVIVO.Core.Common;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.WorkFlow.Core;
using System.Linq.Expressions;
using CYVIVO.WorkFlow.Core.Attributes;
using Elsa.Services;
using CYVIVO.DataTrace.Business.ProductStorageIn;
using CYVIVO.DataTrace.Activities.Core;

namespace CYVIVO.DataTrace.Business.ProductStorageIn
{
    public class DataTraceProductStorageInBarcodeListQueryer : IActivityListQueryerBase
    {
        public EntityList GetEntityList(GetEntityListInput input)
        {
            var cyvivoVariable = JsonHelper.ToJsonObjectCore<DataTraceVariable>(input.VariablesJson);
            // A null parse result or a missing id yields an empty typed list instead of a query.
            if (cyvivoVariable == null || !cyvivoVariable.TraceMainDataId.HasValue)
                return new EntityList<DataTraceProductStorageInBarcode>();
            var ctr = AppRuntime.Service.Resolve<DataTraceProductStorageInController>();
            return ctr.GetDataTraceProductStorageInsByMainData(cyvivoVariable.TraceMainDataId.Value);
        }
    }
}
