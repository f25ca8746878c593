/*
 * Supports the allocation controller's outbound and query work. Allocation details are first
 * checked so that no source location carries an outbound, count or backup lock, and the
 * automated-storage location ids are returned. The assignment builder then summarises each LPN
 * through HandleFullLpnDatas, maps each bill's task level to a numeric priority, and asks the
 * common assign controller for an outbound or picking station per LPN. Temporary station and flag
 * dictionaries are shared across that loop. Separately, criteria are turned into EXISTS clauses on
 * a SQL fragment, and lookups return serial rows with production lots or a bill by its number.
 */
using System;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Core.Enums;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Onhands;
using CYVIVO.MetaModel;
using CYVIVO.Warehouses;
using CYVIVO.Warehouses.Stations;
using CYVIVO.Items;
using CYVIVO.Resources.Employees;
using CYVIVO.Core;
using CYVIVO.Rbac;
using CYVIVO.WMS;
using CYVIVO.Common;
using CYVIVO.Resources;
using CYVIVO.EventMessages;
using CYVIVO.Core.Labels;
using CYVIVO.Inventory.Piles;
using CYVIVO.Packages;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.WMS.Common;
using System.Data;
using CYVIVO.WMS.Interfaces;

namespace CYVIVO.WMS.INV.Allocate
{
    public partial class InventoryAllocateController : DomainController
    {
        /// <summary>
        /// Loads each distinct source location once. If any of them is out-locked, count-locked or
        /// a backup location, the whole batch is rejected with a validation exception. Otherwise it
        /// returns the ids of the automated-storage locations, which is an empty list when none are
        /// automated.
        /// </summary>
        private List<double> ValidateLocationLock(List<InventoryAllocateDetail> invDtls)
        {
            #region 校验，来源库位 已经勾选了出库锁/盘点锁 的视为不可用库位，不弹出
            List<double> sourceLocationIds = invDtls.Select(p => p.SourceStorageLocationId).Distinct().ToList();
            var soureceLocations = Resolve<WarehouseController>().GetStorageLocations(sourceLocationIds, new EagerLoadOptions().LoadWithViewProperty());
            if (soureceLocations.Any(p => p.IsOutLock || p.IsCountLock || p.IsBackup))
            {
                throw new ValidationException(("所在库位勾选了出库锁或盘点锁或预留库位").L10N());
            }
            #endregion 校验，来源库位 已经勾选了出库锁/盘点锁 的视为不可用库位，不弹出

            var automatedstorageID = soureceLocations.Where(p => p.IsAutomatedStorage).Select(p => p.Id).ToList();
            
            return automatedstorageID;
        }
        /// <summary>
        /// Builds one ConfirmAssignLpnData per allocation detail whose LPN is a key of lpnDict and
        /// returns only those that end up with a target station. Station groups are looked up from
        /// whIds and the distinct lots of the supplied piles.
        /// </summary>
        private List<ConfirmAssignLpnData> GetAssignDataLpnTostation(List<InventoryAllocateDetail> invDtls, Dictionary<string, string> lpnDict
            , List<double> whIds, EntityList<Pile> piles)
        {
            var stationController = Resolve<StationController>();
            var itemController = Resolve<ItemExtController>();
            var wmsCommonController = Resolve<WmsCommonAssignController>();
            var warehouseController = Resolve<WarehouseController>();
            var confirmLpnDatas = new List<ConfirmAssignLpnData>();

            List<string> lots = piles.Select(p => p.Lot).Distinct().ToList();
            List<double> sourceWhIds = invDtls.Select(p => p.SourceWarehouseId).Distinct().ToList();
            // Decides both which station flag qualifies a group below (automated outbound group or
            // PDA grounding) and whether an empty station-group result is an error.
            bool isAutomatedLoc = warehouseController.GetLocationsIsAllowManualGrounding(sourceWhIds);
            var stationGroups = stationController.GetOutAndPickingStationGroups(whIds, lots);
            // With no station groups, a non-automated source is a validation error, while an
            // automated one returns the empty list so the caller gets no station assignments.
            if (!stationGroups.Any())
            {
                if (!isAutomatedLoc)
                {
                    throw new ValidationException(("未找到出库站台组或拣选站台组数据").L10N());
                }
                else
                {
                    return confirmLpnDatas;
                }
            }

            // Sorting by the bill's recommended station fixes the order in which details reach the
            // station helpers, and those helpers share tmpAssignStation and the two flag
            // dictionaries across iterations.
            var subInvDtls = invDtls.Where(p => lpnDict.ContainsKey(p.Lpn)).OrderBy(p => p.InventoryAllocate.RecommendStation).ToList();
            var itemIds = invDtls.Select(p => p.ItemId).Distinct().ToList();
            // Keyed by item id so the loop and HandleFullLpnDatas can look up stock settings per
            // detail.
            var itemStockDataDict = itemController.GetItemStockData(itemIds).ToDictionary(p=>p.Id);
            var fullLpnDict = new Dictionary<string, FullLpnData>();
            // Must run before the loop, because every iteration reads its LPN summary from
            // fullLpnDict.
            HandleFullLpnDatas(lpnDict, fullLpnDict,invDtls,itemStockDataDict);
            // These three dictionaries are created once and passed to every helper call in the
            // loop, so whatever one iteration stores is visible to the next.
            var tmpAssignStation = new Dictionary<string, string>();
            var outFlagDict = new Dictionary<string, int>();
            var pickingFlagDict = new Dictionary<string, int>();

            foreach (var assign in subInvDtls)
            {
                var bill = assign.InventoryAllocate;
                var confirmLpnData = new ConfirmAssignLpnData
                {
                    BillDtlAssignId = assign.Id,
                    Lpn = assign.Lpn,
                    IsPick = false,
                    WarehouseId = bill.SourceWHId,
                    AssignLoc = assign.SourceStorageLocation?.Code,
                    AssignLocId = assign.SourceStorageLocationId,
                    BillNo = bill.No,
                    StorageAreaId = assign.StorageAreaId
                };
                // Sets Priority before station selection, because the non-serial outbound branch
                // filters station groups by this value.
                GetBillTaskLevel(bill, confirmLpnData);
                // The pile is matched on both LPN and a shelf code equal to the source location
                // code; its Model is used to match station groups.
                var pile = piles.FirstOrDefault(p => p.Lpn == assign.Lpn && p.ShelfCode == assign.SourceStorageLocation.Code);
                confirmLpnData.Model = pile.Model;
                // Every LPN reaching here is a key of lpnDict, and HandleFullLpnDatas adds an
                // entry for each such key, so the lookup finds a summary.
                fullLpnDict.TryGetValue(assign.Lpn, out FullLpnData fullLpnData);
                confirmLpnData.SoNos = fullLpnData.SoNos;
                // itemStockData stays null for an item missing from the stock data; the
                // null-conditional test below then treats it as not serial-numbered.
                itemStockDataDict.TryGetValue(assign.ItemId, out ItemStockData itemStockData);
                // An LPN holding any SerialNumberMode item goes straight to picking-station
                // handling and is added only when a station was set; continue skips the branches
                // below.
                if (fullLpnData.IsHasSerialModelCheck)
                {
                    wmsCommonController.HandleConfirmAssignPickingStation(confirmLpnData, stationGroups, isAutomatedLoc, tmpAssignStation, pickingFlagDict, outFlagDict);
                    if (confirmLpnData.ToStation.IsNotEmpty())
                    {
                        confirmLpnDatas.Add(confirmLpnData);
                    }
                    continue;
                }
                // Only an LPN whose whole on-hand quantity is allocated, and by a single bill, is
                // routed to an outbound station; anything else goes to the picking handler.
                if (fullLpnData.IsFullLpnAssign && fullLpnData.IsSameBillNo)
                {
                    // For serial-numbered items the last argument tells the helper whether the
                    // item's serial model is LocationMode.
                    if (itemStockData?.IsSerialNumber ?? false)
                    {
                        wmsCommonController.HandleSerialModelIsLocation(bill.Station, stationGroups, fullLpnData, confirmLpnData, tmpAssignStation, 
                                                                        isAutomatedLoc, pickingFlagDict, outFlagDict,itemStockData.SerialModel == SerialModel.LocationMode);
                    }
                    else
                    {
                        // Candidate outbound groups must match the detail's storage area, the pile
                        // model and the bill priority. They must also be automated outbound groups
                        // for automated locations, or PDA-grounding stations otherwise.
                        var WsOutStation = stationGroups.Where(p => p.StorageAreaId == assign.StorageAreaId)
                                                    .Where(p => p.Model == confirmLpnData.Model && p.Priority == confirmLpnData.Priority)
                                                    .Where(p => isAutomatedLoc ? p.IsAutomatedOutboundStationGrp : p.WhStation.IsOutBoundPdaGrounding)
                                                    .ToList();
                        confirmLpnData.ToStation = wmsCommonController.GetLpnOutSation(bill.Station, assign.StorageAreaId, WsOutStation, confirmLpnData.Model, isAutomatedLoc);
                        confirmLpnData.IsPick = false;
                    }
                }
                else
                {
                    wmsCommonController.HandleConfirmAssignPickingStation(confirmLpnData, stationGroups, isAutomatedLoc, tmpAssignStation, pickingFlagDict, outFlagDict);
                }

                // A detail that got no station is dropped from the result instead of raising an
                // error.
                if (confirmLpnData.ToStation.IsNullOrEmpty())
                {
                    continue;
                }
                confirmLpnDatas.Add(confirmLpnData);
            }
            return confirmLpnDatas;
        }

