/*
 * Builds ERP payloads for work-order supplementary material feeds made from shipping orders, and
 * sends them. UploadWorkFeedExt drives the upload. With cloud type 0 it groups each order's
 * delivered details by ERP entry key, assignments by detail Id and serial numbers by assignment
 * Id, builds the payload through WorkFeedMtrlCreateUpLoadParam and, on a successful response,
 * passes the order on to ShippingOrderUploadErp. With cloud type 2 it audits each order by number
 * and then records or clears its ERP number. SaveFeedMtrlUpLoadParam and CreateFeedDetailPushParam
 * build save and push payloads from similar grouped dictionaries, and
 * GroupingAllocateSOBySourceType splits orders by source type before saving inventory
 * transactions.
 */
using CYVIVO.Core.Enums;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams;
using CYVIVO.Inventory.Task;
using CYVIVO.WMS.Common;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 上传出货单
    /// </summary>
    public partial class ShippingOrderUploadController : DomainController
    {
        #region 工单补料上传

        /// <summary>
        /// 工单补料上传
        /// </summary>
        public virtual UpLoadParam<FeedMtrlSaveParam> SaveFeedMtrlUpLoadParam(ShippingOrder so, Dictionary<string, List<ShippingOrderAssign>> assignDic, Dictionary<string, List<ShippingOrderSn>> snDic)
        {
            // Builds one save payload for the whole order, with the header keyed by the order's
            // ErpKey and one entry per key of assignDic. Item, warehouse, lot and BOM come from
            // the first assignment of a key, while the quantities add up all of its assignments.
            var wo = new FeedMtrlSaveParam();
            var Entity = new List<FeedMtrlSaveDtl>();
            wo.FID = so.ErpKey;//后台通过分录ID更新

            foreach (var list in assignDic)
            {
                var assign = list.Value.First();
                // The applied, actual and scrap quantities all get the same sum. For example,
                // assignments of 3 and 2 give 5 for each. A BOM reference is sent only when
                // LotAtt08 has text, otherwise null.
                var dtl = new FeedMtrlSaveDtl()
                {
                    FEntryID = list.Key,//ERP对应的出货单detail的ID
                    FMaterialId = new Number { FNumber = assign.Item?.Code },
                    FAppQty = list.Value.Sum(s => s.ShippingQty).Value,
                    FActualQty = list.Value.Sum(s => s.ShippingQty).Value,
                    FScrapQty = list.Value.Sum(s => s.ShippingQty).Value,
                    FStockId = new Number { FNumber = assign?.PickingStorageLocation?.ErpWarehouse?.Code },
                    FMoBillNo = so.WorkOrder?.ErpWorkOrderNo,
                    FEntrySrcBillNo = so.No,
                    FBomId = string.IsNullOrEmpty(assign.LotAtt08) ? null : new Number { FNumber = assign.LotAtt08 }
                };
                // The lot (LotAtt04 of the picking lot) is filled only when the item's stock data
                // marks it batch-managed. With no stock data the lot stays unset.
                var itemData = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(assign.ItemId);
                if (itemData?.IsBatch == true)
                    dtl.FLot = new Number { FNumber = assign.PickingLot?.LotAtt04 };
                // Remark and feed reason come from the order detail whose Id matches the first
                // assignment's ShippingOrderDetailId. If none matches, the remark is null and the
                // reason is a Number with a null FNumber.
                var dt = so.ShippingOrderDetailList?.FirstOrDefault(t => t.Id == assign.ShippingOrderDetailId);
                dtl.FEntrtyDescription = dt?.Remark;
                dtl.FFeedReasonId = new Number { FNumber = dt?.AddItemReson };

                var snList = new List<BaseSerialSubEntity>();
                // Serial numbers are included only for serial-managed items, gathered from every
                // assignment of the entry by its AssignId. An empty list is sent when there are
                // none.
                if (CheckItemIsSnManage(assign.ItemId))
                {
                    foreach (var sn in list.Value.Where(a => snDic.ContainsKey(a.AssignId)).SelectMany(a => snDic[a.AssignId]))
                    {
                        var s = new BaseSerialSubEntity()
                        {
                            FSerialNo = sn.SN
                        };
                        snList.Add(s);
                    }
                }
                dtl.FSerialSubEntity = snList;

                Entity.Add(dtl);
            }
            wo.FEntity = Entity;
            var uplaod = new UpLoadParam<FeedMtrlSaveParam>(wo);
            // The flag is carried as the string "true", not a bool.
            uplaod.IsDeleteEntry = "true";
            return uplaod;
        }

        /// <summary>
        /// 上传工单补料需求数据参数
        /// </summary>
        public virtual CYVIVO.EventMessages.ErpUpdaLoad.Data.PushParam CreateFeedDetailPushParam(string toId, Dictionary<string, List<ShippingOrderDetail>> dtlDic,Dictionary<double, List<ShippingOrderAssign>> assignDic)
        {
            // Builds a push request towards toId whose EntryIds is the comma-joined dtlDic keys.
            // For example, keys "101" and "102" give "101,102".
            var wo = new PushParam(toId, "")
            {
                EntryIds = string.Join(",", dtlDic.Select(TempN => TempN.Key))
            };
            // Turns off the default conversion rule in favour of the named rule PRD_PPBOM2FEEDMTRL
            // and keeps the bill as a draft when its save fails. All of these flags are strings.
            wo.IsEnableDefaultRule = "false";
            wo.IsDraftWhenSaveFail = "true";
            wo.RuleId = "PRD_PPBOM2FEEDMTRL";
            //构造数据
            var rowIndexMap = new Dictionary<string, string>();
            // vaList is reused for every key and cleared at the start of each one, so one key's
            // assignments never carry over into the next key's count.
            var vaList = new List<ShippingOrderAssign>();//合并后的
            var vaList1 = new List<ShippingOrderAssign>();//合并前的
            var key = "";
            foreach (var t in dtlDic)
            {
                key = t.Key;
                vaList.Clear();
                foreach (var item in t.Value)
                {
                    // Details that have no assignments are passed over. The out variable is
                    // overwritten on each lookup.
                    if (assignDic.TryGetValue(item.Id, out vaList1))
                    {
                        vaList.AddRange(vaList1);
                    }
                }
                // Each key maps to the last zero-based index of its collected assignments, as a
                // string. For example, a key whose details hold 2 and 1 assignments maps to "2",
                // and a key with none maps to "-1".
                rowIndexMap.Add(key, (vaList.Count-1).ToString());
            }
            wo.CustomParams = rowIndexMap;
            return wo;
        }
        #endregion

        #region 工单补料单上传ERP
        /// <summary>
        /// Branches on cloudType: 0 creates and saves the feed bill for each order, 2 audits it,
        /// and any other value does nothing. Orders are handled one at a time, so a failed response
        /// for one order does not stop the rest.
        /// </summary>
        private void UploadWorkFeedExt(int cloudType, List<ShippingOrder> sos, double? ErpBatchId)
        {
            switch (cloudType)
            {
                case 0:
                    //判断是否需要上传ERP 
                    foreach (var so in sos)
                    {
                        var uploadName = string.Empty;
                        var description = string.Empty;
                      
                        //检查是否需要同步到ERP
                        var details = so.ShippingOrderDetailList.Where(s => s.OrderState == ShippingOrderState.Delivery);
                        // Only details in Delivery state count. All is true on an empty sequence,
                        // so an order with no delivered details is skipped too, as is one whose
                        // delivered details all lack a SourceKey.
                        if (details.All(s => s.SourceKey == null)) //如果所有明细全部是新增行则不用更新ERP 
                            continue;

                        // Delivered details without a SourceKey are dropped, and the rest are
                        // grouped by SourceKey, the ERP entry Id, so several details of one ERP
                        // entry travel together.
                        var soDetailGroup = details.Where(s => s.SourceKey != null).GroupBy(s => s.SourceKey).ToDictionary(s => s.Key, p => p.ToList());//分录ID作为KEY

                        //获取出货明细 对应分配
                        var soAssginGroup = so.ShippingOrderAssignList.GroupBy(p => p.ShippingOrderDetailId).ToDictionary(s => s.Key, p => p.ToList());
                        // Assignments are grouped for all of the order's details, not only the
                        // delivered ones, and serial numbers by assignment Id. The payload builder
                        // looks up only the keys it needs.
                        var soSnGroup = so.ShippingOrderSnList.GroupBy(p => p.AssignId).ToDictionary(s => s.Key, p => p.ToList());

                        var uploadResult = new ErpUpLoadResult();

                        #region 创建上传
                        uploadName = "PRD_FeedMtrl";
                        description = "工单补料单创建上传保存";
                        // The log records the order's number and Id, the batch Id, and the
                        // comma-joined Ids of every delivered detail, including those without a
                        // SourceKey.
                        var erpBill = new UploadLog(description, uploadName, so.No, so.Id, string.Join(",", details.Select(TempN => TempN.Id)), ErpBatchId);
                        var wo = WorkFeedMtrlCreateUpLoadParam(so, soDetailGroup, soAssginGroup, soSnGroup);

                        uploadResult = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(uploadName, cloudType, erpBill, wo);

                        // The response body is parsed as ErpResult and success is read from
                        // Result.ResponseStatus.IsSuccess. On failure nothing more is done for
                        // this order.
                        var erpResult = JsonConvert.DeserializeObject<EventMessages.ErpUpdaLoad.Data.ErpResult>(uploadResult.ResponseStr);

                        if (erpResult.Result.ResponseStatus.IsSuccess)
                        {
                            //将出货单ERP单号回写到所有关联的领料单上
                            List<ShippingOrder> shippingOrders = new List<ShippingOrder>() { so};
                            // On success the single order is passed on with
                            // OrderType.ShippingOrder, the value 2 and the WorkOrderFeedingPicking
                            // source type. The value 2 is the one this method's audit branch
                            // switches on.
                            ShippingOrderUploadErp(shippingOrders, OrderType.ShippingOrder, 2, SourceType.WorkOrderFeedingPicking, ErpBatchId);
                        }
                        #endregion
                    }
                    break;
                case 2:
                    foreach (var so in sos)
                    {
                        var uploadName = string.Empty;
                        var description = string.Empty;

                        #region 审核

                        uploadName = "PRD_FeedMtrl";
                        description = "工单补料单创建上传审核";

                        // The audit names the bill by the order's number, not by its ERP Id.
                        var param = new AuditParam()
                        {
                            Numbers = new List<string>() { so.No }
                        };
                        // An audit logs no entry keys, unlike the save step.
                        var erpBill = new UploadLog(description, uploadName, so.No, so.Id, "", ErpBatchId);
                        var uploadResult = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(uploadName, cloudType, erpBill, param);
                        var erpResult = JsonConvert.DeserializeObject<EventMessages.ErpUpdaLoad.Data.ErpResult>(uploadResult.ResponseStr);
                        if (erpResult.Result.ResponseStatus.IsSuccess)
                        {
                            // On success the order's SourceKey is stored as its ERP number under
                            // the bill name. A failed audit calls SetShippingEmptyOrderErpNo
                            // instead.
                            SetShippingOrderErpNo(so, so.SourceKey, uploadName);
                        }
                        else
                        {
                            SetShippingEmptyOrderErpNo(so);
                        }
                        #endregion
                    }
                    break;
                default:
                    break;

            }
        }

        /// <summary>
        /// 获取工单补料上传参数
        /// </summary>
        public virtual UpLoadParam<WorkFeedSOFeedParam> WorkFeedMtrlCreateUpLoadParam(ShippingOrder so, Dictionary<string, List<ShippingOrderDetail>> dtlDic, Dictionary<double, List<ShippingOrderAssign>> assignDic, Dictionary<string, List<ShippingOrderSn>> snDic)
        {
            // Builds an update of the existing ERP feed bill whose Id is so.SourceKey. For each
            // entry key, the first assignment updates the existing ERP entry, and each further
            // assignment becomes a new entry filled from the ERP's own data for that entry. For
            // example, three assignments under key "501" give one update of entry 501 plus two new
            // entries.
            var wo = new WorkFeedSOFeedParam();
            var Entity = new List<object>();
            // The header uses SourceKey here, where SaveFeedMtrlUpLoadParam uses ErpKey.
            wo.FID = so.SourceKey;//后台通过分录ID更新

            foreach (var list in dtlDic)
            {
                var shippingOrderDetail = list.Value.First();
                // Batch management is read once, from the first detail's item, and applied to
                // every assignment under the key.
                var itemData = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(shippingOrderDetail.ItemId);

                // The assignments of every detail under the entry key are sent; a key none of whose
                // details has an assignment gets no ERP update.
                var voAssignList = list.Value.Where(d => assignDic.ContainsKey(d.Id)).SelectMany(d => assignDic[d.Id]).ToList();
                if (voAssignList.Count > 0)
                {
                    // Unlike SaveFeedMtrlUpLoadParam, the quantities here are this assignment's
                    // own ShippingQty, not a sum. The other assignments are sent as separate new
                    // entries below.
                    var assign = voAssignList.First();

                    var dtl = new WorkFeedSOFeedDetailParam()
                    {
                        FEntryID = list.Key,//ERP对应的出货单detail的ID
                        FAPPQty = assign.ShippingQty.Value,
                        FStockId = new Number { FNumber = assign.PickingStorageLocation?.ErpWarehouse?.Code },
                        FLOT = null,
                        FActualQty = assign.ShippingQty.Value,
                        FScrapQty = assign.ShippingQty.Value,
                        FBomId = string.IsNullOrEmpty(assign.LotAtt08) ? null : new Number { FNumber = assign.LotAtt08 }
                    };
                    if (itemData?.IsBatch == true)
                        dtl.FLOT = new Number { FNumber = assign.PickingLot?.LotAtt04 };
                    var snList = new List<BaseSerialSubEntity>();
                    // Serial numbers are only those of this assignment's AssignId, and only for
                    // serial-managed items. Otherwise an empty list is sent.
                    if (CheckItemIsSnManage(assign.ItemId) && snDic.TryGetValue(assign.AssignId, out List<ShippingOrderSn> vasList))
                    {
                        foreach (var sn in vasList)
                        {
                            var s = new BaseSerialSubEntity()
                            {
                                FSerialNo = sn.SN
                            };
                            snList.Add(s);
                        }
                    }
                    dtl.FSerialSubEntity = snList;
                    Entity.Add(dtl);

                    //读取生成反写的基本数据
                    var detailQuery = new WorkFeedSODetailQueryParam();
                    // Reads the ERP's current rows for this entry key. The first row supplies the
                    // fields shared by the new entries, and every row adds one link record. The
                    // query runs for every key with assignments, even when only one assignment
                    // exists and no new entry is made.
                    var detailQueryResultList = AppRuntime.Service.Resolve<IErpUpload>().GetErpParamList("PRD_FeedMtrl", $"and FEntity_FEntryID = {list.Key}", detailQuery);
                    var detailQueryResult = detailQueryResultList.FirstOrDefault();
                    // All link records go into one list, and that same list instance is attached
                    // to every new entry of this key, so each new entry points at the same
                    // upstream source.
                    var linkList = new List<WorkFeedMtrlLinkParam>();
                    foreach (var param in detailQueryResultList)
                    {
                        var dtlLink = new WorkFeedMtrlLinkParam()
                        {
                            FEntity_Link_FRuleId = param.FEntity_Link_FRuleId,
                            FEntity_Link_FBaseActualQty = param.FEntity_Link_FBaseActualQty,
                            FEntity_Link_FBaseActualQtyOld = param.FEntity_Link_FBaseActualQtyOld,
                            FEntity_Link_FSBillId = param.FEntity_Link_FSBillId,
                            FEntity_Link_FSId = param.FEntity_Link_FSId,
                            FEntity_Link_FSTableName = param.FEntity_Link_FSTableName
                        };
                        linkList.Add(dtlLink);
                    }
                    //一个工单分录 多个本单分录
                    for (int i = 1; i < voAssignList.Count; i++)
                    {
                        // A new entry has no FEntryID. Parent material, units, owner, keeper,
                        // workshop and MO and PPBOM references come from the first queried row.
                        // Material, quantities, warehouse, feed reason and remark come from
                        // assignment i, and FMoBillNo comes from the order's work order.
                        var dtlNew = new WorkFeedSOCreateDetailParam()
                        {
                            FParentMaterialId = new Number { FNumber = detailQueryResult.FParentMaterialId__FNumber },
                            FMaterialId = new Number { FNumber = voAssignList[i].Item?.Code },
                            FUnitID = new Number { FNumber = detailQueryResult.FUnitID__FNumber },
                            FAPPQty = voAssignList[i].ShippingQty.Value,
                            FActualQty = voAssignList[i].ShippingQty.Value,
                            FScrapQty = voAssignList[i].ShippingQty.Value,
                            FStockId = new Number { FNumber = voAssignList[i].PickingStorageLocation?.ErpWarehouse?.Code },
                            FLot = null,
                            FFeedReasonId = new Number { FNumber = voAssignList[i].ShippingOrderDetail?.AddItemReson },
                            FEntrtyDescription = voAssignList[i].ShippingOrderDetail?.Remark,
                            FMoBillNo = so.WorkOrder.ErpWorkOrderNo,
                            FPPBomEntryId = detailQueryResult.FPPBomEntryId,
                            FOwnerTypeId = detailQueryResult.FOwnerTypeId,
                            FMoId = detailQueryResult.FMoId,
                            FMoEntryId = detailQueryResult.FMoEntryId,
                            FMoEntrySeq = detailQueryResult.FMoEntrySeq,
                            FPPBomBillNo = detailQueryResult.FPPBomBillNo,
                            FOwnerId = new Number { FNumber = detailQueryResult.FOwnerId__FNumber },
                            FBaseUnitId = new Number { FNumber = detailQueryResult.FUnitID__FNumber },
                            FStockUnitId = new Number { FNumber = detailQueryResult.FUnitID__FNumber },
                            FEntryWorkShopId = new Number { FNumber = detailQueryResult.FEntryWorkShopId__FNumber },
                            FEntrySrcBillNo = detailQueryResult.FEntrySrcBillNo,
                            FKeeperTypeId = detailQueryResult.FKeeperTypeId,
                            FKeeperId = new Number { FNumber = detailQueryResult.FKeeperId__FNumber },
                            FParentOwnerTypeId = detailQueryResult.FParentOwnerTypeId,
                            FParentOwnerId = new Number { FNumber = detailQueryResult.FParentOwnerId__FNumber },
                            FEntity_Link = linkList//上下游数据
                        };
                        // The lot of assignment i is set only when the key's item is
                        // batch-managed.
                        if (itemData?.IsBatch == true)
                            dtlNew.FLot = new Number { FNumber = voAssignList[i].PickingLot?.LotAtt04 };
                        var snNewList = new List<BaseSerialSubEntity>();
                        if (CheckItemIsSnManage(voAssignList[i].ItemId) && snDic.TryGetValue(voAssignList[i].AssignId, out List<ShippingOrderSn> vasNewlist))
                        {
                            foreach (var sn in vasNewlist)
                            {
                                var s = new BaseSerialSubEntity()
                                {
                                    FSerialNo = sn.SN
                                };
                                snNewList.Add(s);
                            }
                        }
                        dtlNew.FSerialSubEntity = snNewList;
                        Entity.Add(dtlNew);
                    }
                }
            }
            wo.FEntity = Entity;
            var uplaod = new UpLoadParam<WorkFeedSOFeedParam>(wo);
            // IsDeleteEntry is sent as "true" and IsEntryBatchFill as "false", both as strings.
            uplaod.IsDeleteEntry = "true";
            uplaod.IsEntryBatchFill = "false";
            return uplaod;
        }
        #endregion

        #region 创建调拨管理单上传ERP
        /// <summary>
        /// 上传ERP创建直接调拨单接口
        /// </summary>
        public virtual void GroupingAllocateSOBySourceType(List<ShippingOrder> orders)
        {
            // Delivered orders from SAP or manual creation are saved as red-letter shipping orders
            // with mode 0 and no source type.
            var DirectAllocates = orders.Where(s => s.OrderState == ShippingOrderState.Delivery).Where(s => s.SourceType == SourceType.SAP || s.SourceType == SourceType.ManualCreate).ToList();
            ShippingSaveInvTransactionsToInf(DirectAllocates, OrderType.RedLetterShippingOrder, 0);

            // WorkOrderFeedingPicking orders are picked whatever their OrderState and go through
            // the same call, this time with their source type. Orders of any other source type go
            // to neither list.
            var ALCOs = orders.Where(s => s.SourceType == SourceType.WorkOrderFeedingPicking).ToList();
           
            ShippingSaveInvTransactionsToInf(ALCOs, OrderType.RedLetterShippingOrder, 0, SourceType.WorkOrderFeedingPicking);
        }

        /// <summary>
        /// 直接调拨审核
        /// </summary>
        private void AuditDirectAllocate(ShippingOrder so, double? ErpBatchId)
        {
            // Audits the direct transfer bill by its ERP Id (SourceKey) rather than by number. The
            // log gets the Ids of all the order's details, delivered or not.
            var param = new AuditParam()
            {
                Ids = so.SourceKey
            };
            var entryKeys = string.Join(",", so.ShippingOrderDetailList.Select(TempN => TempN.Id));
            SoUploadErpAudit("直接调拨单审核", "STK_TransferDirect", so.No, so.Id, entryKeys, param, ErpBatchId);
        }
        #endregion
    }
}
