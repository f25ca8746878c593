/*
 * Builds the ERP upload payloads for MisDelivery documents from a shipping order and its picks,
 * and writes back the keys the ERP returns. CreateMisDeliveryUpLoadParam sends one entry per pick.
 * SaveMisDeliveryUpLoadParam sends one entry per dictionary key, summing that key's picks, and
 * uses the order's ErpKey as the bill id. MisDeliverySetErpkey parses an ERP response and, in one
 * transaction, stores the bill key and number on the order header and the returned entry ids on
 * the picks. Both payload builders apply the same lot, production date, BOM and serial rules,
 * decided by each item's stock data.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using CYVIVO.Core.InvOrgExt;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams;
using CYVIVO.Inventory.Commom;
using CYVIVO.LogEvent;
using CYVIVO.Resources.Employees;
using CYVIVO.Rbac;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderUploadController : DomainController
    {
        #region ERP回写
        /// <summary>
        /// 现销出库UpLoad
        /// </summary>
        public virtual Dictionary<double,string> MisDeliverySetErpkey(string ResponseCode, ShippingOrder order, Dictionary<double, List<ShippingOrderAssign>> keys)
        {
            //回写单据ERPKEY成功
            var data = Resolve<IErpUpload>().GetReceiveBillRes("STK_MisDelivery", ResponseCode, new MisDeliveryRes());
            // Nothing is written when parsing fails, but a map of pick ErpKey values is still
            // returned below.
            if (data.IsSuccess)
            {
                List<MisDeliveryRes> result = data.Result as List<MisDeliveryRes>;
                // The header update and all pick updates share this transaction and are committed
                // together only when Complete is reached.
                using (var ts = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
                {
                    //回写单据头
                    DB.Update<ShippingOrder>().Set(s => s.ErpKey, ResponseCode).Set(s => s.ErpNo, result.First().FBillNo)
                        .Where(s => s.Id == order.Id).Execute();
                    // Details are grouped by SourceKey, and each group is matched against the
                    // response rows whose FEntity_Link_FSId equals that key.
                    var _lists = order.ShippingOrderDetailList.GroupBy(p => p.SourceKey).ToDictionary(p => p.Key, s => s.ToList());
                    foreach (var dtlPair in _lists)
                    {
                        var values = result.Where(s => s.FEntity_Link_FSId == dtlPair.Key).ToList();
                        var _shippingOrderAssigns = new List<ShippingOrderAssign>();
                        foreach (var detail in dtlPair.Value)
                        {
                            // Picks are collected in detail order and then list order; that order
                            // is what pairs them with response rows below.
                            if (keys.TryGetValue(detail.Id, out var detailAssigns))
                            {
                                _shippingOrderAssigns.AddRange(detailAssigns);
                            }
                        }

                        // Rows and picks are paired by position only when their counts match; for
                        // example, with 3 rows and 2 picks the whole group is skipped and those
                        // picks keep their previous ErpKey.
                        if (values.Count == _shippingOrderAssigns.Count)
                        {
                            for (var i = 0; i < _shippingOrderAssigns.Count; i++)
                            {
                                // Each pick gets its ErpKey set both on the object in memory and
                                // on its database row.
                                _shippingOrderAssigns[i].ErpKey = values[i].FEntity_Fentryid;
                                DB.Update<ShippingOrderAssign>().Set(s => s.ErpKey, values[i].FEntity_Fentryid)
                                    .Where(s => s.Id == _shippingOrderAssigns[i].Id).Execute();
                            }
                        }
                    }


                    ts.Complete();
                }

            }

            // The returned map comes from the order's pick list, keyed by pick Id, whether or not
            // the response succeeded.
            var erpKeys = order.ShippingOrderAssignList.ToDictionary(assign => assign.Id, assign => assign.ErpKey);
            return erpKeys;
        }

        /// <summary>
        /// 外销出库保存回写Param
        /// </summary>
        public virtual UpLoadParam<MisDeliverySaveParam> SaveMisDeliveryUpLoadParam(ShippingOrder so, Dictionary<string, List<ShippingOrderAssign>> assignDic, Dictionary<string, List<ShippingOrderSn>> snDic)
        {
            MisDeliverySaveParam misDeliverySaveParam = new MisDeliverySaveParam();
            var _dList = new List<MisDeliveryDtl>();
            // The shipper code of the order's first pick is used as F_evtatro_BaseFLR for the
            // whole bill.
            var rei = so.ShippingOrderAssignList.FirstOrDefault()?.Shipper?.Code;

            // FID comes from the order's ErpKey, so it refers to a bill that already exists in the
            // ERP.
            misDeliverySaveParam.FID = so.ErpKey;
            misDeliverySaveParam.F_evtatro_LLRR = new StaffNumber { FSTAFFNUMBER = so.Picker?.Code };
            misDeliverySaveParam.F_evtatro_BaseFLR = new StaffNumber { FSTAFFNUMBER = rei };
            misDeliverySaveParam.F_evtatro_QTCRKDYWLX = new Number { FNumber = so.Transaction.Code };

            // Each dictionary entry becomes one ERP entry: FEntryID is the key, and the quantity
            // is the sum over all its picks, with the serials of all its picks. Warehouse, BOM and
            // lot are taken from the first pick only. For example, picks of 3 and 2 under one key
            // send FQty 5.
            foreach (var item in assignDic)
            {
                var assign = item.Value.First();
                MisDeliveryDtl subEntity = new MisDeliveryDtl
                {
                    FEntryID = item.Key,
                    FQty = item.Value.Sum(s => s.ShippingQty).Value,
                    FStockId = new Number { FNumber = assign.PickingStorageLocation?.ErpWarehouse?.Code },
                    FBomId = string.IsNullOrEmpty(assign.LotAtt08) ? null : new Number { FNumber = assign.LotAtt08 },
                };
                var subDto = subEntity;
                // Stock data is read once per entry, for the first pick's item.
                var itemStockData = Resolve<ItemExtController>().GetItemStockData(assign.ItemId);
                // A lot number, from the picking lot's LotAtt04, is sent only when IsBatch is
                // true; a null or false value leaves FLot unset.
                if (itemStockData.IsBatch == true)
                {
                    subDto.FLot = new Number { FNumber = assign.PickingLot?.LotAtt04 };
                }
                // A production date is sent only for items with a positive ShelfLife.
                if (itemStockData.ShelfLife > (decimal)0)
                {
                    subDto.FProduceDate = assign.PickingLot?.LotAtt01.ToString();
                }
                List<BaseSerialSubEntity> baseSerialSubEntities = new List<BaseSerialSubEntity>();
                // Serial numbers are gathered from every pick of the entry by its AssignId.
                if (CheckItemIsSnManage(assign.ItemId))
                {
                    // Picks without an entry in snDic contribute no serials, and the rest are
                    // added in pick order.
                    foreach (var ssn in item.Value.Where(a => snDic.ContainsKey(a.AssignId)).SelectMany(a => snDic[a.AssignId]))
                    {
                        var sn = new BaseSerialSubEntity { FSerialNo = ssn.SN };
                        baseSerialSubEntities.Add(sn);

                    }
                }


                // An empty serial list is still assigned when the item is not serial-managed or
                // has no serials.
                subDto.FSerialSubEntity = baseSerialSubEntities;

                _dList.Add(subDto);
            }
            // Entries appear in the order in which the dictionary enumerates its keys.
            misDeliverySaveParam.FEntity = _dList;
            UpLoadParam<MisDeliverySaveParam> data = new UpLoadParam<MisDeliverySaveParam>(misDeliverySaveParam);
            return data;
        }
        /// <summary>
        /// 外销出库UpLoad
        /// </summary>
        public virtual UpLoadParam<MisDeliveryCreateParam> CreateMisDeliveryUpLoadParam(ShippingOrder so, List<ShippingOrderAssign> assignList, Dictionary<string, List<ShippingOrderSn>> snDic)
        {
            var misDeliveryCreateParam = new MisDeliveryCreateParam();

            var _dList = new List<MisDeliveryCreateDtl>();
            // Unlike the save payload, F_evtatro_BaseFLR here is the current identity's employee
            // code, not a shipper code.
            var emp = RF.GetById<Employee>(AppRuntime.IdentityId);
            misDeliveryCreateParam.FBillNo = so.No;
            misDeliveryCreateParam.FDeptId = new Number { FNumber = so.Enterprise?.Code };
            // The stock organisation is the external id that InvOrgExtController returns.
            misDeliveryCreateParam.FStockOrgId = new Number { FNumber = Resolve<InvOrgExtController>().GetExternalId() };
            misDeliveryCreateParam.F_evtatro_LLRR = new StaffNumber { FSTAFFNUMBER = so.Picker?.Code };
            misDeliveryCreateParam.F_evtatro_BaseFLR = new StaffNumber { FSTAFFNUMBER = emp?.Code };
            misDeliveryCreateParam.F_evtatro_QTCRKDYWLX = new Number { FNumber = so.Transaction.Code };
            // Each pick becomes its own entry with its own quantity. Picks are not merged here, so
            // two picks of one item send two entries.
            foreach (var assign in assignList)
            {
                var createDtl = new MisDeliveryCreateDtl
                {

                    FMaterialId = new Number { FNumber = assign.Item.Code },
                    FQty = assign.ShippingQty.Value,
                    FStockId = new Number { FNumber = assign.PickingStorageLocation?.ErpWarehouse?.Code },
                    FBomId = string.IsNullOrEmpty(assign.LotAtt08) ? null : new Number { FNumber = assign.LotAtt08 },
                };
                var dto = createDtl;
                // The lot and production date rules match the save payload, but here they are
                // checked for every pick.
                var itemStockData = Resolve<ItemExtController>().GetItemStockData(assign.ItemId);
                if (itemStockData.IsBatch == true)
                {
                    dto.FLot = new Number { FNumber = assign.PickingLot?.LotAtt04 };
                }
                if (itemStockData.ShelfLife > 0)
                {
                    dto.FProduceDate = assign.PickingLot?.LotAtt01.ToString();
                }
                List<BaseSerialSubEntity> baseSerialSubEntities = new List<BaseSerialSubEntity>();
                // Serials are looked up by the pick's AssignId, and only for items that are
                // serial-managed.
                if (CheckItemIsSnManage(assign.ItemId) && snDic.TryGetValue(assign.AssignId, out var fd1))
                {
                    foreach (var ssn in fd1)
                    {
                        var sn = new BaseSerialSubEntity { FSerialNo = ssn.SN };
                        baseSerialSubEntities.Add(sn);

                    }
                }
                // The list is assigned even when it is empty.
                dto.FSerialSubEntity = baseSerialSubEntities;

                _dList.Add(dto);
            }

            misDeliveryCreateParam.FEntity = _dList;
            // The create payload is wrapped in the same UpLoadParam container that the save method
            // uses.
            UpLoadParam<MisDeliveryCreateParam> data = new UpLoadParam<MisDeliveryCreateParam>(misDeliveryCreateParam);

            return data;
        }

        #endregion
    }
}
