/*
 * Handles scan-driven after-sales returns, returns to SMT, label lookups, move put-away submission
 * and whole-bill allocation for inventory moves. Most scan methods share one path.
 * WMSUtil.GetLabelSnDataByBarcode turns a barcode into on-hand rows, and labelContext loads the
 * matching label records. The rows' storage locations are fetched in one query and keyed by id.
 * Each label is then matched back to its row by Sn == No and projected into SnDataBaseContainsPro.
 * The submit paths publish InvMoveAuditedEvent through eventBus. SubmitShipMove goes on to run
 * CreateInvmoveData, InInvMoveScanLabel, PackingLabelBusy.DealWholeAllot and a CanConfirmEvent in
 * that order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Newtonsoft.Json;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.WMS;
using CYVIVO.EventMessages.WMS.Inv;
using CYVIVO.Items;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Packages;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Resources;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Adjust;
using CYVIVO.WMS.INV.Interfaces.Datas;
using CYVIVO.WMS.INV.Move;
using CYVIVO.WMS.Labels;
using CYVIVO.WorkFlow;
using System.Linq.Expressions;
using CYVIVO.Recheck.Common;
using Location = CYVIVO.Inventory.Common.Location;
using System.Collections.Concurrent;
using static CYVIVO.WorkFlow.WFItemComm;
using OfficeOpenXml;
using CYVIVO.WMS.Shipment.Interfaces;
using OnhandData = CYVIVO.WMS.Shipment.Interfaces.OnhandData;


namespace CYVIVO.WMS.INV.Interfaces
{
    public partial class InvMoveController : DomainController, IInvMove
    {
        #region 库内售后退货（返备库）

        /// <summary>
        /// Builds return rows for the labels behind a barcode, choosing one of three branches. When
        /// storeName is above zero it is used as a storage location id. Otherwise, when
        /// targetSourceLocCode is not null, it is used as a location code. In both cases every
        /// label's location must share that location's ERP warehouse name. If neither is given,
        /// each label is checked for outsource locks and ERP sub-warehouse rules, and failures are
        /// collected. Only this third branch also checks the rows against on-hand counts.
        /// </summary>
        public RidScanSnReturnData ScanSnReturn(double? warehouseId, string barcode,string targetSourceLocCode,double storeName)
        {
            RidScanSnReturnData rst = new RidScanSnReturnData();
            // Each resolved row carries a serial number, location id, lot, LPN, project number and
            // on-hand state. Labels are later paired with these rows by serial number.
            List<LabelSnLocationData> labelSns = WMSUtil.GetLabelSnDataByBarcode(barcode);
            var nos = labelSns.Select(s =>s.Sn).ToList();
            List<LabelEagerData> labels = labelContext.GetLabelEagerLoadByNos(nos);
            // Thrown when none of the serial numbers resolved from the barcode has a label record.
            // The message lists those serial numbers.
            if (labels.IsEmpty())
            {
                throw new ValidationException(
                    "获取标签为空".L10nFormat(labelSns.Select(t => t.Sn).ToEagerLoadStrings()));
            }

            var stores = new List<StorageLocation>();
            // Only rows that have a location id contribute. When none do, the query is skipped and
            // the dictionary below stays empty, so every label ends up with no matched location.
            var locIds = labelSns.Where(p => p.StorageLocationId != null).Select(p => p.StorageLocationId.Value).ToList();
            if (locIds.IsNotEmpty())
            {
                // The filter keeps only locations in warehouse code LK003. A label stored in any
                // other warehouse gets no dictionary entry, and the ERP name check below rejects
                // it.
                stores = Db.Context().Query<StorageLocation>().Where(p => p.Warehouse.Code == "LK003" && locIds.Contains(p.Id)).ToList();
            }
            var locDic = stores.ToDictionary(p => p.Id);

            List<string> errors = new List<string>();
            rst.SnDatas = new List<SnDataBaseContainsPro>();
            // isSer and isLocation are never changed here, so every row gets false for both.
            // isSameErp is recomputed per label only in the third branch; the first two branches
            // write false.
            bool isSer = false;
            bool isLocation = false;
            bool isSameErp = false;
            string errorMsg;
            if (storeName > 0)
            {
                // The whole barcode is checked against this one location. If its id does not exist
                // the scan fails before any label is examined.
                StorageLocation StorageLocations = Db.Context().Query<StorageLocation>().Where(s => s.Id == storeName).FirstOrDefault();
                if (StorageLocations == null)
                {
                    throw new ValidationException("未找到库位".L10N());
                }

                // This lambda has no try/catch, so the first label that fails the ERP warehouse
                // check aborts the scan and the rest are not checked.
                labels.ForEach(f =>
                {

                    // When the row has a location id, TryGetValue overwrites wLoc with null on a
                    // miss. When the row has no location id, wLoc stays this fresh instance and is
                    // compared using its unset ErpWarehouseName.
                    StorageLocation wLoc = new StorageLocation();
                    var labelSn = labelSns.FirstOrDefault(a => a.Sn == f.No);
                    if (labelSn != null && labelSn.StorageLocationId != null)
                    {
                        locDic.TryGetValue(labelSn.StorageLocationId.Value, out wLoc);
                    }
                    // Example: the chosen location belongs to ERP warehouse "A" and the label sits
                    // in a location of ERP warehouse "B". The exception names both, and nothing is
                    // returned.
                    if (wLoc == null || wLoc.ErpWarehouseName!= StorageLocations.ErpWarehouseName)
                    {
                        throw new ValidationException($"扫描的标签为{wLoc?.ErpWarehouseName}，不是{StorageLocations.ErpWarehouseName}的库存");
                    }
                   
                    rst.SnDatas.Add(new SnDataBaseContainsPro
                    {
                        ItemCode = f.ItemCode,
                        ItemName = f.ItemName,
                        Qty = f.Qty,
                        Sn = f.No,
                        UnitName = f.ItemUnitName,
                        ItemExtProp = f.ItemExtProp,
                        ItemExtPropName = f.ItemExtPropName,
                        LotCode = f.Lot,
                        Lpn = labelSn?.Lpn,
                        ProjectNo = labelSn?.ProjectNo,
                        StorageLocationCode = wLoc == null ? "" : wLoc.Code,
                        StorerCode = labelSn?.StorerCode,
                        TaskNo = labelSn?.TaskNo,
                        WarehouseId = labelSn?.WarehouseId,
                        Status = labelSn?.OnhandState.ToLabel(),
                        IsSerialNumber = isSer,
                        IsLocation = isLocation,
                        ItemManager = f.ItemManager,
                        ItemSpecificationModel = f.ItemSpecificationModel,
                        IsSameErpLoc = isSameErp,
                        ErpWhCode = wLoc == null ? "" : wLoc.ErpWarehouseCode,
                        ErpWhName = wLoc == null ? "" : wLoc.ErpWarehouseName,
                    });
                });

                // Returns without the on-hand count check that the third branch runs.
                return rst;
            }

            else if (targetSourceLocCode != null)
            {
                // The location is looked up by code here rather than by id. After that, the
                // per-label rule is the same as in the id branch.
                StorageLocation StorageLocations = Db.Context().Query<StorageLocation>().Where(s => s.Code == targetSourceLocCode)
               .FirstOrDefault();
                if (StorageLocations == null)
                {
                    throw new ValidationException("未找到库位".L10N());
                }

                // Uses a foreach rather than ForEach, with the same effect: the first mismatch
                // throws and stops the loop.
                foreach (var f in labels)
                {

                    StorageLocation wLoc = new StorageLocation();
                    var labelSn = labelSns.FirstOrDefault(a => a.Sn == f.No);
                    if (labelSn != null && labelSn.StorageLocationId != null)
                    {
                        locDic.TryGetValue(labelSn.StorageLocationId.Value, out wLoc);
                    }
                    if (wLoc == null || wLoc.ErpWarehouseName != StorageLocations.ErpWarehouseName)
                    {
                        throw new ValidationException($"扫描的标签为{wLoc?.ErpWarehouseName}，不是{StorageLocations.ErpWarehouseName}的库存");
                    }

                    rst.SnDatas.Add(new SnDataBaseContainsPro
                    {
                        ItemCode = f.ItemCode,
                        ItemName = f.ItemName,
                        Qty = f.Qty,
                        Sn = f.No,
                        UnitName = f.ItemUnitName,
                        ItemExtProp = f.ItemExtProp,
                        ItemExtPropName = f.ItemExtPropName,
                        LotCode = f.Lot,
                        Lpn = labelSn?.Lpn,
                        ProjectNo = labelSn?.ProjectNo,
                        StorageLocationCode = wLoc == null ? "" : wLoc.Code,
                        StorerCode = labelSn?.StorerCode,
                        TaskNo = labelSn?.TaskNo,
                        WarehouseId = labelSn?.WarehouseId,
                        Status = labelSn?.OnhandState.ToLabel(),
                        IsSerialNumber = isSer,
                        IsLocation = isLocation,
                        ItemManager = f.ItemManager,
                        ItemSpecificationModel = f.ItemSpecificationModel,
                        IsSameErpLoc = isSameErp,
                        ErpWhCode = wLoc == null ? "" : wLoc.ErpWarehouseCode,
                        ErpWhName = wLoc == null ? "" : wLoc.ErpWarehouseName,
                    });
                }
                return rst;
            }

                // Default branch with no target location given. The checks inside the try are
                // collected per label, so the user sees every failing label in one message.
                foreach (var f in labels)
            {
                
                StorageLocation wLoc = new StorageLocation();
                var labelSn = labelSns.FirstOrDefault(a => a.Sn == f.No);
                if (labelSn != null && labelSn.StorageLocationId != null)
                {
                    locDic.TryGetValue(labelSn.StorageLocationId.Value, out wLoc);
                }
                // Called before the try block. Any exception from this call, or from the outsource
                // query below, ends the scan at once instead of being collected.
                var stand = StandardsUtil.CheckStandOut(new OnhandData
                {
                    Name = f.ItemName,
                    Lot = f.Lot,
                    ProjectNo = labelSn?.ProjectNo,
                    SortCode = wLoc?.SortCode
                }, null);

                // True when the item defines an outsource storage location equal to the label's
                // current location. Such stock may only leave by outsourcing, so the label is
                // rejected inside the try.
                bool isOac = Db.Context().Query<ItemExt>().Where(p => p.ItemId == f.ItemId && p.OutsourceStorageLocationId != null && p.OutsourceStorageLocationId == wLoc.Id).Any();

                try
                {
                    if (isOac)
                    {
                        throw new ValidationException("此批次[{0}]扫描的物料代码[{1}]对应的库位[{2}]只允许做外协出库，不允许做生产领用".L10nFormat(f.Lot, f.ItemCode, wLoc.Code));
                    }

                    // isSameErp is reset for each label and then derived. With no warehouse id, a
                    // label with an LPN is rejected, and a location that is not OnLine, or whose
                    // type type is NonOnLine, marks the row as same-ERP. With a warehouse id and a
                    // multi new plant, the row is also marked same-ERP.
                    if (!rst.IsSameErpLoc)
                    {
                        isSameErp = false;
                        var isMulNew = WMSUtil.IsMulNewlyBuildPlant(warehouseId);
                        if (warehouseId == null)
                        {
                            if (!string.IsNullOrEmpty(f.Lpn))
                                throw new ValidationException("未输入仓库默认值，不支持扫描带LPN标签");

                            if (wLoc.WarehouseType != StorageLocationType.OnLine || wLoc.WarehouseTypeType == WarehouseTypeType.NonOnLine)
                            {
                                isSameErp = true;
                            }
                        }
                        else
                        {
                            if (isMulNew)
                            {
                                // This assigns the method parameter, so the change carries into
                                // the following iterations. Example: two labels with warehouseId 5
                                // in a multi new plant. The first label sets warehouseId to null
                                // and isSameErp to true. The second then takes the null branch,
                                // where the LPN and location type checks apply.
                                warehouseId = null;
                                isSameErp = true;
                            }
                        }
                    }
                    else
                    {
                        isSameErp = true;
                    }

                    // Without a warehouse id, only labels marked same-ERP above may pass. An
                    // OnLine location that is not of type NonOnLine fails here.
                    if (warehouseId == null && !isSameErp)
                    {
                            throw new ValidationException("此功能只支持ERP子库不同的库存".L10nFormat(f.ItemCode, wLoc.Code));
                    }

                    rst.SnDatas.Add(new SnDataBaseContainsPro
                    {
                        ItemCode = f.ItemCode,
                        ItemName = f.ItemName,
                        Qty = f.Qty,
                        Sn = f.No,
                        UnitName = f.ItemUnitName,
                        ItemExtProp = f.ItemExtProp,
                        ItemExtPropName = f.ItemExtPropName,
                        LotCode = f.Lot,
                        Lpn = labelSn?.Lpn,
                        ProjectNo = labelSn?.ProjectNo,
                        StorageLocationCode = wLoc == null ? "" : wLoc.Code,
                        StorerCode = labelSn?.StorerCode,
                        TaskNo = labelSn?.TaskNo,
                        WarehouseId = labelSn?.WarehouseId,
                        Status = labelSn?.OnhandState.ToLabel(),
                        IsSerialNumber = isSer,
                        IsLocation = isLocation,
                        ItemManager = f.ItemManager,
                        ItemSpecificationModel = f.ItemSpecificationModel,
                        IsSameErpLoc = isSameErp,
                        ErpWhCode = wLoc == null ? "" : wLoc.ErpWarehouseCode,
                        ErpWhName = wLoc == null ? "" : wLoc.ErpWarehouseName,
                    });
                }
                catch (Exception ex)
                {
                    // Only the message is kept. All messages are joined and thrown as one
                    // ValidationException once the loop ends, so no rows are returned when any
                    // label fails.
                    errors.Add(ex.Message);
                }

            }

            if (errors.IsNotEmpty())
            {
                errorMsg = errors.JoinToString();
                throw new ValidationException(errorMsg);
            }

            // Counts rows, not quantities, in the on-hand view with state 0 and qty above
            // AVAILABLE_QTY_FOR_ROHS. The count is taken over the whole view, not filtered by
            // warehouse.
            var staSql = @"select  id, name, lot,project_no,sort_code from v_lotlpn_onhand where lotlpn_onhand_state =0 
                          and  qty - AVAILABLE_QTY_FOR_ROHS  > 0";
            // Groups by an anonymous type of name, lot, project number and sort code. The key
            // built in the loop below has the same property names, order and types, so the two are
            // the same anonymous type and compare by value.
            var ItemStandStats = Db.Context().FromSql(staSql).ToList().GroupBy(s => new
            {
                name = s.Value<string>("NAME"), lot = s.Value<string>("LOT"), project_no = s.Value<string>("PROJECT_NO"),sort_code = s.Value<string>("SORT_CODE")
            }).ToDictionary(d => d.Key, d => d.Count() );
            foreach (var c in rst.SnDatas)
            {
                // The row's storage location code fills the sort_code slot. A label therefore
                // matches only when its location code equals the view's SORT_CODE value.
                var key = new
                {
                    name = c.ItemName,
                    lot = c.LotCode,
                    project_no = c.ProjectNo,
                    sort_code = c.StorageLocationCode
                };
              // Each scanned label uses up one counted row. Example: the view has 2 rows for a key
              // and 3 labels share that key. The first label leaves 1. The second leaves 0 and the
              // key is removed. The third no longer finds the key and throws the mismatch message.
              if (ItemStandStats.ContainsKey(key))
               {
                    var count = ItemStandStats[key] - 1;
                    ItemStandStats[key] = count;
                   if (ItemStandStats[key] < 0)
                   {
                       throw new ValidationException($"所选标签【物料:{c.ItemName} 批次:{c.LotCode} 项目号:{c.ProjectNo}  库位:{c.StorageLocationCode}】与库存数量不符，请检查");
                   }

                   if (ItemStandStats[key] == 0)
                   {
                        ItemStandStats.Remove(key);
                   }
               }
               else
               {
                   throw new ValidationException($"所选标签【物料:{c.ItemName} 批次:{c.LotCode} 项目号:{c.ProjectNo}  库位:{c.StorageLocationCode}】与库存数量不符，请检查");
               }
            }

            // Reached only when every label passed the per-label checks and found a counted
            // on-hand row.
            return rst;

        }
        #endregion 库内售后退货（返备库)

        #region 返备2SMT

        /// <summary>
        /// Builds return-to-SMT rows for the labels behind a barcode. standardState is cast to
        /// double and used as a storage location id; the only check on that location is that it
        /// exists. Compared with the default branch of ScanSnReturn, serial-numbered labels are
        /// refused, locations are not limited to one warehouse, there is no multi-plant handling,
        /// and the on-hand count is limited to the given location.
        /// </summary>
        public RidScanSnReturnData ReturnToSMT(double? warehouseId, string barcode, double standardState)
        {
            RidScanSnReturnData rst = new RidScanSnReturnData();
            List<LabelSnLocationData> labelSns = WMSUtil.GetLabelSnDataByBarcode(barcode);
            var targetLocation = Db.Context().Query<StorageLocation>().ById((double)standardState);
            // The message gets standardState as its format argument, so the missing id can be
            // shown.
            if (targetLocation == null)
            {
                throw new ValidationException("未找到库位".L10nFormat(standardState));
            }
            List<string> noList = labelSns.Select(t => t.Sn).ToList();
            List<LabelEagerData> labels = labelContext.GetLabelEagerLoadByNo(noList);
            if (labels.IsEmpty())
            {
                throw new ValidationException(
                    "获取标签为空".L10nFormat(labelSns.Select(t => t.Sn).ToEagerLoadStrings()));
            }

            

            var stores = new List<StorageLocation>();
            var locIds = labelSns.Where(p => p.StorageLocationId != null).Select(p => p.StorageLocationId.Value).ToList();
            if (locIds.IsNotEmpty())
            {
                // All of the rows' locations are loaded, with no warehouse filter, so any stored
                // label can resolve its location.
                stores = Db.Context().Query<StorageLocation>().Where(p => locIds.Contains(p.Id)).ToList();
            }
            var locDic = stores.ToDictionary(p => p.Id);

            List<string> errors = new List<string>();
            rst.SnDatas = new List<SnDataBaseContainsPro>();
            bool isSer = false;
            bool isLocation = false;
            bool isSameErp = false;
            string errorMsg;

            foreach (var f in labels)
            {
                // Thrown outside the try, so the first serial-numbered label aborts the whole scan
                // instead of being collected with other errors.
                if (f.IsSerialNumber == true)
                {
                    throw new ValidationException("批次返SMT功能不支持序列号行");
                }
                
                StorageLocation wLoc = new StorageLocation();
                var labelSn = labelSns.FirstOrDefault(a => a.Sn == f.No);
                if (labelSn != null && labelSn.StorageLocationId != null)
                {
                    locDic.TryGetValue(labelSn.StorageLocationId.Value, out wLoc);
                }
                var stand = StandardsUtil.CheckStandOut(new OnhandData
                {
                    Name = f.ItemName,
                    Lot = f.Lot,
                    ProjectNo = labelSn?.ProjectNo,
                    SortCode = wLoc?.SortCode
                }, null);

                bool isOac = Db.Context().Query<ItemExt>().Where(p => p.ItemId == f.ItemId && p.OutsourceStorageLocationId != null && p.OutsourceStorageLocationId == wLoc.Id).Any();

                try
                {
                    if (isOac)
                    {
                        throw new ValidationException("此批次[{0}]扫描的物料代码[{1}]对应的库位[{2}]只允许做外协出库，不允许做生产领用".L10nFormat(f.Lot, f.ItemCode, wLoc.Code));
                    }

                    // Same derivation as in ScanSnReturn without the multi-plant step. A warehouse
                    // id leaves isSameErp false. Without one, an LPN label is rejected, and a
                    // non-OnLine or NonOnLine location sets isSameErp true.
                    if (!rst.IsSameErpLoc)
                    {
                        isSameErp = false;
                        if (warehouseId == null)
                        {
                            if (!string.IsNullOrEmpty(f.Lpn))
                                throw new ValidationException("未输入仓库默认值，不支持扫描带LPN标签");

                            if (wLoc.WarehouseType != StorageLocationType.OnLine || wLoc.WarehouseTypeType == WarehouseTypeType.NonOnLine)
                            {
                                isSameErp = true;
                            }
                        }
                    }
                    else
                    {
                        isSameErp = true;
                    }

                    // Unlike ScanSnReturn, no rule here rejects a missing warehouse id when
                    // isSameErp is false, so such rows are added with IsSameErpLoc false.
                    rst.SnDatas.Add(new SnDataBaseContainsPro
                    {
                        ItemCode = f.ItemCode,
                        ItemName = f.ItemName,
                        Qty = f.Qty,
                        Sn = f.No,
                        UnitName = f.ItemUnitName,
                        ItemExtProp = f.ItemExtProp,
                        ItemExtPropName = f.ItemExtPropName,
                        LotCode = f.Lot,
                        Lpn = labelSn?.Lpn,
                        ProjectNo = labelSn?.ProjectNo,
                        StorageLocationCode = wLoc == null ? "" : wLoc.Code,
                        StorerCode = labelSn?.StorerCode,
                        TaskNo = labelSn?.TaskNo,
                        WarehouseId = labelSn?.WarehouseId,
                        Status = labelSn?.OnhandState.ToLabel(),
                        IsSerialNumber = isSer,
                        IsLocation = isLocation,
                        ItemManager = f.ItemManager,
                        ItemSpecificationModel = f.ItemSpecificationModel,
                        IsSameErpLoc = isSameErp,
                        ErpWhCode = wLoc == null ? "" : wLoc.ErpWarehouseCode,
                        ErpWhName = wLoc == null ? "" : wLoc.ErpWarehouseName,
                    });
                }
                catch (Exception ex)
                {
                    errors.Add(ex.Message);
                }

            }

            if (errors.IsNotEmpty())
            {
                errorMsg = errors.JoinToString();
                throw new ValidationException(errorMsg);
            }

            // The view is filtered to on-hand rows in the target location, whose id is appended to
            // the SQL text. A label whose stock sits in any other location finds no key below and
            // is rejected.
            var staSql = @"select  id, name, lot,project_no,sort_code from v_lotlpn_onhand where lotlpn_onhand_state =0 
                          and  qty - AVAILABLE_QTY_FOR_ROHS  > 0 and STORAGE_LOCATION_ID = " + (double)standardState;
            var ItemStandStats = Db.Context().FromSql(staSql).ToList().GroupBy(s => new
            {
                name = s.Value<string>("NAME"),
                lot = s.Value<string>("LOT"),
                project_no = s.Value<string>("PROJECT_NO"),
                sort_code = s.Value<string>("SORT_CODE")
            }).ToDictionary(d => d.Key, d => d.Count());
            foreach (var c in rst.SnDatas)
            {
                var key = new
                {
                    name = c.ItemName,
                    lot = c.LotCode,
                    project_no = c.ProjectNo,
                    sort_code = c.StorageLocationCode
                };
                // One counted row per label, as in ScanSnReturn. Example: 1 matching row and 2
                // labels with the same key means the second label throws.
                if (ItemStandStats.ContainsKey(key))
                {
                    var count = ItemStandStats[key] - 1;
                    ItemStandStats[key] = count;
                    if (ItemStandStats[key] < 0)
                    {
                        throw new ValidationException($"所选标签【物料:{c.ItemName} 批次:{c.LotCode} 项目号:{c.ProjectNo}  库位:{c.StorageLocationCode}】与库存数量不符，请检查");
                    }

                    if (ItemStandStats[key] == 0)
                    {
                        ItemStandStats.Remove(key);
                    }
                }
                else
                {
                    throw new ValidationException($"所选标签【物料:{c.ItemName} 批次:{c.LotCode} 项目号:{c.ProjectNo}  库位:{c.StorageLocationCode}】与库存数量不符，请检查");
                }
            }



            return rst;
        }
        #endregion 返备2SMT

        #region 扫码获取标签信息(单据返库)

        /// <summary>
        /// Fills up to two independent parts of the result. A non-empty rid fills RIDData through
        /// GetReelInventoryByReel, and a non-empty barcode fills SnData.SnList. When both are empty
        /// the result comes back with neither filled.
        /// </summary>
        public BillScanSnReturnData ScanSn(double? warehouseId, string barcode, string rid)
        {
            BillScanSnReturnData rst = new BillScanSnReturnData();

            if (rid.IsNotEmpty())
            {
                rst.RIDData = GetReelInventoryByReel(rid, warehouseId);
            }

            if (barcode.IsNotEmpty())
            {

                List<LabelSnLocationData> labelSns = WMSUtil.GetLabelSnDataByBarcode(barcode);
                List<string> noList = labelSns.Select(t => t.Sn).ToList();
                List<LabelEagerData> labels = labelContext.GetLabelEagerLoadByNo(noList);
                // Only checked when a barcode was given. A rid-only call never reaches this.
                if (labels.IsEmpty())
                {
                    throw new ValidationException(
                        "获取标签为空".L10nFormat(labelSns.Select(t => t.Sn).ToEagerLoadStrings()));
                }

                

                var whIds = labelSns.Where(p => p.WarehouseId != null).Select(p => p.WarehouseId.Value).ToList();
                var whs = Db.Context().Query<WarehouseBase>().Where(p => whIds.Contains(p.Id)).ToList();
                var whDic = whs.ToDictionary(p => p.Id);

                var stores = new List<StorageLocation>();
                var locIds = labelSns.Where(p => p.StorageLocationId != null).Select(p => p.StorageLocationId.Value).ToList();
                if (locIds.IsNotEmpty())
                {
                    stores = Db.Context().Query<StorageLocation>().Where(p => locIds.Contains(p.Id)).ToList();
                }
                var locDic = stores.ToDictionary(p => p.Id);

                List<string> errors = new List<string>();
                rst.SnData = new(true);
                // There is no try/catch around this loop. The first label that fails quantity
                // validation or lacks a unit of measure ends the whole call.
                foreach (var f in labels)
                {
                    ValidationItemLabelQty(f.No, f.Qty);
                    // The unit is only checked for existence; nothing from it is copied into the
                    // row.
                    UnitOfMeasure unit = Db.Context().Query<UnitOfMeasure>().ById(f.ItemPrimaryUnitId);
                    if (unit == null)
                    {
                        throw new ValidationException(
                            "未找到对应unitofmeasure数据".L10nFormat(f.ItemPrimaryUnitId));
                    }

                    var labelSn = labelSns.FirstOrDefault(a => a.Sn == f.No);

                    StorageLocation loc = null;
                    // loc stays null when the row has no location id or the id is not among the
                    // loaded locations, and StorageLocationCode is then null.
                    if (labelSn.StorageLocationId != null)
                    {
                        locDic.TryGetValue(labelSn.StorageLocationId.Value, out loc);
                    }
                    
                    rst.SnData.SnList.Add(new()
                    {
                        ItemCode = f.ItemCode,
                        ItemName = f.ItemName,
                        Qty = f.Qty,
                        Sn = f.No,
                        UnitName = f.ItemUnitName,
                        ItemExtProp = f.ItemExtProp,
                        ItemExtPropName = f.ItemExtPropName,
                        LotCode = labelSn?.Lot,
                        Lpn = labelSn?.Lpn,
                        ProjectNo = labelSn?.ProjectNo,
                        StorageLocationCode = loc?.Code,
                        StorerCode = labelSn?.StorerCode,
                        TaskNo = labelSn?.TaskNo,
                        WarehouseId = labelSn?.WarehouseId,
                        Status = labelSn?.OnhandState.ToLabel(),
                        IsSerialNumber = labelSn?.IsSerialNumber,
                        IsLocation = labelSn?.IsLocation
                    });
                }
            }

            return rst;
        }

        #endregion 扫码获取标签信息(单据返库)

        #region 扫码获取标签信息(无单返库)

        /// <summary>
        /// Same lookup as the barcode half of ScanSn, but it takes several barcodes at once and has
        /// no rid part. warehouseId is not used to filter the rows.
        /// </summary>
        public BillScanSnReturnData ScanSnLabel(double warehouseId, List<string> barcodeList)
        {
            BillScanSnReturnData rst = new BillScanSnReturnData();
            List<LabelSnLocationData> labelSns = WMSUtil.GetLabelSnDataByBarcode(barcodeList);
            var nos = labelSns.Select(s => s.Sn).ToList();
            List<LabelEagerData> labels = labelContext.GetLabelEagerLoadByNos(nos);
            if (labels.IsEmpty())
            {
                // The message lists the barcodes as entered, not the serial numbers resolved from
                // them.
                throw new ValidationException(
                    "获取标签为空".L10nFormat(barcodeList.ToEagerLoadStrings()));
            }

            var stores = new List<StorageLocation>();
            var locIds = labelSns.Where(p => p.StorageLocationId != null).Select(p => p.StorageLocationId.Value).ToList();
            if (locIds.IsNotEmpty())
            {
                stores = Db.Context().Query<StorageLocation>().Where(p => locIds.Contains(p.Id)).ToList();
            }
            var locDic = stores.ToDictionary(p => p.Id);

            List<string> errors = new List<string>();
            rst.SnData = new(true);
            // Each label must pass quantity validation and have a unit of measure. The first
            // failure stops the call.
            foreach (var f in labels)
            {
                ValidationItemLabelQty(f.No, f.Qty);
                UnitOfMeasure unit = Db.Context().Query<UnitOfMeasure>().ById(f.ItemPrimaryUnitId);
                if (unit == null)
                {
                    throw new ValidationException(
                        "未找到对应unitofmeasure数据".L10nFormat(f.ItemPrimaryUnitId));
                }

                var labelSn = labelSns.FirstOrDefault(a => a.Sn == f.No);

                StorageLocation loc = null;
                if (labelSn.StorageLocationId != null)
                {
                    locDic.TryGetValue(labelSn.StorageLocationId.Value, out loc);
                }

                rst.SnData.SnList.Add(new()
                {
                    ItemCode = f.ItemCode,
                    ItemName = f.ItemName,
                    Qty = f.Qty,
                    Sn = f.No,
                    UnitName = f.ItemUnitName,
                    ItemExtProp = f.ItemExtProp,
                    ItemExtPropName = f.ItemExtPropName,
                    LotCode = labelSn?.Lot,
                    Lpn = labelSn?.Lpn,
                    ProjectNo = labelSn?.ProjectNo,
                    StorageLocationCode = loc?.Code,
                    StorerCode = labelSn?.StorerCode,
                    TaskNo = labelSn?.TaskNo,
                    WarehouseId = labelSn?.WarehouseId,
                    Status = labelSn?.OnhandState.ToLabel(),
                    IsSerialNumber = labelSn?.IsSerialNumber,
                    IsLocation = labelSn?.IsLocation
                });
            }

            return rst;
        }
        /// <summary>
        /// Produces RidScanSnReturnData rows in one of two shapes. When targetLocCode is given, the
        /// location is validated, every row takes that location's code and warehouse id, and both
        /// flags are set true. Otherwise each row keeps its own stored location and also carries
        /// the on-hand id and the label's package number. Labels are loaded here with
        /// GetLabelEagerLoadBySns, not GetLabelEagerLoadByNos.
        /// </summary>
        public RidScanSnReturnData ScanSnLabel1(double warehouseId, List<string> barcodeList,string targetLocCode = "")
        {
            RidScanSnReturnData rst = new RidScanSnReturnData();
            List<LabelSnLocationData> labelSns = WMSUtil.GetLabelSnDataByBarcode(barcodeList);
            var nos = labelSns.Select(s => s.Sn).ToList();
            List<LabelEagerData> labels = labelContext.GetLabelEagerLoadBySns(nos);
            if (labels.IsEmpty())
            {
                throw new ValidationException(
                    "获取标签为空".L10nFormat(barcodeList.ToEagerLoadStrings()));
            }

            var stores = new List<StorageLocation>();
            var locIds = labelSns.Where(p => p.StorageLocationId != null).Select(p => p.StorageLocationId.Value).ToList();
            if (locIds.IsNotEmpty())
            {
                stores = Db.Context().Query<StorageLocation>().Where(p => locIds.Contains(p.Id)).ToList();
            }
            var locDic = stores.ToDictionary(p => p.Id);

            if (!string.IsNullOrWhiteSpace(targetLocCode))
            {
                // The user's warehouse id is looked up as a Location. Its parent BaseWarehouse
                // supplies the same-ERP setting copied into every row.
                var enterPrise = Db.Context().Query<CYVIVO.Inventory.Common.Location>().ById(WMSUtil.GetUserWarehouseId());
                // Single throws when no BaseWarehouse, or more than one, has the parent id, so a
                // missing parent ends the call.
                if (!enterPrise.IsEmpty()) rst.IsSameErpLoc = Context().Query<BaseWarehouse>().Where(p => p.Id == enterPrise.ParentId).Select(a => a.SameErpLoc == Bool.True).Single();
                    //查询源库位和当前库存信息
                var _Location = Db.Context().Query<StorageLocation>().Where(p => p.Code == targetLocCode).FirstOrDefault();
                // The target code must resolve to a location. Without one the call throws before
                // any label is read.
                if(_Location==null) throw new ValidationException($"当前库位不存在，请确认");
                    //判断当前是否是虚拟库位
                if(_Location.IsUnAllowedPick==true) throw new ValidationException($"当前库位【{_Location.Code}】为虚拟库位，请确认");
                // The location type check below uses the target location itself.
                var location = _Location;
                // Allowed targets are OnLine or Storage locations, or any location whose type type
                // is NonOnLine. Example: a location with neither type and a type type other than
                // NonOnLine is refused.
                if (location.WarehouseType != StorageLocationType.OnLine && location.WarehouseType != StorageLocationType.Storage && location.WarehouseTypeType != WarehouseTypeType.NonOnLine)
                {
                    throw new ValidationException($"源库位【{location.WarehouseType.ToLabel()}】库位允许扫码转换");
                }
                // Both result-level flags are set true whenever a target location is used.
                rst.IsSerialNumber = true;
                rst.IsLocation = true;
                labels.ForEach(f =>
                {
                    ValidationItemLabelQty(f.No, f.Qty);
                    UnitOfMeasure unit = Db.Context().Query<UnitOfMeasure>().ById(f.ItemPrimaryUnitId);
                    if (unit == null)
                    {
                        throw new ValidationException(
                            "未找到对应unitofmeasure数据".L10nFormat(f.ItemPrimaryUnitId));
                    }

                    var labelSn = labelSns.FirstOrDefault(a => a.Sn == f.No);

                    rst.SnDatas.Add(new SnDataBaseContainsPro
                    {
                        ItemCode = f.ItemCode,
                        ItemName = f.ItemName,
                        Qty = f.Qty,
                        Sn = f.No,
                        UnitName = f.ItemUnitName,
                        ItemExtProp = f.ItemExtProp,
                        ItemExtPropName = f.ItemExtPropName,
                        LotCode = labelSn?.Lot,
                        Lpn = labelSn?.Lpn,
                        ProjectNo = labelSn?.ProjectNo,
                        StorageLocationCode = _Location?.Code,
                        StorerCode = labelSn?.StorerCode,
                        TaskNo = labelSn?.TaskNo,
                        WarehouseId = _Location?.WarehouseId,
                        Status = labelSn?.OnhandState.ToLabel(),
                        IsSerialNumber = true,
                        IsLocation =true,
                        ItemManager = f.ItemManager,
                        ItemSpecificationModel = f.ItemSpecificationModel,
                        IsSameErpLoc = rst.IsSameErpLoc
                    });
                });
                // The stored-location shape below is skipped when a target location code is
                // supplied.
                return rst;
            }

            //单据时查询标签库存信息
            labels.ForEach(f =>
            {
                // Same per-label checks as the target branch. The first label that fails ends the
                // call.
                ValidationItemLabelQty(f.No, f.Qty);
                UnitOfMeasure unit = Db.Context().Query<UnitOfMeasure>().ById(f.ItemPrimaryUnitId);
                if (unit == null)
                {
                    throw new ValidationException(
                        "未找到对应unitofmeasure数据".L10nFormat(f.ItemPrimaryUnitId));
                }

                var labelSn = labelSns.FirstOrDefault(a => a.Sn == f.No);

                StorageLocation loc = null;
                if (labelSn.StorageLocationId != null)
                {
                    locDic.TryGetValue(labelSn.StorageLocationId.Value, out loc);
                }

                rst.SnDatas.Add(new SnDataBaseContainsPro
                {
                    ItemCode = f.ItemCode,
                    ItemName = f.ItemName,
                    Qty = f.Qty,
                    Sn = f.No,
                    UnitName = f.ItemUnitName,
                    ItemExtProp = f.ItemExtProp,
                    ItemExtPropName = f.ItemExtPropName,
                    LotCode = labelSn?.Lot,
                    Lpn = labelSn?.Lpn,
                    ProjectNo = labelSn?.ProjectNo,
                    StorageLocationCode = loc?.Code,
                    StorerCode = labelSn?.StorerCode,
                    TaskNo = labelSn?.TaskNo,
                    WarehouseId = labelSn?.WarehouseId,
                    Status = labelSn?.OnhandState.ToLabel(),
                    OnhandId = f.LotLpnOnhandId,
                    IsSerialNumber = f.IsSerialNumber,
                    IsLocation = true,
                    ItemManager = f.ItemManager,
                    ItemSpecificationModel = f.ItemSpecificationModel,
                    AallocationRecordSn = f.PackageNo
                });
            });
            return rst;
        }
        #endregion 扫码获取标签信息(无单返库)

        #region 提交移库上架

        /// <summary>
        /// Submits put-away for exactly one inventory move. The move's warehouse is checked for
        /// tasks that must be handled elsewhere. When wareHouseType is "3", the target ERP
        /// sub-warehouse must match the tasks' suggested one. Then one InvMoveAuditedEvent is
        /// published per id, carrying the given target LPN and location.
        /// </summary>
        public void SubmitInvOut(string wareHouseType, List<double> invMIds, string descTargetLpn, double descLocationId)
        {
            var invMoves = Db.Context().Query<InventoryMove>().WhereIf(invMIds, p => invMIds.Contains(p.Id)).ToList();
            // Exactly one move must match. Two ids, or ids that match nothing, are refused.
            if (invMoves.Count != 1)
            {
                throw new ValidationException(
                    "该功能仅限于单据移库".L10nFormat());
            }
            var wareHouse = Db.Context().Query<WarehouseBase>().ById((double)invMoves[0].WarehouseId);

            string inventoryType = invMoves[0].InventoryType.ToValue();
            string subInventoryType = invMoves[0].SubInventoryType;

            // The gate applies only to warehouses outside the listed codes. For those whose name
            // contains "INV", the tasks are checked next.
            if (!"CYVIVO016N".Equals(wareHouse.Code)&&!"TW001".Equals(wareHouse.Code)&&!"TW008".Equals(wareHouse.Code)&&!"TW007".Equals(wareHouse.Code)
                && !"BC001".Equals(wareHouse.Code) && !"BC002".Equals(wareHouse.Code))
            {
                if (wareHouse.Name.Contains("INV"))
                {

                    var ids = Db.Context().Query<CYVIVO.Inventory.Task.TaskManagement>().Where(p => invMIds.Contains(p.BillId)).Select(a => a.Id).ToList();

                    // Two queries: the first collects the task ids for the given bills, the second
                    // keeps those with OnhandState 1001. Any such task blocks the call, and its
                    // task numbers are passed to the message.
                    var task = Db.Context().Query<CYVIVO.Inventory.Task.TaskManagement>().Where(p => ids.Contains(p.Id) && p.OnhandState == 1001).ToList();

                    if (task.Count > 0)
                    {
                        var code = task.Select(p => p.No).ToList();
                        throw new ValidationException("单据中包含了盖章的库位，请进入SIE.S0315库内移库（盖章）作业操作！".L10nFormat(code.JoinStrings("|")));
                    }
                }
            }
            

            // Reads the move header's target location and target ERP sub-warehouse fields. Rows[0]
            // is indexed directly later, so the header for the first id must exist.
            string sql = $@"select
                                tmp_targetlocation_code TARGETLOCATIONCODE,
                                -- 目标子库编码，tmp_target_erpwarehouse_id TARGETERPWAREHOUSEID
                                tmp_target_erpwarehouse_code TARGETERPWAREHOUSECODE,
                                -- 目标子库名称，
                                tmp_target_erpwarehouse_name TARGETERPWAREHOUSENAME from inventory_move_header h
                                where id = {invMIds[0]}";
            DataTable value2 = Context().FromSql(sql).ToDataSet().Tables[0];
            if (wareHouseType == "3")
            {
                // Only tasks with a suggested ERP location code, a state other than Revoked and
                // OnhandState 1000 or 2000 are compared. The first one whose code differs from the
                // header's target code is reported.
                var validTask = Db.Context().Query<CYVIVO.Inventory.Task.TaskManagement>().Where(p => invMIds
                .Contains(p.BillId) && p.SuggestErpLocationCode != null 
                && p.SuggestErpLocationCode != value2.Rows[0]["TARGETERPWAREHOUSECODE"].ToString() && p.State != TaskManagementState.Revoked && (p.OnhandState ==1000 || p.OnhandState == 2000))
                    .FirstOrDefault();

                if (validTask!=null)
                {
                    throw new ValidationException("【{0}】:子库工厂{1}-子库{2}与单据上目标子库工厂{3}-子库{4}不一致"
                        .L10nFormat("isAgingScanning框",
                        validTask.SuggestSubInventoryType,validTask.SuggestErpLocationCode, 
                        subInventoryType, value2.Rows[0]["TARGETERPWAREHOUSECODE"].ToString()));
                }
            }

            foreach (var item in invMIds)
            {
                // MoveError is derived from descLocationId. Example: 0 gives
                // TargetLocationIdCannotNull and 12 gives NoError. The id itself is always
                // forwarded as TargetLocationId.
                eventBus.Publish(new InvMoveAuditedEvent(new InvMoveAuditedArgs
                {
                    OrderId = item,
                    WorkQueueCode = "",
                    DisposalQty = decimal.Zero,
                    IsRecycle = false,
                    IsTrigger = true,
                    MoveError = descLocationId <= 0 ? EnumInvMoveUnableError.TargetLocationIdCannotNull : EnumInvMoveUnableError.NoError,
                    DescTargetLpn = descTargetLpn,
                    TargetLocationId = descLocationId
                }));
            }
        }

        #endregion 提交移库上架

        #region 扫描标签

        /// <summary>
        /// Resolves a barcode into label rows with their stored location, after checking all
        /// resolved serial numbers together through ValidationLabelSnIsEcxists. warehouseId is not
        /// used. IsLocation is filled from the label's serial flag, so the two flags are always
        /// equal.
        /// </summary>
        public ScanLocationLpnSnData ScanLabel(double warehouseId, string barcode)
        {
            ScanLocationLpnSnData rst = new ScanLocationLpnSnData();
            List<LabelSnLocationData> labelSns = WMSUtil.GetLabelSnDataByBarcode(barcode);
            var nos = labelSns.Select(s => s.Sn).ToList();
            List<LabelEagerData> labels = labelContext.GetLabelEagerLoadByNos(nos);
            if (labels.IsEmpty())
            {
                throw new ValidationException(
                    "获取标签为空".L10nFormat(labelSns.Select(t => t.Sn).ToEagerLoadStrings()));
            }

            var stores = new List<StorageLocation>();
            var locIds = labelSns.Where(p => p.StorageLocationId != null).Select(p => p.StorageLocationId.Value).ToList();
            if (locIds.IsNotEmpty())
            {
                stores = Db.Context().Query<StorageLocation>().Where(p => locIds.Contains(p.Id)).ToList();
            }
            var locDic = stores.ToDictionary(p => p.Id);

            List<string> errors = new List<string>();
            rst.SnList = new List<SnDataBaseContainsPro>();
            // Runs once over all serial numbers before any per-label check, so it can fail the
            // scan before quantities or units are looked at.
            ValidationLabelSnIsEcxists("标签".L10n(), labelSns.Select(a => a.Sn).ToList());
            
            labels.ForEach(f =>
            {
                ValidationItemLabelQty(f.No, f.Qty);
                UnitOfMeasure unit = Db.Context().Query<UnitOfMeasure>().ById(f.ItemPrimaryUnitId);
                if (unit == null)
                {
                    throw new ValidationException(
                        "未找到对应unitofmeasure数据".L10nFormat(f.ItemPrimaryUnitId));
                }

                var labelSn = labelSns.FirstOrDefault(a => a.Sn == f.No);

                StorageLocation loc = null;
                double locId = Convert.ToDouble(labelSn.StorageLocationId);
                if (locId > 0)
                {
                    locDic.TryGetValue(locId, out loc);
                }

                rst.SnList.Add(new SnDataBaseContainsPro
                {
                    ItemCode = f.ItemCode,
                    ItemName = f.ItemName,
                    Qty = f.Qty,
                    Sn = f.No,
                    UnitName = f.ItemUnitName,
                    ItemExtProp = f.ItemExtProp,
                    ItemExtPropName = f.ItemExtPropName,
                    LotCode = labelSn?.Lot,
                    Lpn = labelSn?.Lpn,
                    ProjectNo = labelSn?.ProjectNo,
                    StorageLocationCode = loc?.Code,
                    StorerCode = labelSn?.StorerCode,
                    TaskNo = labelSn?.TaskNo,
                    WarehouseId = labelSn?.WarehouseId,
                    Status = labelSn?.OnhandState.ToLabel(),
                    IsSerialNumber = f.IsSerialNumber,
                    IsLocation = f.IsSerialNumber,
                    ItemManager = f.ItemManager,
                    ItemSpecificationModel = f.ItemSpecificationModel
                });
            });
            

            return rst;
        }


        #endregion 扫描标签


        #region 整单分配刮开扫描


        /// <summary>
        /// Scans one barcode for the whole-bill allocation of the move with id wId and creates pick
        /// tasks for it. The rows must share one package rule and each must have a location. The
        /// first row's location must belong to the move's warehouse, and each row must be in the
        /// Normal state. When by-pack assignment is on, each item must appear in the move's
        /// details. Only DtlIds is filled in the result; a non-empty message from task creation is
        /// thrown.
        /// </summary>
        public WholeAllotScanSnData WholeAllotScanSn(double warehouseId, string barcode,double wId)
        {

            var invmove = Db.Context().Query<InventoryMove>().FirstOrDefault(a => a.Id == wId);

            // The ids of every location in the move's warehouse. Only the first scanned row's
            // location is checked against this set.
            var locids= Db.Context().Query<StorageLocation>().Where(s=>s.WarehouseId==invmove.WarehouseId).Select(a=>a.Id).ToList();
            // Starting value of isMulNew. When the label has a package rule, the value read from
            // that rule replaces it below.
            bool isMulNew = WMSUtil.IsMulNewlyBuildPlant(warehouseId);
            WholeAllotScanSnData rst = new WholeAllotScanSnData();
            var itemids = Db.Context().Query<InventoryMoveDetail>().Where(s => s.HeadId == wId).Select(a => a.ItemId).ToList();
            List<LabelEagerData> labels = new List<LabelEagerData>();
            List<LabelSnLocationData> labelSns = WMSUtil.GetLabelSnDataByBarcode(barcode);
            if (labelSns.IsEmpty()) throw new ValidationException("未获取到条码");
            // All rows must share one package rule id, so a barcode spanning two rules is refused,
            // as are rows with no rule mixed with rows that have one.
            if (labelSns.Select(p => p.ItemPkgReDefineId).Distinct().Count() > 1)
            {
                throw new ValidationException("包装规则不能多种");
            }

            bool isRemix = false;
            labelSns.ForEach(a =>
            {
                if (a.StorageLocationId == null)
                    throw new ValidationException("标签库存的库位id为空");
            });

            if (!locids.Contains((double)labelSns[0].StorageLocationId.Value))
            {
                throw new ValidationException("条码对应的库存的仓库与分配单所属的仓库不符");
            }

            bool isMixPackage = false;
            // Looks up the label by the raw barcode, with its package rule included. When no label
            // has that number, the three flags keep their earlier values.
            var _label = Db.Context().Query<LabelBase>().FirstOrDefault(p => p.No == barcode, a => a.ItemPackageRuleReDefine);
            if (_label != null)
            {
                if (_label.ItemPackageRuleReDefine != null)
                {
                    isMixPackage = _label.ItemPackageRuleReDefine.IsMixItem.HasValue && _label.ItemPackageRuleReDefine.IsMixItem.Value == Bool.True;
                    // isMulNew is overwritten from the rule's IsAssignByPack. Example: the plant
                    // gave true but IsAssignByPack is null, so it becomes false and the item check
                    // below is skipped.
                    isMulNew = _label.ItemPackageRuleReDefine.IsAssignByPack.HasValue && _label.ItemPackageRuleReDefine.IsAssignByPack.Value == Bool.True;
                    isRemix = _label.ItemPackageRuleReDefine.IsMixPack.IsTrue();
                }
            }


            List<OnhandData> onhandDatas = new List<OnhandData>();
            WholeAllocateTaskCreate createTask = new WholeAllocateTaskCreate();


            foreach (var list in labelSns)
            {
                UnitOfMeasure unit = 
                    Db.Context().Query<UnitOfMeasure>().ById(list.ItemPrimaryUnitId);
                if (unit == null)
                {
                    throw new ValidationException(
                        "未找到对应unitofmeasure数据".L10nFormat(list.ItemPrimaryUnitId));
                }
                // Any on-hand state other than Normal stops the scan at the first such row.
                if (list.OnhandState != LotLpnOnhandState.Normal)
                {
                    throw new ValidationException(
                     $"条码:{list.Sn}的库存状态为{list.OnhandState.ToLabel()}，无法分配".L10nFormat(list.Sn));
                }
                if (isMulNew)
                {
                    if (!itemids.Contains((double)list.ItemId))
                    {
                        throw new ValidationException(
                            $"条码:{list.Sn}的标签物料不是分配单明细中的物料之一，无法分配".L10nFormat());
                    }
                }
                // For a mixed package the serial number is left null, so the pick tasks are
                // created without serial numbers. Otherwise each row keeps its own serial number.
                onhandDatas.Add(new OnhandData
                {
                    Qty = list.Qty,
                    Lot = list.Lot,
                    ItemPkgReDefineId = list.ItemPkgReDefineId,
                    ItemId = (double)list.ItemId,
                    Name = list.ItemName,
                    StorageLocationId = list.StorageLocationId,
                    Sn = isMixPackage ? null : list.Sn,
                    ItemTypeId = list.ItemTypeId,
                    LpnLabelId = list.LotLpnOnhandLabelId,
                    ProjectNo = list.ProjectNo
                });
            }

            // Returns a message and the ids of the move details the tasks were tied to. A
            // non-empty message means failure and is thrown after DtlIds has been assigned.
            string msg = createTask.PickTaskCreateByParam(invmove, onhandDatas, out var dtlIds, new(), IsRemix: isRemix);
            rst.DtlIds = dtlIds;
            if (msg.IsNotEmpty()) throw new ValidationException(msg);



            return rst;
        }

        /// <summary>
        /// Resolves a bill number to its inventory move and passes the move id to
        /// GetPackingLabelDataInvMove. An unknown bill number is refused.
        /// </summary>
        public AllotScanLabelData GetPackingLabelWholeAllot(string billNo, string barcode)
        {
            var allot= Db.Context().Query<InventoryMove>().FirstOrDefault(m => m.No == billNo);
            if (allot==null)
            {
                throw new ValidationException("分配单不存在");
            }

            return GetPackingLabelDataInvMove(barcode, allot.Id);
        }


        #endregion 整单分配刮开扫描



        #region 提交

        /// <summary>
        /// Submits whole-bill allocation for the move wId. Every scanned row is pointed at the
        /// first detail's target location and takes that location's ERP sub-warehouse fields. Each
        /// scan group is posted through CreateInvmoveData and InInvMoveScanLabel. Then the audited
        /// event is published when the move is location-assigned, the released tasks are handled by
        /// DealWholeAllot, and a confirm event picks which success message to return.
        /// </summary>
        public string SubmitShipMove(double wId, List<WholeAllotScanSnData> snDataList)
        {
            AssignTaskContext taskContext = new AssignTaskContext();
            var invmove = Db.Context().Query<InventoryMove>().FirstOrDefault(a => a.Id == wId);
            if (invmove == null)
            {
                throw new ValidationException(
                    "未找到对应的分配单".L10nFormat(wId));
            }

            // The first detail by id supplies the target location for every row, whatever the
            // other details say.
            InventoryMoveDetail detail = Db.Context().Query<InventoryMoveDetail>().Where(s => s.HeadId == wId).OrderBy(s => s.Id).FirstOrDefault();
            if (detail == null)
            {
                throw new ValidationException(
                    "未找到对应的分配单行".L10nFormat(wId));
            }
            bool isMulNew = WMSUtil.IsMulNewlyBuildPlant(null);
            #region
            var loc = Db.Context().Query<StorageLocation>().ById(detail.TargetStorageLocationId);
            if (loc == null)
            {
                throw new ValidationException("未找到目标库位，请检查！");
            }

            // The warehouse of the target location; its SameErpLoc setting governs the row check
            // below.
            var _wh = Db.Context().Query<WarehouseBase>().ById(loc.WarehouseId);

            #endregion
            List<SubmitInvMoveDataRid> datas = new List<SubmitInvMoveDataRid>();

            foreach (var list in snDataList)
            {
                // Any scan group with an empty serial list rejects the whole submission before
                // anything is posted.
                if (list.SnData.SnList.IsEmpty())
                {
                    throw new ValidationException("不存在提交的明细行");
                }
                list.SnData.WarehouseId = invmove.WarehouseId;
                list.SnData.SnList.ForEach(a =>
                {
                    a.TargetLocCode = loc.Code;
                    // Example: the target warehouse has SameErpLoc False and a row already has an
                    // ErpWhId, so the submission is refused. Every other row has its ERP code, id
                    // and name replaced by those of the target location.
                    if(_wh.SameErpLoc == Bool.False&&a.ErpWhId != null)
                    {
                        throw new ValidationException("扫码的库存子库存与分配单的子库不一致，无法分配」");
                    }
                    else
                    {
                        a.ErpWhCode = loc.ErpWarehouseCode;
                        a.ErpWhId = loc.ErpWarehouseId;
                        a.ErpWhName = loc.ErpWarehouseName;
                    }
                   
                });
                // Builds the move submission from the adjusted scan group. Every group is built
                // before any is posted, so a group that fails the row checks stops the submission
                // before anything is posted.
                datas.Add(CreateInvmoveData(list.SnData));
            }

            List<BillScanSnReturnData> rsts = new List<BillScanSnReturnData>();
            foreach (var list in datas)
            {
                var rst = InInvMoveScanLabel(list);
                rsts.Add(rst);
            }
            // The list holds wId only when the move's IsLocAssign is True, treating null as not
            // set. Otherwise it is empty and no audited event is sent.
            var validIds = Db.Context().Query<InventoryMove>().Where(p =>p.Id == wId&&p.IsLocAssign.GetValueOrDefault()==Bool.True).Select(x => x.Id).ToList();

            validIds.ForEach(id => eventBus.Publish(new InvMoveAuditedEvent(new InvMoveAuditedArgs
            {
                OrderId = id,
                WorkQueueCode = "",
                DisposalQty = decimal.Zero,
                IsRecycle = false,
                IsTrigger = true,
                MoveError = EnumInvMoveUnableError.TargetLocationIdCannotNull,
                DescTargetLpn = "",
                TargetLocationId = 0d
            })));

            var validTasks=Db.Context().Query<TaskManagement>().Where(x => x.BillId == wId && x.State ==  TaskManagementState.Released).ToList();

            // This runs after the scans were posted and the event published. With no Released
            // tasks for the bill, the call still throws at this point.
            if (validTasks.Count == 0)
            {
                throw new ValidationException($"经校验【单据生成的任务】全部已执行，不允许重复操作与创任务操作");
            }

            var packingLabelBusy=new PackingLabelBusy();
            // Handles the released tasks. A non-empty message is thrown; the other outputs are not
            // used here.
            var msg = packingLabelBusy.DealWholeAllot(validTasks, out var _, out var results);
            if (msg.IsNotEmpty()) throw new ValidationException(msg);

            // The publish result is tested as a bool. When it is false, its ConfirmMessage is
            // appended to the success text that asks the user to refresh before continuing.
            var confirm = eventBus.Publish(new CanConfirmEvent<IInvMove>(this));
            if (confirm)
                return "【{0}】:SYS-1002-操作成功".L10nFormat("分配提交");

            var confirmMsg = confirm.ConfirmMessage;

            return "【{0}】:SYS-1002-操作成功，请刷新亮绿灯，才能进行下一步作业！！！{1}".L10nFormat("分配提交", confirmMsg);
        }


        #endregion 提交


        #region 导入分配


        public string Importinvallot(ImportWholeAllotData data)
        {

            return "";
        }




        #endregion 导入分配


    }
}
