/*
 * Implements the four steps that take an audited virtual-item shipping notice to an audited sales
 * out-stock document in the ERP: push, save, submit and audit. A step returns early when the
 * stored UploadStatus is already past it. Otherwise it builds its request from the previous step's
 * response in the shared UploadContext, or from the ids saved on the plan when that response is
 * absent. It then sends the request through IErpUpload with a database upload log, deserializes
 * the reply into context.Response and calls SetParams. SetParams records the step and, on success,
 * stores the returned ids or finishes the plan.
 */
using Newtonsoft.Json;
using CYVIVO.Domain;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.Services;
using System.Collections.Generic;
using System.Linq;
using static CYVIVO.EventMessages.ErpUpdaLoad.Data.UploadLog;
using JsonSerializerSettings = Newtonsoft.Json.JsonSerializerSettings;

namespace CYVIVO.ShipPlan.ShippingNoticePlans.VirtualItemUpload
{
    abstract class VirtualItemUploader
    {
        internal abstract void Execute(UploadContext context);

        /// <summary>
        /// UploadStatus is written for the step even when the ERP reports failure. Each step skips
        /// only statuses past its own, so a failed step is tried again on a later run.
        /// </summary>
        protected void SetParams(UploadStatus uploadStatus,UploadContext context)
        {
            var query = DB.Update<ShippingNoticePlan>()
                .Set(t => t.UploadStatus, uploadStatus)
                .Where(t => t.Id == context.Data.Id);
            if(context.IsSuccess)
            {
                // A successful audit closes the plan: for a RequireQty of 10, DeliveryQty becomes
                // 10 and CreateQty and NoCreateQty become 0.
                if(uploadStatus==UploadStatus.Audit)
                {
                    query.Set(t => t.State, DeliveryState.Finished)
                        .Set(t => t.NoCreateQty, 0)
                        .Set(t => t.CreateQty, 0)
                        .Set(t => t.DeliveryQty, t => t.RequireQty);
                }
                else
                {
                    // For push, save and submit, the first success entity's Id and its
                    // comma-joined entry ids overwrite the stored UploadId and UploadEntryId; if
                    // the entry ids are missing, an empty string is stored.
                    var data = context.Response.Result.ResponseStatus.SuccessEntitys[0];
                    query.Set(t => t.UploadId, data.Id)
                        .Set(t => t.UploadEntryId, string.Join(",", data.EntryIds?.FEntity ?? new string[0]));
                }
            }
            query.Execute();
        }

        protected T DeserializeObject<T>(string json)
        {
            // With NullValueHandling.Ignore, a member stays at its default when the JSON holds
            // null instead of being assigned null, which a non-nullable member such as IsSuccess
            // could not hold.
            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.NullValueHandling = NullValueHandling.Ignore;
            return JsonConvert.DeserializeObject<T>(json, settings);
        }
    }

    /// <summary>
    /// 提交虚拟物料的发货通知单下推销售出库单
    /// </summary>
    class SaleOutSOPush : VirtualItemUploader
    {
        private readonly string _fromId ="SAL_DELIVERYNOTICE";
        internal override void Execute(UploadContext context)
        {
            //状态判断
            var plan = context.Data;
            // Status is compared by enum order, so Push, Save, Submit and Audit must stay in that
            // order. A stored ERP id means an earlier push already succeeded.
            if (plan.UploadStatus >UploadStatus.Push || plan.UploadId != null)
                return;

            // The plan's ErpDtlKey names the notice entry that the out-stock document is pushed
            // from.
            var param1 = CreateSaleOutPushParam(plan.ErpDtlKey);
            var uploadLog = new UploadLog("发货通知单下推销售出库单(虚拟物料)", _fromId, plan.No, plan.Id);
            uploadLog.LogSaveType = UploadLogSaveType.DataBase;
            var erpResult = AppRuntime.Service.Resolve<IErpUpload>()
                .ErpUpload(_fromId, 1, uploadLog, param1);

            ErpResponse response2 = DeserializeObject<ErpResponse>(erpResult.ResponseStr);
            context.Response = response2;
            SetParams(UploadStatus.Push,context);
        }

        private PushParam CreateSaleOutPushParam(string erpKey)
        {
            // Pushes to the out-stock form through the named conversion rule, with the default
            // rule disabled and IsDraftWhenSaveFail set; every flag is sent as a string.
            var param1 = new PushParam("SAL_OUTSTOCK", "");
            param1.EntryIds = erpKey;
            param1.IsEnableDefaultRule = "false";
            param1.IsDraftWhenSaveFail = "true";
            param1.RuleId = "evtatro_DJZH_FHTZD-XSCKD_MOM";
            var p = new Dictionary<string,string>{
                { erpKey, "0" }
            };
            param1.CustomParams=p;
            return param1;
        }
    }

    /// <summary>
    /// 保存虚拟物料的发货通知单下推销售出库单
    /// </summary>
    class SaleOutSOSave : VirtualItemUploader
    {

        private readonly string _formId = "SAL_OUTSTOCK";
        private readonly string _batchNo;

        internal SaleOutSOSave(string batchNo)
        {
            _batchNo = batchNo;
        }