        /// <summary>
        /// Builds one FullLpnData per lpnDict key from the details on that LPN. It compares the
        /// summed on-hand quantity with the summed AssignQty to mark a full-LPN assignment.
        /// Example: on-hand 10+5 against assignments 8+7 gives 15 = 15, so it is full; against 8+4
        /// it gives 15 vs 12, so it is not. SoNos joins the distinct bill numbers, SerQty sums the
        /// quantities of serial-numbered items, and Qtys collects each AssignQty.
        /// </summary>
        private void HandleFullLpnDatas(Dictionary<string, string> lpnDict, Dictionary<string, FullLpnData> fullLpnDict, 
                                         List<InventoryAllocateDetail> invDtls,Dictionary<double,ItemStockData> itemStockDataDict)
        {
            var itemController = Resolve<InvOnhandController>();
            var keys = lpnDict.Select(p => p.Key).Distinct().ToList();
            // On-hand rows are fetched once for all keys and filtered in memory per LPN.
            var onhands = itemController.GetLotLpnOnHands(keys);

            lpnDict.ForEach(l =>
            {
                var assigns = invDtls.Where(t => t.Lpn == l.Key).ToList();
                var fullLpnData = new FullLpnData();
                fullLpnData.Lpn = l.Key;
                fullLpnData.IsFullLpnAssign = false;
                fullLpnData.IsSameBillNo = false;
                //验证单条Lpn是不是整盘分配
                var onhandQty = onhands.Where(t => t.Lpn == l.Key).Sum(t => t.Qty);
                var invallocateQty = invDtls.Where(t => t.Lpn == l.Key).Sum(p => p.AssignQty);
                // Exact equality is required; any surplus or shortfall leaves IsFullLpnAssign
                // false.
                if (onhandQty == invallocateQty)
                {
                    fullLpnData.IsFullLpnAssign = true;
                }
                var itemIds = assigns.Select(t => t.ItemId).Distinct().ToList();
                // True when any item on this LPN has SerialNumberMode in its stock data; items
                // absent from the dictionary are ignored.
                var serialModelItem = itemStockDataDict.Where(t => itemIds.Contains(t.Key) && t.Value != null && t.Value.SerialModel == SerialModel.SerialNumberMode).ToList();
                // Drawn from the whole stock dictionary, but only used to filter this LPN's
                // assignments; a null IsSerialNumber counts as false.
                var itemids = itemStockDataDict.Where(a => a.Value.IsSerialNumber ?? false).Select(f => f.Key).ToList();
                fullLpnData.IsHasSerialModelCheck = serialModelItem.Any();
                var soNos = assigns.Select(p => p.InventoryAllocateNo).Distinct().ToList(); //单据号
                // Example: details from bills A and B give a count of 2, so IsSameBillNo stays
                // false and SoNos becomes "A,B".
                if (soNos.Count == 1)
                {
                    fullLpnData.IsSameBillNo = true;
                }
                fullLpnData.SoNos = string.Join(",", soNos);
                fullLpnData.SerQty = assigns.Where(f => itemids.Contains(f.ItemId)).Sum(a => a.AssignQty);
                fullLpnData.Qtys.AddRange(assigns.Select(p => p.AssignQty).ToList());
                // An entry already present in fullLpnDict is kept and the new summary is
                // discarded.
                if (!fullLpnDict.ContainsKey(l.Key))
                {
                    fullLpnDict.Add(l.Key, fullLpnData);
                }
            });
        }

