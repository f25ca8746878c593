/*
 * Sends a finished stock freeze or unfreeze bill to the ERP "STK_StockConvert" service through
 * IErpUpload, as a chain of save, submit and audit calls. InventoryFrozenUploadErpToInf first asks
 * IErpUpload for a batch id, which every later upload log carries. InventoryFrozenUploadErp
 * dispatches on cloudType: a save that succeeds calls submit (3), and a submit that succeeds calls
 * audit (2). InventoryFrozenCreateUpLoadParam builds the save payload from the finished detail
 * lines and their serial numbers. Each step records an UploadLog holding the bill number, the bill
 * id and the batch id.
 */
using CYVIVO.Common;
using CYVIVO.Core.InvOrgExt;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.WMS.Common;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.WMS.INV.Frozen
{
    public class InventoryFrozenUploadController : DomainController
    {
        #region 
        /// <summary>
        /// 库存冻结单保存ERP
        /// </summary>
        /// <param name="inv"></param>
        /// <param name="cloudType"></param>
        public virtual void InventoryFrozenUploadErpToInf(InventoryFrozen inv, int cloudType)
        {
            // The bill number is passed to IErpUpload, and the batch id it returns goes to the
            // save step with cloudType, so the save's success can start the submit and audit
            // steps.
            double? erpBatchId = AppRuntime.Service.Resolve<IErpUpload>().SaveUploadInvTransactionsToInf(inv.No);
            this.InventoryFrozenUploadErp(inv, cloudType, erpBatchId.Value);
        }

        /// <summary>
        /// 库存冻结单保存ERP
        /// </summary>
        /// <param name="inv"></param>
        /// <param name="cloudType"></param>
        /// <param name="ErpBatchId"></param>
        public virtual void InventoryFrozenUploadErp(InventoryFrozen inv, int cloudType, double? ErpBatchId = null)
        {
            // The codes are 0 save, 1 modify, 2 audit and 3 submit, and a success in one case
            // calls the next one recursively: 0, then 3, then 2.
            switch (cloudType)
            {
                case 0://保存
                    string url = "STK_StockConvert";
                    string Description = String.Empty;
                    // The bill is reloaded by id, so the payload is built from stored data and not
                    // from the instance the caller passed in.
                    inv = RF.GetById<InventoryFrozen>(inv.Id);
                    // Only detail lines in the Finish state are uploaded, and their ids, joined
                    // with commas, are written into the upload log.
                    var dtlList = inv.Detail.Where(s => s.State == FrozenState.Finish);
                    // Serial numbers are grouped by detail id, so the payload builder can find
                    // each line's serial numbers with a single lookup.
                    var snDic = inv.InventoryFrozenSnList.GroupBy(p => p.InventoryFrozenDetailId).ToDictionary(s => s.Key, p => p.ToList());

                    var type = 0;
                    // The transaction name picks the direction: "冻结" gives type 0 and "解冻" gives
                    // type 1. Any other name keeps type 0 and leaves the description empty.
                    if (inv.Transaction.Name == "冻结")
                    {
                        Description = "库存状态转换冻结保存";
                        type = 0;
                    }
                    else if (inv.Transaction.Name == "解冻")
                    {
                        Description = "库存状态转换解冻保存";
                        type = 1;
                    }
                    UpLoadParam<StockConvertSaveParam> param = this.InventoryFrozenCreateUpLoadParam(type, inv, dtlList, snDic);
                    var uploadLog = new UploadLog(Description, url, inv.No, inv.Id, string.Join(",", dtlList.Select(TempN => TempN.Id)), ErpBatchId);
                    var erpResult = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(url, cloudType, uploadLog, param);

                    // The ERP response string is read as an ErpResult. Submit runs only when
                    // IsSuccess is true; otherwise the chain stops after the save.
                    var getResult = JsonConvert.DeserializeObject<ErpResult>(erpResult.ResponseStr);
                    if (getResult.Result.ResponseStatus.IsSuccess)
                    {
                        this.InventoryFrozenUploadErp(inv, 3, ErpBatchId);
                    }
                    break;
                // Modify does nothing: it sends no request and writes no log.
                case 1://修改
                    break;
                case 2://审核
                    string urlA = "STK_StockConvert";
                    string DescriptionA = "库存状态转换单审核";
                    var paramA = new AuditParam();
                    paramA.Numbers = new List<string>() { inv.No };
                    var uploadLogA = new UploadLog(DescriptionA, urlA, inv.No, inv.Id, "", ErpBatchId);
                    // Audit is the last step in the chain; it sends only the bill number, and its
                    // response is not checked.
                    var erpResultA = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(urlA, cloudType, uploadLogA, paramA);
                    break;
                case 3://提交
                    string urlS = "STK_StockConvert";
                    string DescriptionS = "库存状态转换单提交";
                    var paraS = new SubmitParam();
                    paraS.Numbers = new List<string>() { inv.No };
                    var uploadLogS = new UploadLog(DescriptionS, urlS, inv.No, inv.Id, "", ErpBatchId);
                    var erpResultS = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(urlS, cloudType, uploadLogS, paraS);
                    var getResultS = JsonConvert.DeserializeObject<ErpResult>(erpResultS.ResponseStr);
                    if (getResultS.Result.ResponseStatus.IsSuccess)
                    {
                        // A successful submit goes on to audit with the same bill and batch id.
                        this.InventoryFrozenUploadErp(inv, 2, ErpBatchId);
                    }
                    break;
            }
        }

        /// <summary>
        /// 创建库存状态转换单上行参数
        /// </summary>
        /// <returns></returns>
        /// <param name="type"></param>
        /// <param name="inv"></param>
        /// <param name="dtlList"></param>
        /// <param name="snDic"></param>
        public virtual UpLoadParam<StockConvertSaveParam> InventoryFrozenCreateUpLoadParam(int type, InventoryFrozen inv, IEnumerable<InventoryFrozenDetail> dtlList, Dictionary<double, List<InventoryFrozenSn>> snDic)
        {
            // The save payload has one header (bill number, stock organization and date) and a
            // flat list of convert lines, two for each detail line.
            var upLoadParam = new StockConvertSaveParam();
            var entityList = new List<StockConvertSaveDtl>();
            upLoadParam.FBillNo = inv.No;
            // The stock organization number comes from InvOrgExtController.GetExternalId, not from
            // the bill itself.
            upLoadParam.FStockOrgId = new Number
            {
                FNumber = Resolve<InvOrgExtController>().GetExternalId()
            };

            upLoadParam.FDate = inv.CreateDate.ToString();
            foreach (var dtl in dtlList)
            {
                // Batch and shelf-life settings come from the first ItemStockData for the item. If
                // there is none, both lines are sent without a lot or a produce date.
                var itemStock = Query<ItemStockData>().Where(p => p.ItemId == dtl.ItemId).FirstOrDefault();
                var snList = new List<BaseSerialSubEntity>();
                List<InventoryFrozenSn> frozenSnList;
                // A detail line with no serial numbers gets an empty list, so FSerialSubEntity is
                // never null.
                if (snDic.TryGetValue(dtl.Id, out frozenSnList))
                {
                    foreach (var sn in frozenSnList)
                    {
                        BaseSerialSubEntity serial = new BaseSerialSubEntity
                        {
                            FSerialNo = sn.SN
                        };
                        snList.Add(serial);
                    }
                }

                // Line "A" is the first side of the conversion pair and line "B" the second. They
                // share material, quantity and ERP warehouse code, and differ only in stock
                // status.
                var entity = new StockConvertSaveDtl
                {
                    FConvertType = "A",
                    FMaterialId = new Number
                    {
                        FNumber = dtl.Item?.Code
                    },
                    FConvertQty = dtl.OperationQty.Value,
                    FStockId = new Number
                    {
                        FNumber = dtl.StorageLocation?.ErpWarehouse?.Code //仓库内码
                    },
                };
                // The two status codes are swapped between the pair by type: a freeze (type 0)
                // gives A "KCZT01_SYS" and B "KCZT03_SYS", and an unfreeze gives the reverse.
                if (type == 0)
                    entity.FStockStatus = new Number
                    {
                        FNumber = "KCZT01_SYS"
                    };
                else
                    entity.FStockStatus = new Number
                    {
                        FNumber = "KCZT03_SYS"
                    };

                // Batch-managed items take their lot number from LotAtt04.
                if (itemStock != null)
                {
                    if (itemStock.IsBatch == true)
                        entity.FLot = new Number
                        {
                            FNumber = dtl.Lot?.LotAtt04
                        };// 批次内码
                    // A produce date is sent only when a shelf life is set and greater than zero,
                    // and it is the text of LotAtt01.
                    if (itemStock.ShelfLife != null && itemStock.ShelfLife > 0)
                    {
                        entity.FProduceDate = dtl.Lot.LotAtt01.ToString();
                    }
                }
                entity.FSerialSubEntity = snList;
                entityList.Add(entity);


                var entity1 = new StockConvertSaveDtl
                {
                    FConvertType = "B",
                    FMaterialId = new Number
                    {
                        FNumber = dtl.Item?.Code
                    },
                    FConvertQty = dtl.OperationQty.Value,
                    FStockId = new Number
                    {
                        FNumber = dtl.StorageLocation?.ErpWarehouse?.Code //仓库内码
                    },
                };
                // This is the mirror of the status choice for line A, so each pair holds both
                // status codes.
                if (type == 0)
                    entity1.FStockStatus = new Number
                    {
                        FNumber = "KCZT03_SYS"
                    };
                else
                    entity1.FStockStatus = new Number
                    {
                        FNumber = "KCZT01_SYS"
                    };

                if (itemStock != null)
                {
                    if (itemStock.IsBatch == true)
                        entity1.FLot = new Number
                        {
                            FNumber = dtl.Lot?.LotAtt04
                        };// 批次内码
                    if (itemStock.ShelfLife != null && itemStock.ShelfLife > 0)
                    {
                        entity1.FProduceDate = dtl.Lot.LotAtt01.ToString();
                    }
                }
                // Both lines of a pair share the same serial list instance. For example, three
                // finished details with two serial numbers each give six lines, and each line
                // lists two serial numbers.
                entity1.FSerialSubEntity = snList;
                entityList.Add(entity1);
            }
            upLoadParam.FEntity = entityList;
            // The filled save parameter is wrapped in UpLoadParam, which is the type the save step
            // passes to ErpUpload.
            var upLoadParamTo = new UpLoadParam<StockConvertSaveParam>(upLoadParam);
            return upLoadParamTo;
        }
        #endregion
    }
}
