/*
 * Records each ERP push made for an ASN. Every entry in Records becomes one ErpUploadModel row
 * that carries the ASN's number, id and detail ids together with that request's payload, response
 * and timings. The rows are written through IErpUpload.WriteLogs.
 */
using System;
using System.Data;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using CYVIVO.ERPInterface.K3.Common.KindeeTrancefer;
using CYVIVO.WMS.Common;
using CYVIVO.Services;
using CYVIVO.ERPInterface.Request.KindeeTrancefer;

namespace CYVIVO.WMS.Receipt.Receipt.Service;
    /// <summary>
    /// 下推k3
    /// </summary>
public class AsnUploadOrder : BaseOrder<Asn>
{
    protected internal override void WriteLog()
    {
        // The autonomous scope lets the log rows commit on their own, apart from the caller's
        // transaction.
        using (var scope = DbAccesserFactory.AutonomousTransactionScope("WMS", IsolationLevel.Unspecified))
        {
            // RequestState is 0 only when the response reports success and 1 otherwise, including
            // when there is no response. Missing times fall back to DateTime.Now, and BillDtlIds,
            // the same for each record, lists every detail of the ASN.
            AppRuntime.Service.Resolve<IErpUpload>().WriteLogs(Records.Select(t => new ErpUploadModel()
            {
                BillNo = Data.No,
                BillId = Data.Id,
                OperationType = t.CloudType.ToLabel(),
                RequestDate = t.Request?.RequestTime ?? DateTime.Now,
                RequestStr = t.Request?.RequestString,
                RequestState = t.Request?.Result?.Result?.ResponseStatus?.IsSuccess==true ? 0 : 1,
                InterfaceCode = t.OperationType,
                InterfaceName = t.FormId,
                MBLNR = t.Request?.Result?.Result?.ResponseStatus?.SuccessEntitys?.FirstOrDefault()?.Number,
                BillDtlIds = string.Join(",", Data.AsnDetailList?.Select(d => d.Id).ToList()),
                ResponseCode = t.Request?.Result?.Result?.ResponseStatus?.SuccessEntitys?.FirstOrDefault()?.Id,
                ResponseMessage = t.Request?.Result?.Result?.ResponseStatus?.Errors?.FirstOrDefault()?.Message,
                ResponseDate = t.Request?.ResponseTime ?? DateTime.Now,
                ResponseStr = t.Request?.Result == null ? "" : Newtonsoft.Json.JsonConvert.SerializeObject(t.Request.Result)

            }).ToList());
            scope.Complete();
        }
    }

    /// <summary>
    /// Makes the protected internal WriteLog callable publicly.
    /// </summary>
    public void Log()
    {
        WriteLog();
    }
}
