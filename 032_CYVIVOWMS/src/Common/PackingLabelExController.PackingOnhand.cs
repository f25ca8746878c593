/*
 * Finds packing-label stock that can serve a set of allocation requests, looks up matching lot/LPN
 * on-hand records and report rows, and picks out packages whose contents equal a given package.
 * GetPackingOnhandView turns the requests' fields into value lists and passes a callback to
 * GetPackingOnhandGroup, which adds filters on PackingLabelSn and PackingLabelEx to the query it
 * is given. GetPackingOnhandViewByOrderNo uses the same grouping query, but joins on package
 * assignments to an order instead. HandlePackOnhandView uses both: it loads one package's rows and
 * an order's rows, then adds every order package with the same total and matching lines to the
 * caller's list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Domain;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Common.Utils;
using System.Linq.Expressions;
using System.Transactions;
using CYVIVO.Events;
using CYVIVO.CSM;
using CYVIVO.Warehouses;
using CYVIVO.EventMessages;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// 用于打包作业的控制器。
    /// </summary>
    public partial class PackingLabelExController : DomainController, IPackingLabel
    {
        /// <summary>
        /// Each optional request field adds its filter only when at least one request sets it, and
        /// then accepts the values from all requests. When isNotAssign is true, state, type and
        /// executing-document checks are skipped. When isAllowManualGrounding is true, the
        /// location-type and document-number checks at the end are skipped; null counts as false.
        /// isPickLoc adds Pick locations to Normal ones.
        /// </summary>
        public virtual List<PackingOnhandView> GetPackingOnhandView(double warehouseId, List<AssignParam> assignParams, bool isNotAssign, bool isPickLoc = true, bool? isAllowManualGrounding = null)
        {
            var itemIds = assignParams.Select(p => p.ItemId).Distinct().ToList();
            var storerCodes = assignParams.Select(p => p.StorerCode).Distinct().ToList();
            var areaIds = assignParams.Where(p => p.AppointStorageAreaId > 0).Select(p => (double)p.AppointStorageAreaId.Value).Distinct().ToList();
            var locIds = assignParams.Where(p => p.AppointStorageLocationId > 0).Select(p => (double)p.AppointStorageLocationId.Value).Distinct().ToList();
            var lpns = assignParams.Where(p => !string.IsNullOrEmpty(p.AppointLpn)).Select(p => p.AppointLpn).Distinct().ToList();
            var lotCodes = assignParams.Where(p => p.AppointLotId > 0).Select(p => p.LotCode).Distinct().ToList();
            // Adding "*" means rows whose ProjectNo is "*" always pass the project filter. For
            // example, requests with ProjectNo "P1" and "P1" give {"P1", "*"}.
            var projects = assignParams.Select(p => p.ProjectNo).Union(new List<string>() { "*" }).Distinct().ToList();
            // TaskNo works the same way: "*" is always in the accepted values.
            var taskNos = assignParams.Select(p => p.TaskNo).Union(new List<string>() { "*" }).Distinct().ToList();
            var itemExtProps = assignParams.Where(p => !p.IsIgnoreItemExtProp).Select(p => p.InvItemExtProp).Distinct().ToList();
            // Only requests that do not ignore the extended property give values to itemExtProps.
            var IsIgnoreItemExtProp = assignParams.Any(p => p.IsIgnoreItemExtProp);
            var lotAtt01s = assignParams.Where(p => p.LotAtt01 != null).Select(p => p.LotAtt01).Distinct().ToList();
            var lotAtt02s = assignParams.Where(p => p.LotAtt02 != null).Select(p => p.LotAtt02).Distinct().ToList();
            var lotAtt03s = assignParams.Where(p => p.LotAtt03 != null).Select(p => p.LotAtt03).Distinct().ToList();
            var lotAtt04s = assignParams.Where(p => !string.IsNullOrEmpty(p.LotAtt04)).Select(p => p.LotAtt04).Distinct().ToList();
            var lotAtt05s = assignParams.Where(p => p.LotAtt05 > 0).Select(p => p.LotAtt05).Distinct().ToList();
            var lotAtt06s = assignParams.Where(p => !string.IsNullOrEmpty(p.LotAtt06)).Select(p => p.LotAtt06).Distinct().ToList();
            var lotAtt07s = assignParams.Where(p => !string.IsNullOrEmpty(p.LotAtt07)).Select(p => p.LotAtt07).Distinct().ToList();
            var lotAtt08s = assignParams.Where(p => !string.IsNullOrEmpty(p.LotAtt08)).Select(p => p.LotAtt08).Distinct().ToList();
            var lotAtt09s = assignParams.Where(p => !string.IsNullOrEmpty(p.LotAtt09)).Select(p => p.LotAtt09).Distinct().ToList();
            var lotAtt10s = assignParams.Where(p => !string.IsNullOrEmpty(p.LotAtt10)).Select(p => p.LotAtt10).Distinct().ToList();
            var lotAtt11s = assignParams.Where(p => !string.IsNullOrEmpty(p.LotAtt11)).Select(p => p.LotAtt11).Distinct().ToList();
            var lotAtt12s = assignParams.Where(p => p.LotAtt12 != null).Select(p => p.LotAtt12).Distinct().ToList();


            var items = GetPackingOnhandGroup(query =>
            {
                // Warehouse, item, storer, project and task filters are always applied; the others
                // below are added only when a request sets them.
                query.Where<PackingLabelSn>(p => p.WarehouseId == warehouseId && itemIds.Contains(p.ItemId) && storerCodes.Contains(p.StorerCode) && projects.Contains(p.ProjectNo)
                  && taskNos.Contains(p.TaskNo));
                // Among the requests, a null WavePin means no wave restriction, so only the
                // non-null values are used.
                if (assignParams.Any(p => p.WavePin != null))
                {
                    var wavePins = assignParams.Where(p => p.WavePin != null).Select(p => p.WavePin).Distinct().ToList();
                    if (wavePins.Count > 0)
                    {
                        query.Where<PackingLabelEx>(p => wavePins.Contains(p.WavePin));
                    }
                }
                if (assignParams.Any(p => p.WorkCenter != null))
                {
                    var workCenters = assignParams.Where(p => p.WorkCenter != null).Select(p => p.WorkCenter).Distinct().ToList();
                    if (workCenters.Count > 0)
                    {
                        query.Where<PackingLabelEx>(p => workCenters.Contains(p.WorkCenter));
                    }
                }
                // Both the test and the values use AppointLpn. If no request has an AppointLpn,
                // no lpn filter is added.
                if (assignParams.Any(p => !string.IsNullOrEmpty(p.AppointLpn)))
                {
                    query.Where<PackingLabelSn>(p => lpns.Contains(p.Lpn));
                }
                // The filter is added only when some request has a date other than
                // DateTime.MinValue. The value list comes from the request lists built above,
                // which take every non-null date.
                if (assignParams.Any(p => p.LotAtt01 != null && p.LotAtt01 != DateTime.MinValue))
                {
                    query.Where<PackingLabelEx>(p => lotAtt01s.Contains(p.LotAtt01));
                }
                if (assignParams.Any(p => p.LotAtt02 != null && p.LotAtt02 != DateTime.MinValue))
                {
                    query.Where<PackingLabelEx>(p => lotAtt02s.Contains(p.LotAtt02));
                }
                if (assignParams.Any(p => p.LotAtt03 != null && p.LotAtt03 != DateTime.MinValue))
                {
                    query.Where<PackingLabelEx>(p => lotAtt03s.Contains(p.LotAtt03));
                }
                if (assignParams.Any(p => !string.IsNullOrEmpty(p.LotAtt04)))
                {
                    query.Where<PackingLabelEx>(p => lotAtt04s.Contains(p.LotAtt04));
                }
                // LotAtt05 counts as set only when it is greater than zero; zero and negatives add
                // no filter.
                if (assignParams.Any(p => p.LotAtt05 > 0))
                {
                    query.Where<PackingLabelEx>(p => lotAtt05s.Contains(p.LotAtt05));
                }
                if (assignParams.Any(p => !string.IsNullOrEmpty(p.LotAtt06)))
                {
                    query.Where<PackingLabelEx>(p => lotAtt06s.Contains(p.LotAtt06));
                }
                if (assignParams.Any(p => !string.IsNullOrEmpty(p.LotAtt07)))
                {
                    query.Where<PackingLabelEx>(p => lotAtt07s.Contains(p.LotAtt07));
                }
                if (assignParams.Any(p => !string.IsNullOrEmpty(p.LotAtt08)))
                {
                    query.Where<PackingLabelEx>(p => lotAtt08s.Contains(p.LotAtt08));
                }
                if (assignParams.Any(p => !string.IsNullOrEmpty(p.LotAtt09)))
                {
                    query.Where<PackingLabelEx>(p => lotAtt09s.Contains(p.LotAtt09));
                }
                if (assignParams.Any(p => !string.IsNullOrEmpty(p.LotAtt10)))
                {
                    query.Where<PackingLabelEx>(p => lotAtt10s.Contains(p.LotAtt10));
                }
                if (assignParams.Any(p => !string.IsNullOrEmpty(p.LotAtt11)))
                {
                    query.Where<PackingLabelEx>(p => lotAtt11s.Contains(p.LotAtt11));
                }
                if (assignParams.Any(p => p.LotAtt12 != null && p.LotAtt12 != DateTime.MinValue))
                {
                    query.Where<PackingLabelEx>(p => lotAtt12s.Contains(p.LotAtt12));
                }
                // A null SourceSubInv adds nothing, but an empty string is still a value to match.
                if (assignParams.Any(p => p.SourceSubInv != null))
                {
                    var sourceSubInvs = assignParams.Where(p => p.SourceSubInv != null).Select(p => p.SourceSubInv).Distinct().ToList();
                    query.Where<PackingLabelEx>(p => sourceSubInvs.Contains(p.SourceSubInv));
                }

                //组合分列定制需求：组合分列内的组件数据不按对象属性分组
                if (assignParams.Any(p => p.IsCompDisCol == true))
                {
                    // The choice is made for the whole batch: if any request has IsCompDisCol
                    // true, only 计划组件 rows are returned; otherwise those rows are excluded.
                    query.Where<PackingLabelEx>(p => p.CompType == "计划组件");
                }
                else
                {
                    query.Where<PackingLabelEx>(p => p.CompType != "计划组件");
                }

                // Only the first request's non-null WallSlot is used, and only when IsxWallSlot
                // returns true for this warehouse. An empty WallSlot adds no filter.
                if (!string.IsNullOrEmpty(assignParams.Where(p => p.WallSlot != null).FirstOrDefault()?.WallSlot))
                {
                    if (IsxWallSlot(warehouseId) == true)
                    {
                        string wallSlot = assignParams.Where(p => p.WallSlot != null).FirstOrDefault()?.WallSlot;
                        if (!string.IsNullOrEmpty(wallSlot))
                        {
                            query.Where(p => p.WallSlot == wallSlot);
                        }
                    }
                }

                // When assigning (isNotAssign false), rows need Normal on-hand state and Normal
                // label type. They also need either no executing document or IsModifySoLine set.
                if (isNotAssign == false)
                {
                    query.Where<PackingLabelSn>(p => p.OnhandState == OnhandState.Normal);
                    query.Where<PackingLabelEx>(p => p.Type == PackingLabelType.Normal && (string.IsNullOrEmpty(p.ExecutingDocNumber) || p.IsModifySoLine == true));
                }

                bool iszzz;
                // Only the first warehouse config is read. With no config, iszzz stays false and
                // the receipt-document check applies in full.
                var conf = GetAgent<WarehouseAgent>().GetFirstWarehouseConfigs(warehouseId).FirstOrDefault();  //原因是有些仓库的虚拟库位不允许为空，添加这个条件以确保程序的运行和其他逻辑不受影响
                // iszzz is true when virtual locations are turned off or SeparationCallOut is on.
                // Then rows that have a receipt document can still be returned.
                if (conf != null && (((WarehouseConfig)conf).UseVirtualLocation == false || ((WarehouseConfig)conf).SeparationCallOut == true))
                {
                    iszzz = true;
                }
                else
                {
                    iszzz = false;
                }

                var storageLocationType = new List<StorageLocationType> { StorageLocationType.Normal };

                if (isPickLoc)
                {
                    storageLocationType = new List<StorageLocationType> { StorageLocationType.Normal, StorageLocationType.Pick };
                }

                if (isAllowManualGrounding == false || isAllowManualGrounding == null)
                {
                    // A document number that starts with "NULLDOC_" is treated the same as an
                    // empty one for both receipt and executing documents.
                    query.Where<PackingLabelEx>(p => storageLocationType.Contains(p.StorageLocationType)
                    && (string.IsNullOrEmpty(p.ReceiptDocNumber) || iszzz == true || p.ReceiptDocNumber.StartsWith("NULLDOC_") == true)
                    && (string.IsNullOrEmpty(p.ExecutingDocNumber) || p.ExecutingDocNumber.StartsWith("NULLDOC_") == true));
                }
            }).ToList();

            return items;
        }


        /// <summary>
        /// Returns grouped on-hand rows for the packages assigned to orderNo under entityType, by
        /// joining each label header to its assignment row on package number.
        /// </summary>
        public virtual List<PackingOnhandView> GetPackingOnhandViewByOrderNo(string orderNo, string entityType)
        {
            var items = GetPackingOnhandGroup(query =>
            {
                query.Join<PackingLabel, PackingLabelAssign>((h, a) => h.No == a.PackageNo && a.OrderNo == orderNo && a.EntityType == entityType);
            });

            return items.ToList();
        }

        /// <summary>
        /// Does a linear search of the given list and returns the first on-hand record that matches
        /// the view row on item, location, lot, LPN, storer, project, task, extended property and
        /// state. It returns null when nothing matches.
        /// </summary>
        public virtual LotLpnOnhand GetLotLpnOnhand(PackingOnhandView pkgOnhand, EntityList<LotLpnOnhand> onhands)
        {
            var onhand = onhands.FirstOrDefault(p =>
                p.ItemId == pkgOnhand.ItemId &&
                p.StorageLocationId == pkgOnhand.StorageLocationId &&
                p.LotCode == pkgOnhand.Lot &&
                p.Lpn == pkgOnhand.Lpn &&
                p.StorerCode == pkgOnhand.StorerCode &&
                p.ProjectNo == pkgOnhand.ProjectNo &&
                p.TaskNo == pkgOnhand.TaskNo &&
                p.ItemExtProp == pkgOnhand.ItemExtProp &&
                p.Lpn == pkgOnhand.Lpn &&
                p.State == pkgOnhand.OnhandState);

            return onhand;
        }

        /// <summary>
        /// Returns report rows for one package, paged by pagingInfo, with view properties eagerly
        /// loaded.
        /// </summary>
        public virtual EntityList<PackingOnhandRpt> GetPackingOnhandRpts(string pkgNo, PagingInfo pagingInfo)
        {
            var query = Query<PackingOnhandRpt>().Where(p => p.PackageNo == pkgNo);

            return query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// Same as the single-package overload, but matches any package number in pkgNos.
        /// </summary>
        public virtual EntityList<PackingOnhandRpt> GetPackingOnhandRpts(List<string> pkgNos, PagingInfo pagingInfo)
        {
            var query = Query<PackingOnhandRpt>().Where(p => pkgNos.Contains(p.PackageNo));

            return query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// Passes null paging, so all report rows for that LPN and order are returned.
        /// </summary>
        public virtual EntityList<PackingOnhandRpt> GetPackingOnhandRptsByLpnAndNo(string lpn, string OrderNo)
        {
            var query = Query<PackingOnhandRpt>().Where(p => p.Lpn == lpn && p.OrderNo == OrderNo);

            return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// Adds to replacePackNos each package of order soNo whose line set is covered by packNo's
        /// lines. A package qualifies only if its total quantity equals packNo's total, and each of
        /// its rows has a row in packNo that agrees on item, location, extended property and name,
        /// warehouse, storer, task, project, LPN, lot and quantity.
        /// </summary>
        public virtual void HandlePackOnhandView(string soNo, string packNo, List<string> replacePackNos, string entityType)
        {
            var onhands = GetPackingOnhandView(new List<string>() { packNo });

            var availPkgs = (from p in onhands
                             group p by p.PackageNo into g
                             select new { PackageNo = g.Key, Qty = g.Sum(t => t.Qty) }).ToList();

            // sumQty is the total over all rows of packNo. If packNo has no rows, it is zero, and
            // only order packages that total zero get checked.
            var sumQty = availPkgs.Sum(t => t.Qty);
            var soOnhands = GetPackingOnhandViewByOrderNo(soNo, entityType);
            var soAvailPkgs = (from p in soOnhands
                               group p by p.PackageNo into g
                               select new { PackageNo = g.Key, Qty = g.Sum(t => t.Qty) }).ToList();

            // For example, if packNo totals 10, an order package with rows of 4 and 6 is checked
            // line by line, and one totalling 12 is skipped.
            soAvailPkgs.Where(p => p.Qty == sumQty).ForEach(billPkg =>
            {
                bool boo = false;
                // If the order package has no rows, boo stays false and the package is not added.
                var temp = soOnhands.Where(p => p.PackageNo == billPkg.PackageNo).ToList();
                foreach (var o in temp)
                {
                    foreach (var onhand in onhands)
                    {
                        if (onhand.ItemId == o.ItemId && onhand.StorageLocationId == o.StorageLocationId && onhand.ItemExtProp == o.ItemExtProp &&
                            onhand.ItemExtPropName == o.ItemExtPropName && onhand.WarehouseId == o.WarehouseId && onhand.StorerCode == o.StorerCode &&
                            onhand.TaskNo == o.TaskNo && onhand.ProjectNo == o.ProjectNo && onhand.Lpn == o.Lpn && onhand.Lot == o.Lot && onhand.Qty == o.Qty)
                        {
                            // A match ends the inner search for this order row, so the next order
                            // row is checked.
                            boo = true;
                            break;
                        }
                        else
                        {
                            boo = false;
                        }
                    }
                    // If one order row has no match in packNo, the package is rejected and its
                    // other rows are not checked.
                    if (!boo)
                    {
                        break;
                    }
                }
                if (boo)
                {
                    // The package number is added to the caller's list without a duplicate check.
                    replacePackNos.Add(billPkg.PackageNo);
                }
            });
        }
    }
}