        /// <summary>
        /// Emergency maps to 97, Temporary to 87 and any other level to 77. The value is compared
        /// with station group Priority when outbound stations are chosen.
        /// </summary>
        private void GetBillTaskLevel(InventoryAllocate bill, ConfirmAssignLpnData confirmLpnData)
        {
            if (bill.TaskLevel == TaskLevel.Emergency)
            {
                confirmLpnData.Priority = 97;
            }
            else if (bill.TaskLevel == TaskLevel.Temporary)
            {
                confirmLpnData.Priority = 87;
            }
            else
            {
                confirmLpnData.Priority = 77;
            }
        }

        /// <summary>
        /// Loads the serial rows of one allocation, fetches packing labels for their SNs, and
        /// copies each matching label's ProductBatch into ProduceLot. A serial with no matching
        /// label gets a null lot.
        /// </summary>
        public virtual EntityList<InventoryAllocateSn> GetinvAllocateSns(double invallocateid, PagingInfo pagInfo, IList<OrderInfo> orderInfos = null)
        {
            var invallocateSns = GetInventoryAllocateSns(invallocateid);
            var Sns = invallocateSns.Select(TempN => TempN.SN).ToList();
            var Labels = Resolve<PackingLabelController>().GetLabels(Sns);
            var packlabel = Resolve<PackingLabelController>().GetLabels(Sns);
            foreach (var item in invallocateSns)
            {
                // Matches a label whose No equals the serial number and takes the first match.
                var temp = packlabel.Where(TempN => TempN.No == item.SN).FirstOrDefault();
                item.ProduceLot = temp?.ProductBatch;
            }
            return invallocateSns;
        }

