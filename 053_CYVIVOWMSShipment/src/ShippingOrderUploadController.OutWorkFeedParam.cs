/*
 * Builds the ERP upload payloads for outsourced-work material picking and material feeding from a
 * shipping order, and routes other outbound orders to inventory-transaction posting by source
 * type. Both payload builders walk the detail groups keyed by ERP entry id and collect the
 * assignments of every detail in a group. The first assignment updates that existing ERP entry.
 * Each further assignment becomes a new entry, with the group's reference fields copied from a row
 * queried back from the ERP for that entry. Each payload is wrapped in an UpLoadParam flagged with
 * IsDeleteEntry = "true".
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Task;
using CYVIVO.WMS.Common;
using System.Linq.Expressions;

namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderUploadController : DomainController
    {
        /// <summary>
        /// 领料
        /// </summary>
        /// <param name="so"></param>
        /// <param name="dtlDic"></param>
        /// <param name="assignDic"></param>
        /// <param name="snDic"></param>
        public virtual UpLoadParam<OutWorkFeedSOParam> OutWorkFeedCreateUpLoadParam(ShippingOrder so, Dictionary<string, List<ShippingOrderDetail>> dtlDic, Dictionary<double, List<ShippingOrderAssign>> assignDic, Dictionary<string, List<ShippingOrderSn>> snDic)
        {
            // dtlParams holds two kinds of entries: updates to existing ERP entries and new
            // material entries. It is typed as object so both can sit in one FEntity list, in the
            // order they are built.
            var erpParam = new OutWorkFeedSOParam();
            var dtlParams = new List<object>();

            // The order's SourceKey becomes the ERP bill id, so the upload targets the bill this
            // shipping order was created from.
            erpParam.FID = so.SourceKey;

            // Each key of dtlDic is an ERP entry id. Its value is the list of shipping order
            // details mapped to that entry, and entries are emitted in the dictionary's
            // enumeration order.
            foreach (var dtl in dtlDic)
            {
                // The item of the first detail decides the batch handling for the whole group,
                // including the extra entries built from later assignments.
                var dtlEntry = dtl.Value.First();

                var item = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(dtlEntry.ItemId);

                // A detail group with no assignment produces no ERP entry at all. The assignments
                // of every detail under the same entry key are read.
                var assigns = dtl.Value.Where(d => assignDic.ContainsKey(d.Id)).SelectMany(d => assignDic[d.Id]).ToList();
                // Example: key "1001" with details whose Ids are 5 and 6, where assignDic[5] = [A]
                // and assignDic[6] = [B, C]. That gives assigns = [A, B, C]. A updates entry 1001,
                // and B and C become two new entries.
                if (assigns.Count > 0)
                {
                    // Only the first assignment's location, BOM, quantity and serials go into the
                    // existing entry. Assignments from index 1 onward are handled by the loop
                    // further down.
                    var assign = assigns[0];

                    //分配明细
                    var dtlParam = new OutWorkFeedSODetailParam()
                    {
                        FEntryID = dtl.Key,
                        FStockId = new Number() { FNumber = assign.PickingStorageLocation?.ErpWarehouse?.Code },
                        FLOT = null,
                        FBomId = string.IsNullOrEmpty(assign.LotAtt08) ? null : new Number { FNumber = assign.LotAtt08 },
                        FAppQty = assign.ShippingQty.Value,
                        FActualQty = assign.ShippingQty.Value
                    };

                    // A lot number is sent only for batch-managed items, taken from the picking
                    // lot's LotAtt04. Otherwise FLOT stays null.
                    if (item?.IsBatch == true)
                        dtlParam.FLOT = new Number { FNumber = assign.PickingLot?.LotAtt04 };

                    var snParams = new List<BaseSerialSubEntity>();
                    List<ShippingOrderSn> snEntrys;
                    // Serial numbers are attached only when the item is serial-managed and snDic
                    // has rows under this assignment's AssignId. In every other case an empty
                    // serial list is sent.
                    if (CheckItemIsSnManage(assign.ItemId) && snDic.TryGetValue(assign.AssignId, out snEntrys))
                    {
                        foreach (var sn in snEntrys)
                        {
                            var snParam = new BaseSerialSubEntity() { FSerialNo = sn.SN };
                            snParams.Add(snParam);
                        }
                    }
                    dtlParam.FSerialSubEntity = snParams;
                    dtlParams.Add(dtlParam);

                    //查询下推生成的物料长度
                    var lengthParams = new PickMtrlQueryParam();
                    // Reads the ERP's current sub-picking rows for this entry id. These rows
                    // supply the reference and ownership fields that the extra entries copy,
                    // because the assignments themselves do not carry them.
                    var lengthDt = AppRuntime.Service.Resolve<EventMessages.ErpUpdaLoad.IErpUpload>().GetErpParamList<PickMtrlQueryParam>("SUB_PickMtrl", "and FEntity_FEntryID = {0}".L10nFormat(dtl.Key), lengthParams);
                    // Only the first returned row serves as the template for every new entry built
                    // from this group.
                    var lengthParam = lengthDt?.FirstOrDefault();

                    
                    // One link record is built per returned row, keeping the source-bill rule,
                    // bill/entry ids, table name and old/new base quantities. The same list
                    // instance is assigned to every new entry of this group.
                    var mtrlLinkParams = new List<PickMtrlLinkParam>();
                    foreach (var dr in lengthDt)
                    {
                        var mtrlLinkParam = new PickMtrlLinkParam()
                        {
                            FEntity_Link_FRuleId = dr.FEntity_Link_FRuleId,
                            FEntity_Link_FBaseActualQty = dr.FEntity_Link_FBaseActualQty,
                            FEntity_Link_FBaseActualQtyOld = dr.FEntity_Link_FBaseActualQtyOld,
                            FEntity_Link_FSBillId = dr.FEntity_Link_FSBillId,
                            FEntity_Link_FSId = dr.FEntity_Link_FSId,
                            FEntity_Link_FSTableName = dr.FEntity_Link_FSTableName
                        };
                        mtrlLinkParams.Add(mtrlLinkParam);
                    }

                    //新增物料分录
                    for (var i = 1; i < assigns.Count; i++)
                    {
                        // A new entry takes its material, warehouse, BOM and quantities from its
                        // own assignment. Parent material, units, owners, sub-requisition,
                        // purchase-order and source-bill fields come from the template row.
                        var mtrlParam = new PickMtrlCreateParam()
                        {
                            FMaterialId = new Number() { FNumber = assigns[i].Item?.Code },
                            FStockId = new Number() { FNumber = assigns[i].PickingStorageLocation?.ErpWarehouse?.Code },
                            FLOT = null,
                            FBomId = string.IsNullOrEmpty(assigns[i].LotAtt08) ? null : new Number { FNumber = assigns[i].LotAtt08 },
                            FAppQty = assigns[i].ShippingQty.Value,
                            FActualQty = assigns[i].ShippingQty.Value,
                            FParentMaterialId = new Number() { FNumber = lengthParam.FParentMaterialId__FNumber },
                            FBaseUnitId = new Number() { FNumber = lengthParam.FBaseUnitId__FNumber },
                            FStockUnitId = new Number() { FNumber = lengthParam.FStockUnitId__FNumber },
                            FOwnerId = new Number() { FNumber = lengthParam.FOwnerId__FNumber },
                            FParentOwnerTypeId = lengthParam.FParentOwnerTypeId,
                            FParentOwnerId = new Number() { FNumber = lengthParam.FParentOwnerId__FNumber },
                            FSubReqEntrySeq = lengthParam.FSubReqEntrySeq,
                            FSubReqEntryId = lengthParam.FSubReqEntryId,
                            FUnitID = new Number() { FNumber = lengthParam.FUnitID__FNumber },
                            FPOOrderBillNo = lengthParam.FPOOrderBillNo,
                            FPOOrderSeq = lengthParam.FPOOrderSeq,
                            FSupplierId0 = new Number() { FNumber = lengthParam.FSupplierId0__FNumber },
                            FSrcBillType = lengthParam.FSrcBillType,
                            FSrcBillNo = lengthParam.FSrcBillNo,
                            FSrcEntrySeq = lengthParam.FSrcEntrySeq,
                            FSubReqBillNo = lengthParam.FSubReqBillNo,
                            FSrcInterId = lengthParam.FSrcInterId,
                            FSrcEntryId = lengthParam.FSrcEntryId,
                            FSubReqId = lengthParam.FSubReqId,
                            FPPbomBillNo = lengthParam.FPPbomBillNo,
                            FPPbomEntryId = lengthParam.FPPbomEntryId,
                            FEntity_Link = mtrlLinkParams
                        };

                        // The batch check uses the item looked up from the group's first detail,
                        // not this assignment's own item.
                        if (item?.IsBatch == true)
                            mtrlParam.FLOT = new Number { FNumber = assigns[i].PickingLot?.LotAtt04 };

                        var snsParams = new List<BaseSerialSubEntity>();
                        List<ShippingOrderSn> snsEntrys;
                        // Serial-managed status is checked against this assignment's own ItemId,
                        // matching how the first assignment is handled.
                        if (CheckItemIsSnManage(assigns[i].ItemId) && snDic.TryGetValue(assigns[i].AssignId, out snsEntrys))
                        {
                            foreach (var sn in snsEntrys)
                            {
                                var snParam = new BaseSerialSubEntity() { FSerialNo = sn.SN };
                                snsParams.Add(snParam);
                            }
                        }
                        mtrlParam.FSerialSubEntity = snsParams;
                        dtlParams.Add(mtrlParam);
                    }
                }
            }
            // A group whose details have no assignments adds nothing here, so the payload can hold
            // fewer entries than dtlDic has keys.
            erpParam.FEntity = dtlParams;

            //创建上传参数
            var upload = new UpLoadParam<OutWorkFeedSOParam>(erpParam);

            // The flag is passed as the string "true" rather than a boolean.
            upload.IsDeleteEntry = "true";
            return upload;
        }

        /// <summary>
        /// 用料
        /// </summary>
        /// <param name="so"></param>
        /// <param name="dtlDic"></param>
        /// <param name="assignDic"></param>
        /// <param name="snDic"></param>
        public virtual UpLoadParam<OutWorkFeedSOFeedParam> FeedMtrlCreateUpLoadParam(ShippingOrder so, Dictionary<string, List<ShippingOrderDetail>> dtlDic, Dictionary<double, List<ShippingOrderAssign>> assignDic, Dictionary<string, List<ShippingOrderSn>> snDic)
        {
            // Follows the same group, first-assignment and extra-entry flow as the picking
            // builder, but produces feed-bill entries. It carries a single applied quantity on the
            // existing entry and different reference fields on the new ones.
            var erpParam = new OutWorkFeedSOFeedParam();
            var dtlParams = new List<object>();

            erpParam.FID = so.SourceKey;
            foreach (var dtl in dtlDic)
            {
                var dtlEntry = dtl.Value.First();

                var item = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(dtlEntry.ItemId);

                // Like the picking builder, this gathers the assignments of every detail sharing
                // the entry key and skips the group when there are none.
                var assigns = dtl.Value.Where(d => assignDic.ContainsKey(d.Id)).SelectMany(d => assignDic[d.Id]).ToList();
                if (assigns.Count > 0)
                {
                    var assign = assigns.First();

                    // Unlike the picking detail, the updated feed entry sets only FAPPQty; it sets
                    // no actual quantity.
                    var dtlParam = new OutWorkFeedSOFeedDetailParam()
                    {
                        FEntryID = dtl.Key,
                        FStockId = new Number() { FNumber = assign.PickingStorageLocation?.ErpWarehouse?.Code },
                        FLOT = null,
                        FBomId = string.IsNullOrEmpty(assign.LotAtt08) ? null : new Number { FNumber = assign.LotAtt08 },
                        FAPPQty = assign.ShippingQty.Value
                    };

                    // A lot is filled only for batch-managed items, using the item from the
                    // group's first detail.
                    if (item?.IsBatch==true)
                        dtlParam.FLOT = new Number { FNumber = assign.PickingLot?.LotAtt04 };
                    var snParams = new List<BaseSerialSubEntity>();
                    List<ShippingOrderSn> snEntrys;
                    if (CheckItemIsSnManage(assign.ItemId) && snDic.TryGetValue(assign.AssignId, out snEntrys))
                    {
                        foreach (var sn in snEntrys)
                        {
                            var snParam = new BaseSerialSubEntity() { FSerialNo = sn.SN };
                            snParams.Add(snParam);
                        }
                    }
                    dtlParam.FSerialSubEntity = snParams;
                    dtlParams.Add(dtlParam);

                    var lengthParams = new OutWorkFeedSODetailQueryParam();
                    // Queries the ERP's sub-feed rows for this entry id. The first row is the
                    // template for sub-requisition, source bill, keeper and parent-owner fields on
                    // the new entries.
                    var lengthDt = AppRuntime.Service.Resolve<EventMessages.ErpUpdaLoad.IErpUpload>().GetErpParamList<OutWorkFeedSODetailQueryParam>("SUB_FEEDMTRL", "and FEntity_FEntryID = {0}".L10nFormat(dtl.Key), lengthParams);
                    var lengthParam = lengthDt?.FirstOrDefault();

                    // One link record per returned row, shared by every new entry of this group as
                    // a single list instance.
                    var mtrlLinkParams = new List<FeedMtrlLinkParam>();
                    foreach (var dr in lengthDt)
                    {
                        var mtrlLinkParam = new FeedMtrlLinkParam()
                        {
                            FEntity_Link_FRuleId = dr.FEntity_Link_FRuleId,
                            FEntity_Link_FBaseActualQty = dr.FEntity_Link_FBaseActualQty,
                            FEntity_Link_FBaseActualQtyOld=dr.FEntity_Link_FBaseActualQtyOld,
                            FEntity_Link_FSBillId=dr.FEntity_Link_FSBillId,
                            FEntity_Link_FSId=dr.FEntity_Link_FSId,
                            FEntity_Link_FSTableName=dr.FEntity_Link_FSTableName
                        };
                        mtrlLinkParams.Add(mtrlLinkParam);
                    }

                    // Starts at index 1 because the first assignment was already written into the
                    // existing entry above.
                    for(var i=1;i<assigns.Count;i++)
                    {
                        // FAPPQty, FActualQty and FScrapQty are all set from the assignment's
                        // shipping quantity.
                        var mtrlParam = new OutWorkFeedSOCreateDetailParam()
                        {
                            FMaterialId = new Number() { FNumber = assigns[i].Item?.Code },
                            FStockId = new Number() { FNumber = assigns[i].PickingStorageLocation?.ErpWarehouse?.Code },
                            FLot = null,
                            FBomId= string.IsNullOrEmpty(assigns[i].LotAtt08) ? null : new Number { FNumber = assigns[i].LotAtt08 },
                            FAPPQty = assigns[i].ShippingQty.Value,
                            FParentMaterialId = new Number() { FNumber = lengthParam.FParentMaterialId__FNumber },
                            FSubReqEntryId = lengthParam.FSubReqEntryId,
                            FSUBReqBillNo = lengthParam.FSUBReqBillNo,
                            FActualQty = assigns[i].ShippingQty.Value,
                            FScrapQty=assigns[i].ShippingQty.Value,
                            FSrcBillNo=lengthParam.FSrcBillNo,
                            FKeeperTypeId=lengthParam.FKeeperTypeId,
                            FKeeperId = new Number() { FNumber = lengthParam.FKeeperId__FNumber },
                            FParentOwnerTypeId = lengthParam.FParentOwnerTypeId,
                            FParentOwnerId = new Number() { FNumber = lengthParam.FParentOwnerId__FNumber },
                            FEntity_Link = mtrlLinkParams
                        };

                        // This type names its lot property FLot, not FLOT as in the picking
                        // entries.
                        if (item?.IsBatch == true)
                            mtrlParam.FLot = new Number { FNumber = assigns[i].PickingLot?.LotAtt04 };
                        var snsParams = new List<BaseSerialSubEntity>();
                        List<ShippingOrderSn> snsEntrys;
                        if (CheckItemIsSnManage(assigns[i].ItemId) && snDic.TryGetValue(assigns[i].AssignId, out snsEntrys))
                        {
                            foreach (var sn in snsEntrys)
                            {
                                var snParam = new BaseSerialSubEntity() { FSerialNo = sn.SN };
                                snsParams.Add(snParam);
                            }
                        }
                        mtrlParam.FSerialSubEntity = snsParams;
                        dtlParams.Add(mtrlParam);
                    }

                }
            }

            // Entries appear in group order, each updated entry followed by the new entries from
            // its later assignments.
            erpParam.FEntity = dtlParams;

            //创建上传参数
            var upload = new UpLoadParam<OutWorkFeedSOFeedParam>(erpParam);

            // As with the picking payload, the flag is the string "true".
            upload.IsDeleteEntry = "true";
            return upload;
        }

        /// <summary>
        /// 通过单据来源类型分组. 
        /// </summary>
        /// <param name="orders">出库单</param>
        public virtual void GroupingOtherOutSOBySourceType(List<ShippingOrder> orders)
        {
            
            // 处理原始单据为调入单的单据，传 调入单 库存事务类型
            var pickPackShipOrderList = orders.Where(s => s.SourceType == SourceType.TransferIn).ToList();
            // Only orders whose source type is TransferIn or Transfer are passed on; any other
            // source type is not posted by this method. Both calls run even when their filtered
            // list is empty.
            this.ShippingSaveInvTransactionsToInf<ShippingOrder>(pickPackShipOrderList, OrderType.OtherSO, 0, SourceType.TransferIn);

            // 处理原始单据为调拨单的单据，传 调拨单 库存事务类型
            var pickPackShipOrderList2 = orders.Where(s => s.SourceType == SourceType.Transfer).ToList();
            // Transfer-sourced orders use the same OtherSO order type but pass 1 instead of 0,
            // together with their own source type.
            this.ShippingSaveInvTransactionsToInf<ShippingOrder>(pickPackShipOrderList2, OrderType.OtherSO, 1, SourceType.Transfer);
        }
    }
}