        internal override void Execute(UploadContext context)
        {
            //状态判断
            var plan = context.Data;
            // The status checked here is the one on the plan as loaded, and no step in this code
            // changes it. So in one run, every step from that status onward is attempted in turn.
            if (plan.UploadStatus > UploadStatus.Save)
                return;

            //参数组装
            var param = CreateSaveParam(context, _batchNo);
            var uploadLog = new UploadLog("销售出库单保存(虚拟物料)", _formId, context.Data.No, context.Data.Id);
            uploadLog.LogSaveType = UploadLogSaveType.DataBase;

            var erpResult = AppRuntime.Service.Resolve<IErpUpload>()
                .ErpUpload(_formId, 0, uploadLog, param);

            ErpResponse response2 = DeserializeObject<ErpResponse>(erpResult.ResponseStr);
            context.Response = response2;
            SetParams(UploadStatus.Save, context);
        }

        private UpLoadParam<SaveSaleOutParam> CreateSaveParam(UploadContext context, string batchNo)
        {
            var plan = context.Data;
            var saveParam = new SaveSaleOutParam();
            var details = new List<SaveSaleOutDtl>();
            // The previous step's response is used when this run produced one; otherwise the ids a
            // previous run stored on the plan are used.
            var success = context.Response?.Result?.ResponseStatus?.SuccessEntitys[0];
            saveParam.FID = success?.Id ?? context.Data.UploadId;
            // Builds one detail line with the full RequireQty as both the required and the actual
            // quantity. A null IsGift counts as not free, and the lot is the batch number given to
            // the constructor.
            details.Add(new SaveSaleOutDtl()
            {
                FEntryID = success == null ? context.Data.UploadEntryId: string.Join(",", context.Response.Result.ResponseStatus.SuccessEntitys[0].EntryIds.FEntity),
                FMustQty = plan.RequireQty,
                FRealQty = plan.RequireQty,
                FIsFree = plan.IsGift ?? false,
                FLot = new EventMessages.ErpUpdaLoad.Data.ShippingOrderParams.Number() { FNumber = batchNo }
            });
            saveParam.FEntity = details;

            var pp = new UpLoadParam<SaveSaleOutParam>(saveParam);
            // Automatic submit and audit are switched off; the separate submit and audit steps do
            // that work.
            pp.IsAutoSubmitAndAudit = "false";
            return pp;
        }
    }

    /// <summary>
    /// 提交虚拟物料的销售出库单
    /// </summary>
    class SaleOutSOSubmit : VirtualItemUploader
    {
        private readonly string _formId = "SAL_OUTSTOCK";
        internal override void Execute(UploadContext context)
        {
            //状态判断
            var plan = context.Data;
            if (plan.UploadStatus > UploadStatus.Submit)
                return;


            //参数组装
            var param = CreateSubmitParam(context);

            var uploadLog = new UploadLog("销售出库单提交(虚拟物料)", _formId, plan.No, plan.Id);
            uploadLog.LogSaveType = UploadLogSaveType.DataBase;
            var erpResult = AppRuntime.Service.Resolve<IErpUpload>()
                .ErpUpload(_formId, 3, uploadLog, param);

            ErpResponse response2 = DeserializeObject<ErpResponse>(erpResult.ResponseStr);
            context.Response = response2;
            SetParams(UploadStatus.Submit, context);
        }

        private SubmitParam CreateSubmitParam(UploadContext context)
        {
            // Ids comes from the save reply in this run if there is one, and otherwise from the
            // plan's stored UploadId.
            return new SubmitParam()
            {
                Ids = context.Response?.Result?.ResponseStatus?.SuccessEntitys[0]?.Id ?? context.Data.UploadId,
                CreateOrgId = 0,
                SelectedPostId = 0
            };
        }
    }

    /// <summary>
    /// 销售出库单审核
    /// </summary>
    class SaleOutSOAudit : VirtualItemUploader
    {
        private readonly string _formId = "SAL_OUTSTOCK";
        internal override void Execute(UploadContext context)
        {

            //状态判断
            var plan = context.Data;
            // Because the check reads the loaded status, a plan already at Audit whose last audit
            // failed is audited again.
            if (plan.UploadStatus > UploadStatus.Audit)
                return;

            //参数组装
            var param = CreateAuditParam(context);
            var uploadLog = new UploadLog("销售出库单审核(虚拟物料)", _formId, plan.No, plan.Id);
            uploadLog.LogSaveType = UploadLogSaveType.DataBase;
            var erpResult = AppRuntime.Service.Resolve<IErpUpload>()
                .ErpUpload(_formId, 2, uploadLog, param);

            ErpResponse response2 = DeserializeObject<ErpResponse>(erpResult.ResponseStr);
            context.Response = response2;
            SetParams(UploadStatus.Audit, context);
        }

        private EventMessages.ErpUpdaLoad.Data.SubmitParam CreateAuditParam(UploadContext context)
        {
            return new EventMessages.ErpUpdaLoad.Data.SubmitParam()
            {
                Ids = context.Response?.Result?.ResponseStatus?.SuccessEntitys[0]?.Id ?? context.Data.UploadId,
                CreateOrgId = 0,
                SelectedPostId = 0
            };
        }
    }
}