        /// <summary>
        /// Maps by member name, so each AllocateType name must also exist in OrderType; otherwise
        /// Enum.Parse throws an ArgumentException.
        /// </summary>
        private OrderType GetOrderType(AllocateType allocateType)
        {
            return (OrderType)Enum.Parse(typeof(OrderType), allocateType.ToString());
        }

        /// <summary>
        /// Appends to sb one EXISTS clause per filled criterion, joined with AND whenever sb
        /// already has text. Table and column names come from entity metadata, so the SQL follows
        /// the current mapping. Text filters have single quotes doubled before being embedded.
        /// </summary>
        private void SetQueryCriteriaSql(IEntityQueryer<InventoryAllocate> query, InventoryAllocateCriteria criteria, StringBuilder sb)
        {
            #region sql        
            var warehouseMeta = RepositoryFactory.Find<ErpWarehouse>().EntityMeta;
            var invAllocateMeta = RepositoryFactory.Find<InventoryAllocate>().EntityMeta;
            var invAllocateDetailMeta = RepositoryFactory.Find<InventoryAllocateDetail>().EntityMeta;
            // The "Sn" variables hold the Requirement entity's metadata; its table is the second
            // source of item rows beside the detail table.
            var invAllocateSnMeta = RepositoryFactory.Find<Requirement>().EntityMeta;
            var invAllocateDetail = invAllocateDetailMeta.TableMeta.TableName;
            var invAllocateSn = invAllocateSnMeta.TableMeta.TableName;
            var invAllocateTb = invAllocateMeta.TableMeta.TableName;
            var warehouseTb = warehouseMeta.TableMeta.TableName;
            var alias = query.Alias;
            var invAllocateId = invAllocateMeta.Property(Entity.IdProperty).ColumnMeta.ColumnName;
            var invAallocateIdByDetail = invAllocateDetailMeta.Property(InventoryAllocateDetail.InventoryAllocateIdProperty).ColumnMeta.ColumnName;
            var invAllocateIdBySn = invAllocateSnMeta.Property(Requirement.InventoryAllocateIdProperty).ColumnMeta.ColumnName;
            var invAllocateByDetailIsPhantom = invAllocateDetailMeta.Property(PhantomEntityExtension.IS_PHANTOMProperty).ColumnMeta.ColumnName;
            var invAllocateBySnIsPhantom = invAllocateSnMeta.Property(PhantomEntityExtension.IS_PHANTOMProperty).ColumnMeta.ColumnName;

            var itemMeta = RepositoryFactory.Find<Item>().EntityMeta;
            var empMeta = RepositoryFactory.Find<Employee>().EntityMeta;
            var itemTb = itemMeta.TableMeta.TableName;
            var itemId = itemMeta.Property(Entity.IdProperty).ColumnMeta.ColumnName;
            var itemSpecificationModel = itemMeta.Property(Item.SpecificationModelProperty).ColumnMeta.ColumnName;
            var itemIdByInvAllocateDetail = invAllocateDetailMeta.Property(BaseAssign.ItemIdProperty).ColumnMeta.ColumnName;
            var itemIdByInvAllocateSn = invAllocateSnMeta.Property(Requirement.ItemIdProperty).ColumnMeta.ColumnName;
            var itemManagerId = itemMeta.Property(Item.ItemManagerIdProperty).ColumnMeta.ColumnName;
            var empTb = empMeta.TableMeta.TableName;
            var empId = empMeta.Property(Employee.IdProperty).ColumnMeta.ColumnName;
            var empName = empMeta.Property(Employee.NameProperty).ColumnMeta.ColumnName;

            // Both warehouse id conditions apply to the same non-phantom detail row, so a bill
            // matches only when one detail has both. Example: source 5 and target 8 add "AND
            // T1.src = 5 AND T1.to = 8" inside a single EXISTS.
            if (criteria.SourceErpWarehouseId.HasValue || criteria.ToErpWarehouseId.HasValue)
            {
                var soureceWarehouseIdByDetail = invAllocateDetailMeta.Property(InventoryAllocateDetail.SourceErpWarehouseIdProperty).ColumnMeta.ColumnName;
                var toWarehouseIdByDetail = invAllocateDetailMeta.Property(InventoryAllocateDetail.ToErpWarehouseIdProperty).ColumnMeta.ColumnName;
                if (sb.Length > 0)
                {
                    sb.Append(" AND ");
                }
                sb.Append("(EXISTS (");
                string sql = string.Format(@"SELECT 1
                              FROM {0} T1                            
                             WHERE {1}.{2} = T1.{3}
                               AND T1.{4} = '0'", invAllocateDetail, alias, invAllocateId, invAallocateIdByDetail, invAllocateByDetailIsPhantom);
                sb.Append(sql);
                if (criteria.SourceErpWarehouseId.HasValue)
                {
                    var tmpsql = string.Format(" AND T1.{0} = {1}", soureceWarehouseIdByDetail, criteria.SourceErpWarehouseId);
                    sb.Append(tmpsql);
                }
                if (criteria.ToErpWarehouseId.HasValue)
                {
                    var tmpsql = string.Format(" AND T1.{0} = {1}", toWarehouseIdByDetail, criteria.ToErpWarehouseId);
                    sb.Append(tmpsql);
                }
                sb.Append(" )) ");
            }
            // Matches bills where an item on a requirement or detail row has a manager whose
            // employee name contains the text; the value is wrapped in % for a substring match.
            if (criteria.ItemManagerName.IsNotEmpty())
            {
                if (sb.Length > 0) sb.Append(" AND ");
                sb.Append(" EXISTS (");
                string sql = string.Format(@"SELECT 1 FROM {2} P3
                                LEFT JOIN {1} P2 ON P2.ID = P3.{6}
                                LEFT JOIN {0} P1 ON P1.ID = P2.{4}
                                WHERE P1.{7} LIKE '{8}' AND IA.ID = P3.{9} AND P1.IS_PHANTOM = '0'
                                UNION
                                SELECT 1 FROM {3} P4
                                LEFT JOIN {1} P2 ON P2.ID = P4.{5}
                                LEFT JOIN {0} P1 ON P1.ID = P2.{4}
                                WHERE P1.{7} LIKE '{8}' AND IA.ID = P4.{9} AND P1.IS_PHANTOM = '0'"
                                , empTb, itemTb, invAllocateSn, invAllocateDetail, itemManagerId,
                                itemIdByInvAllocateDetail, itemIdByInvAllocateSn, empName, "%" + criteria.ItemManagerName.Replace("'", "''") + "%", invAallocateIdByDetail, invAallocateIdByDetail);
                sb.Append(sql);
                sb.Append(" ) ");
            }
            // The presence of criteria.Item turns the filter on, but criteria.ItemId is the value
            // compared. A bill matches when either its requirement rows or its detail rows carry
            // that item.
            if (criteria.Item != null)
            {
                if (sb.Length > 0) sb.Append(" AND ");
                sb.Append(" EXISTS (");
                string sql = string.Format(@"SELECT 1
                              FROM {0} P2
                              WHERE P2.{5} = {6} AND P2.{2} = {8}.{1}
                              UNION
                              SELECT 1 FROM {3} P3
                              WHERE P3.{7} = {6} AND P3.{4} = {8}.{1}",
                              invAllocateSn, invAllocateId, invAllocateIdBySn, invAllocateDetail, invAallocateIdByDetail,
                              itemIdByInvAllocateSn, criteria.ItemId, itemIdByInvAllocateDetail, alias);
                sb.Append(sql);
                sb.Append(" ) ");
            }
            // ItemName is compared to ITEM.CODE with LIKE and no added %, so the pattern matches
            // as given and acts as a wildcard only if the caller includes one.
            if (criteria.ItemName.IsNotEmpty())
            {
                if (sb.Length > 0) sb.Append(" AND ");
                sb.Append(" EXISTS (");
                string sql = string.Format(@"SELECT 1
                              FROM {0} P2
                              WHERE P2.{5} in (SELECT ID FROM ITEM WHERE CODE LIKE '{6}' OR CODE LIKE  '{6}' ) AND P2.{2} = {8}.{1}
                              UNION
                              SELECT 1 FROM {3} P3 JOIN ITEM P6 ON P3.{7} = P6.Id
                              WHERE P3.{7} in (SELECT ID FROM ITEM WHERE CODE LIKE '{6}' OR CODE LIKE  '{6}' ) AND P3.{4} = {8}.{1}",
                              invAllocateSn, invAllocateId, invAllocateIdBySn, invAllocateDetail, invAallocateIdByDetail,
                              itemIdByInvAllocateSn, criteria.ItemName.Replace("'", "''"), itemIdByInvAllocateDetail, alias);
                sb.Append(sql);
                sb.Append(" ) ");
            }
            // Warehouse names are matched against either the code or the name of the warehouse
            // table, and both conditions sit on the same non-phantom detail row.
            if (criteria.SourceErpWarehouseName.IsNotEmpty() || criteria.ToErpWarehouseName.IsNotEmpty())
            {
                var soureceWarehouseIdByDetail = invAllocateDetailMeta.Property(InventoryAllocateDetail.SourceErpWarehouseIdProperty).ColumnMeta.ColumnName;
                var toWarehouseIdByDetail = invAllocateDetailMeta.Property(InventoryAllocateDetail.ToErpWarehouseIdProperty).ColumnMeta.ColumnName;
                if (sb.Length > 0)
                {
                    sb.Append(" AND ");
                }
                sb.Append("(EXISTS (");
                string sql = string.Format(@"SELECT 1
                              FROM {0} T1                         
                             WHERE {1}.{2} = T1.{3}
                               AND T1.{4} = '0'", invAllocateDetail, alias, invAllocateId, invAallocateIdByDetail, invAllocateByDetailIsPhantom);
                sb.Append(sql);
                if (criteria.SourceErpWarehouseName.IsNotEmpty())
                {
                    var tmpsql = string.Format(" AND T1.{0} IN (SELECT ID FROM {1} WHERE CODE LIKE  '{2}' OR NAME LIKE '{2}')",
                                                        soureceWarehouseIdByDetail, warehouseTb, criteria.SourceErpWarehouseName.Replace("'", "''"));
                    sb.Append(tmpsql);
                }
                if (criteria.ToErpWarehouseName.IsNotEmpty())
                {
                    var tmpsql = string.Format(" AND T1.{0} IN (SELECT ID FROM {1} WHERE CODE LIKE  '{2}' OR NAME LIKE '{2}')", toWarehouseIdByDetail, warehouseTb, criteria.ToErpWarehouseName.Replace("'", "''"));
                    sb.Append(tmpsql);
                }
                sb.Append(" )) ");
            }
            // Matches bills with a requirement or detail item whose specification model is LIKE
            // the given pattern, which is used without added wildcards.
            if (criteria.ItemSpecificationModel.IsNotEmpty())
            {
                if (sb.Length > 0)
                {
                    sb.Append(" AND ");
                }
                sb.Append(" EXISTS (");
                string sql = string.Format(@"SELECT 1 FROM {1} P2
                             LEFT OUTER JOIN {12} P4 ON P4.{13} = P2.{6}
                             WHERE P4.{14} LIKE '{7}' AND P2.{3} = {11}.{2}
                             UNION
                             SELECT 1 FROM {4} P3
                             LEFT OUTER JOIN {12} P4 ON P4.{13} = P3.{8}
                             WHERE P4.{14} LIKE '{7}' AND P3.{5} = {11}.{2}",
                              invAllocateTb, invAllocateSn, invAllocateId, invAllocateIdBySn, invAllocateDetail, invAallocateIdByDetail,
                              itemIdByInvAllocateSn, criteria.ItemSpecificationModel.Replace("'", "''"), itemIdByInvAllocateDetail, invAllocateBySnIsPhantom,
                              invAllocateByDetailIsPhantom, alias, itemTb, itemId, itemSpecificationModel);
                sb.Append(sql);
                sb.Append(" ) ");
            }
            #endregion sql
        }
        /// <summary>
        /// 根据单号获取单据信息及明细信息
        /// </summary>
        /// <param name="no"></param>
        /// <returns></returns>
        public virtual InventoryAllocate GetInventoryAllocateByNo(string no)
        {
            // Returns the first bill with that number, or null when none exists.
            return this.Query<InventoryAllocate>().Where(p => p.No == no).FirstOrDefault();
        }
    }
}
