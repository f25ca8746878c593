using System;
using CYVIVO.Data.Transaction;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using CYVIVO.ERPInterface.K3.Common.KindeeTrancefer;
using CYVIVO.Services;
using CYVIVO.WMS.ERPInterface.Request.KindeeTrancefer;
using System.Linq;

namespace CYVIVO.WMS.Receipt.Receipt.Service
{
    public class AsnUploadOrder : BaseOrder<Asn>
    {
        protected override void WriteLog()
        {
            // The log is written in an autonomous scope and committed on its own, so it is kept
            // apart from the upload's own transaction.
            using (var tran = DbAccesserFactory.AutonomousTransactionScope(SchemeCode.WMS))
            {
                var log = Resolve<IErpUpload>();
                log.WriteLogs(Records.Select(t => new ErpUploadModel
                {
                    BillNo = Data.No,
                    BillId = Data.Id,
                    OperationType = t.CloudType.ToLabel(),
                    RequestDate = t.Request?.RequestTime ?? DateTime.Now,
                    RequestStr = t.Request?.RequestString,
                    RequestState = (t.Request?.Result?.Result?.ResponseStatus?.IsSuccess) == true ? 0 : 1,
                    InterfaceCode = t.OperationType,
                    InterfaceName = t.FormId,
                    MBLNR = t.Request?.Result?.Result?.ResponseStatus?.SuccessEntitys?.FirstOrDefault()?.Number,
                    BillDtlIds = string.Join(",", Data.AsnDetailList?.Select(d => d.Id).ToList()),
                    ResponseCode = t.Request.Result?.Result?.ResponseStatus?.SuccessEntitys?.FirstOrDefault()?.Id,
                    ResponseMessage = t.Request.Result?.Result?.ResponseStatus?.Errors?.FirstOrDefault()?.Message,
                    ResponseDate = t.Request?.ResponseTime ?? System.DateTime.Now,
                    ResponseStr = t.Request.Result == null ? "" : Newtonsoft.Json.JsonConvert.SerializeObject(t.Request.Result)
                }).ToList());

                tran.Complete();
            }
        }

        /// <summary>
        /// Public entry so callers outside the order can write the upload log.
        /// </summary>
        public void Log()
        {
            WriteLog();
        }
    }
}
