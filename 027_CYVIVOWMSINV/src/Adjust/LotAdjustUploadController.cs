/*
 * Pushes a lot adjustment to the ERP through IErpUpload as a chain of steps chosen by cloudType.
 * Step 0 saves the bill. Only a successful save triggers step 3, which submits it, and a
 * successful submit in turn triggers step 2, which audits it. Each step builds its own parameter
 * object and an UploadLog holding a step name, the form id, the bill number and the bill id, and
 * passes its step code to ErpUpload unchanged. The save payload comes from
 * LotAdjustCreateUpLoadParam, built from the detail rows' old and new values.
 */
using CYVIVO.Core.InvOrgExt;
using CYVIVO.Domain;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using CYVIVO.Core.Items;
using CYVIVO.WMS.Common;
using CYVIVO.Inventory.Onhands;

namespace CYVIVO.WMS.INV.Adjust
{
    public class LotAdjustUploadController: DomainController
    {
        /// <summary>
        /// Callers start the chain at cloudType 0. Step 1 has no work and returns at once, and a
        /// value outside 0 to 3 matches no case. A failed save or submit ends the chain without an
        /// exception, so the later steps never run.
        /// </summary>
        public virtual void LotAdjustUploadErp(LotAdjust lotAdjust,int cloudType = 0)
        {

            switch (cloudType)
            {
                case 0:
                    string formid = "STK_LOTADJUST";
                    string save = "批号调整单创建保存";
                    var oldArr = new List<string>();
                    var newArr = new List<string>();
                    // Old and new values are collected in detail order, so each position lines up
                    // with the indexes that LotAdjustCreateUpLoadParam reads.
                    foreach (var lotAdjustDetail in lotAdjust.Detail)
                    {
                        newArr.Add(lotAdjustDetail.NewValue);
                        oldArr.Add(lotAdjustDetail.OldValue);
                    }
                    var updateParams = LotAdjustCreateUpLoadParam(lotAdjust, oldArr, newArr);
                   
                    var uploadlog = new UploadLog(save, formid, lotAdjust.No, lotAdjust.Id);
                    var messages =AppRuntime.Service.Resolve<IErpUpload>()
                        .ErpUpload(formid, cloudType,uploadlog,updateParams);
                    
                    // Only the success flag of the ERP response decides whether the chain moves on
                    // to the submit step.
                    var mede = JsonConvert.DeserializeObject<ErpResult>(messages.ResponseStr);
                    if (mede.Result.ResponseStatus.IsSuccess)
                    {
                        LotAdjustUploadErp(lotAdjust,3);
                    }

                    break;
                case 1:

                    break;
                case 2:
                    string auditFormid = "STK_LOTADJUST";
                    string auditName = "批号调整单审核";
                    AuditParam auditParam = new AuditParam
                    {
                        Numbers = new List<string>
                        {
                            lotAdjust.No
                        }
                    };
                    UploadLog auditUploadlog = new UploadLog(auditName, auditFormid, lotAdjust.No, lotAdjust.Id);
                    AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(auditFormid,cloudType,auditUploadlog, auditParam);
                    break;
                case 3:
                    string submitFormid = "STK_LOTADJUST";
                    string submitName = "批号调整单提交";
                    SubmitParam submitParam = new SubmitParam
                    {
                        Numbers = new List<string>
                        {
                            lotAdjust.No
                        }
                    };
                    UploadLog submitUploadlog = new UploadLog(submitName, submitFormid, lotAdjust.No, lotAdjust.Id);
                    var auditMessages = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(submitFormid,cloudType, submitUploadlog,submitParam);
                    var auditsmede = JsonConvert.DeserializeObject<ErpResult> (auditMessages.ResponseStr);
                    // Audit runs only after a successful submit, and the audit response itself is
                    // not inspected.
                    if (auditsmede.Result.ResponseStatus.IsSuccess)
                    {
                        LotAdjustUploadErp(lotAdjust,2);
                    }
                    break;
            }
            
        }

        /// <summary>
        /// Builds the save payload as one group of two entry rows. Row A carries the old lot and
        /// business date, and row B carries the new ones; both rows share the material code,
        /// quantity and ERP warehouse code. Each list must hold at least four items, because index
        /// 3 is read as the lot and index 2 as the business date. For example, old values [a, b,
        /// d1, L1] and new values [c, e, d2, L2] give row A lot L1 dated d1 and row B lot L2 dated
        /// d2.
        /// </summary>
        public virtual UpLoadParam<LotAdjustSaveParam> LotAdjustCreateUpLoadParam(LotAdjust lotAdjust, List<string> oldArr, List<string> newArr)
        {
            var param = new LotAdjustSaveParam();
            var entryData = new List<LotAdjustSaveDtl>();
            param.FBillNo = lotAdjust.No;
            param.FBillTypeID = new Number {FNumber= "PHTZ01_SYS"};
            // The stock organisation and the head owner both use the same external id from
            // InvOrgExtController.
            param.FStockOrgId = new Number { FNumber = AppRuntime.Service.Resolve<InvOrgExtController>().GetExternalId() };
            param.FDate = lotAdjust.CreateDate.ToString();
            param.FOwnerTypeIdHead = "BD_OwnerOrg";
            param.FOwnerIdHead = new Number { FNumber = AppRuntime.Service.Resolve<InvOrgExtController>().GetExternalId() };

            var itemStockData =
                this.Query<ItemStockData>().Where(p => p.ItemId == lotAdjust.ItemId).FirstOrDefault();
            
            var dt = new LotAdjustSaveDtl{ FGroup =1,FConvertType = "A"};
            dt.FMATERIALID= new Number { FNumber = lotAdjust.Item?.Code };
            dt.FLot = new Number { FNumber = oldArr[3] };
            // LotOnhand must be set: a null onhand leaves the nullable quantity empty, and .Value
            // then throws InvalidOperationException.
            dt.FQty = (lotAdjust.LotOnhand?.Qty).Value;
            dt.FSTOCKID = new Number { FNumber = lotAdjust.LotOnhand?.StorageLocation?.ErpWarehouse?.Code };
            dt.FBusinessDate = oldArr[2];
            entryData.Add(dt);
            
            var dti = new LotAdjustSaveDtl{ FGroup =1,FConvertType = "B"};
            dti.FMATERIALID = new Number { FNumber = lotAdjust.Item?.Code };
            dti.FLot = new Number { FNumber = newArr[3] };
            dti.FQty = (lotAdjust.LotOnhand?.Qty).Value;
            dti.FSTOCKID = new Number { FNumber = lotAdjust.LotOnhand?.StorageLocation?.ErpWarehouse?.Code };
            dti.FBusinessDate = newArr[2];
            entryData.Add(dti);
            
            param.FSTK_LOTADJUSTENTRY = entryData;

            var updateParams = new UpLoadParam<LotAdjustSaveParam>(param);
            return updateParams;
        }
    }
}
