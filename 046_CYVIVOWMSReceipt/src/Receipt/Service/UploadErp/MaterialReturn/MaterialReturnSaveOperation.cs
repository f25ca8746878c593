/*
 * Builds the save payload for a PRD_ReturnMtrl bill whose FID is the Asn's ErpKey. Details are
 * grouped by their ERP entry key, and each group becomes one entry with summed quantities and the
 * serial numbers of its SN-managed items. The transaction code "TLYY01_SYS" decides two things:
 * whether all details are used for the serial lookup, and whether auto submit and audit are turned
 * off. AfterUpload does nothing on success and throws on failure.
 */
using CYVIVO.Common;
using CYVIVO.Core;
using CYVIVO.ERPInterface.K3.Common.KindeeTrancefer;
using CYVIVO.ERPInterface.K3.Enums;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;
using CYVIVO.Items.Items;
using CYVIVO.Services;
using CYVIVO.WMS.Receipt.Receipt.Data;
using CYVIVO.WMS.Shipment;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using ShippingOrderParams = CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.Receipt.Receipt.Service.UploadErp.MaterialReturn
{
    internal class MaterialReturnSaveOperation : Operation<Asn>
    {
        public MaterialReturnSaveOperation(string name, CloudType cloudType) : base(name, cloudType)
        { }

        public override string FormId => "PRD_ReturnMtrl";

        protected override string RouteUrl => "Kingdee.BOS.WebApi.ServicesStub.DynamicFormService.Save.common.kdsvc";

        protected override object MakeParamter(Asn data)
        {
            Transaction transaction = RF.GetById<Transaction>(data.TransactionId.Value) ?? throw new ValidationException("请填写单据小类");
            // For this code, all details are used and the bill is saved without auto submit or
            // audit.
            bool isSysMtrlReturn = transaction.Code == "TLYY01_SYS" ? true : false;
            var detailList = data.AsnDetailList;
            if (!isSysMtrlReturn)
            {
                // The entry grouping below uses all details, so this filter only limits which
                // serial numbers are loaded.
                detailList = data.AsnDetailList.Where(t => t.AsnState == AsnState.Grounding).AsEntityList<AsnDetail>();
            }
            var sndList = AppRuntime.Service.Resolve<AsnController>().GetAsnSnList(detailList.Select(t => t.Id).ToList());
            var asnSnDic = sndList.GroupBy(p => p.AsnDetailId).ToDictionary(s => s.Key, p => p.ToList());

            PickMtrlSaveData pickMtrlSaveData = new PickMtrlSaveData
            {
                FID = data.ErpKey,
                FDescription = data.Remark

            };
            var isFReturnType = AppRuntime.Service.Resolve<AsnServiceUploadController>().GetFReturnType(transaction.ErpProcessName);
            // Throws when no return type is configured for the transaction's ERP process name;
            // otherwise the value is cast to an int.
            if (null == isFReturnType) throw new ValidationException("请配置ERP流程编码");
            int fReturnType = (int)isFReturnType;
            // A detail with no ErpKey forms its own group under "#"+Id. For example, Ids 5 and 6
            // without keys give "#5" and "#6", while two details with ErpKey "100" share one
            // entry.
            var asnDetailDic = data.AsnDetailList.GroupBy(t => t.ErpKey ?? "#" + t.Id).ToDictionary(t => t.Key, t => t.ToList());

            var getItemIds = data.AsnDetailList.Select(t => t.ItemId).Distinct();
            // Loads the Id, Code and Name of each distinct item once, so the loop below needs no
            // further queries per item.
            var itemList = getItemIds.SplitContains(temp => DB.Query<Item>()
                .Where(t => temp.Contains(t.Id))
                .Select(t => new
                {
                    Id = t.Id,
                    Code = t.Code,
                    Name = t.Name
                }).ToList());

            var erpWHIds = data.AsnDetailList.Select(t => t.ToErpWarehouseId).Distinct();
            var erpWHList = erpWHIds.SplitContains(temp => DB.Query<ErpWarehouse>()
            .Where(t => temp.Contains(t.Id))
            .Select(t => new
            {
                Id = t.Id,
                Code = t.Code
            }).ToList());

            foreach (var item in asnDetailDic)
            {
                // The first detail supplies the entry ID, item, lot, warehouse and memo.
                // Quantities are summed over the group; for example, details of 3 and 2 give 5 for
                // both FAPPQty and FQty.
                var dt = item.Value.FirstOrDefault();
                var pickMtrlEntry = new FPickMtrlEntry
                {
                    FEntryID = dt.ErpKey,
                    FMaterialId = new FMaterialId()
                    {
                        FNumber = itemList.First(x => x.Id == dt.ItemId).Code
                    },
                    FAPPQty = item.Value.Sum(t => t.ExpectQty),
                    FQty = item.Value.Sum(t => t.ExpectQty),
                    FLot = new LOT()
                    {
                        FNumber = dt.LotAtt04
                    },
                    FReturnType = fReturnType, //流程类型
                    FReturnReason = new ShippingOrderParams.Number
                    {
                        FNumber = data.Reason
                    },
                    FStockID = new FStockID
                    {
                        FNumber = erpWHList.FirstOrDefault(x => x.Id == dt.ToErpWarehouseId)?.Code
                    },
                    FEntrtyMemo = dt.Remark
                };
                var dtlLotSn = new List<SerialSubEntity>();
                foreach (var snDtl in item.Value)
                {
                    // Items that are not SN-managed add no serials. Serials from every detail in
                    // the group are gathered into one list.
                    if (!AppRuntime.Service.Resolve<AsnServiceUploadController>().CheckItemIsSnManage(snDtl.ItemId)) continue;
                    if (asnSnDic.TryGetValue(snDtl.Id, out List<AsnSn> snList))
                    {
                        foreach (var snItem in snList)
                        {
                            var serialSubEntity = new SerialSubEntity
                            {
                                FSerialNo = snItem.SN,
                            };
                            dtlLotSn.Add(serialSubEntity);
                        }
                    }
                }
                pickMtrlEntry.FSerialSubEntityList = dtlLotSn;
                pickMtrlSaveData.FEntity.Add(pickMtrlEntry);
            }

            // IsDeleteEntry is always "true"; auto submit and audit is "True" unless this is the
            // system return.
            var paramer = new UpLoadParam<PickMtrlSaveData>(pickMtrlSaveData)
            {
                IsDeleteEntry = "true",
                IsAutoSubmitAndAudit = !isSysMtrlReturn ? "True" : "False"
            };
            return paramer;
        }

        public override void AfterUpload(Asn order, ErpResult result)
        {
            // Success needs no further handling here; a failure throws with the joined error
            // messages.
            if (!result.Result.ResponseStatus.IsSuccess)
            {
                throw new ValidationException("上传失败：" + string.Join(",", result.Result?.ResponseStatus?.Errors?.Select(t => t.Message) ?? Enumerable.Empty<string>()));
            }
        }
    }
}
