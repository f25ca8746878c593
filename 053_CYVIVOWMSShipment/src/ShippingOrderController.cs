/*
 * Creates shipping orders in bulk and assigns stocked packages to shipping order lines.
 * CreateSOData loads suppliers, enterprises and customers once by code, then creates every order
 * inside one WMS transaction. AssignPackage handles one package per call and then calls itself for
 * the rest. For that package, HandlePkgOnhandData places each row on a matching line, using
 * CheckSoDetail and quantity limits, and HandlePkgOnhandAssign creates or merges the
 * ShippingOrderAssign record. PackingAssignData carries the shared state through the recursion:
 * the package rows still to try, the per-line record of placed packages, the location sort data
 * and onhand availability.
 */
namespace CYVIVO.WMS.Shipment
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CYVIVO.Data;
    using CYVIVO.Domain;
    using CYVIVO.Resources;
    using CYVIVO.Resources.Enterprises;
    using CYVIVO.CSM;
    using CYVIVO.Warehouses;
    using CYVIVO.Inventory;
    using CYVIVO.Inventory.Onhands;
    using CYVIVO.Items;
    using CYVIVO.Rbac;
    using CYVIVO.WMS.Shipment.Models;
    using CYVIVO.ShipPlan;
    using CYVIVO.Api;
    using CYVIVO.Core;
    using CYVIVO.Domain.Validation;
    using CYVIVO.WMS.Common;
    using CYVIVO.WMS.Common.Datas;
    using CYVIVO.Packages;
    using CYVIVO.LES;
    using CYVIVO.CSM.Suppliers;
    using CYVIVO.CSM.Customers;

    public partial class ShippingOrderController : DomainController
    {
        #region 获取

        /// <summary>
        /// Returns one order number per input entry, in input order. An empty or null list returns
        /// an empty list before any lookup is made.
        /// </summary>
        public virtual List<string> CreateSOData(List<SOParameData> soDatas)
        {
            var soNoList = new List<string>();

            if (soDatas == null || !soDatas.Any())
            {
                return soNoList;
            }

            // Codes are deduplicated so each supplier is fetched once, and entries without a
            // supplier code are left out of the lookup.
            var supplierCodes = soDatas.Where(p => !p.SupplierCode.IsNullOrEmpty()).Select(p => p.SupplierCode).Distinct().ToList();
            var suppliers = AppRuntime.Service.Resolve<SupplierController>().GetSuppliers(supplierCodes);
            // The map starts empty and is replaced only when something is found, so
            // CreateShippingOrderData always receives a non-null dictionary.
            var supplierDict = new Dictionary<string, Supplier>();
            if (suppliers.Count > 0)
                supplierDict = suppliers.ToDictionary(p => p.Code, p => p);

            // Unlike supplier and customer codes, enterprise codes are not filtered for empty
            // values before the lookup.
            var enterpriseCodes = soDatas.Select(p => p.EnterpriseCode).Distinct().ToList();
            var enterprises = AppRuntime.Service.Resolve<EnterpriseController>().GetEnterprises(enterpriseCodes);
            var enterpriseDict = new Dictionary<string, Enterprise>();
            if (enterprises.Count > 0)
                enterpriseDict = enterprises.ToDictionary(p => p.Code, p => p);

            var customerCodes = soDatas.Where(p => !p.CustomerCode.IsNullOrEmpty()).Select(p => p.CustomerCode).Distinct().ToList();
            var customers = AppRuntime.Service.Resolve<CustomerController>().GetCustomers(customerCodes, null);
            var customerDict = new Dictionary<string, Customer>();
            if (customers.Count > 0)
                customerDict = customers.ToDictionary(p => p.Code, p => p);

            try
            {
                // One transaction spans all orders. Complete is reached only after every order has
                // been created, so an exception on any entry leaves the scope uncompleted.
                using (var tran = DbAccesserFactory.TransactionScope("WMS"))
                {
                    soDatas.ForEach(data =>
                    {
                        soNoList.Add(this.CreateShippingOrderData(data, supplierDict, customerDict, enterpriseDict));
                    });

                    tran.Complete();
                }
            }
            catch (Exception e)
            {
                // Any failure inside the transaction is rethrown as a ValidationException that
                // carries only the message text.
                throw new ValidationException(e.Message);
            }

            return soNoList;
        }

        [ApiService("根据标签获得发运单序列号信息")]
        [return: ApiReturn("发运单序列号信息")]
        public virtual ShippingOrderSn GetSnByNo([ApiParameter("序列号")] string sn)
        {
            // Returns null when no record has this serial number.
            return this.Query<ShippingOrderSn>().Where(t => t.SN == sn).FirstOrDefault();
        }

        /// <summary>
        /// Decides whether a package row can serve a line. Each constraint the line sets (a
        /// non-empty string or an id above zero) must match the row, and constraints that are not
        /// set are ignored. Example: a line with AppointLpn "A" rejects a row whose Lpn is "B" even
        /// if every other field matches.
        /// </summary>
        private bool CheckSoDetail(PackingOnhandView pkgOnhand, ShippingOrderDetail dtl)
        {
            if (!dtl.ItemExtProp.IsNullOrEmpty() && !dtl.ItemExtProp.Equals(pkgOnhand.ItemExtProp))
            {
                return false;
            }

            if (dtl.AppointStorageLocationId > 0 && dtl.AppointStorageLocationId != pkgOnhand.StorageLocationId)
            {
                return false;
            }

            // The lot is matched by comparing the code of the line's appointed lot with the row's
            // lot code, not by id.
            if (dtl.AppointLotId > 0 && dtl.AppointLot.Code != pkgOnhand.Lot)
            {
                return false;
            }

            if (!dtl.AppointLpn.IsNullOrEmpty() && !dtl.AppointLpn.Equals(pkgOnhand.Lpn))
            {
                return false;
            }

            if (!dtl.AppointProject.IsNullOrEmpty() && !dtl.AppointProject.Equals(pkgOnhand.ProjectNo))
            {
                return false;
            }

            if (!dtl.AppointTaskNo.IsNullOrEmpty() && !dtl.AppointTaskNo.Equals(pkgOnhand.TaskNo))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true for every package, so each package number picked is tried. A derived class
        /// can override it to reject packages.
        /// </summary>
        public virtual bool ValidatePackage(string pkgNo, ShippingOrder so)
        {
            return true;
        }

        /// <summary>
        /// Accepts every pairing of row and line. A rejection here only skips that line for the
        /// row.
        /// </summary>
        public virtual bool ValidateAllPackage(PackingOnhandView packingOnhand, ShippingOrderDetail dtl, Dictionary<double, List<AssignPackageData>> dtlAssignDataDic)
        {
            return true;
        }

        /// <summary>
        /// The whole quantity of the package row goes to one line, identified by that line's
        /// LineNo.
        /// </summary>
        public virtual AssignPackageData GetAssignPackageData(PackingOnhandView pkgOnhand, ShippingOrderDetail dtl)
        {
            var assignPackageData = new AssignPackageData
            {
                PackageNo = pkgOnhand.PackageNo,
                AssignDtlNo = dtl.LineNo,
                AssignQty = pkgOnhand.Qty,
            };

            return assignPackageData;
        }

        /// <summary>
        /// Handles one package per call and calls itself for the rest. The call ends when no
        /// package rows remain or no line still needs quantity. dtls must be non-empty because the
        /// order is read from its first element.
        /// </summary>
        public virtual void AssignPackage(List<ShippingOrderDetail> dtls, PackingAssignData packingAssignData)
        {
            if (!packingAssignData.PackageOnhands.Any())
            {
                return;
            }

            var so = dtls.FirstOrDefault().ShippingOrder;
            // Location sort data is built only when missing. It is stored on packingAssignData, so
            // later recursive calls reuse it.
            if (packingAssignData.LocSortData == null || packingAssignData.LocSortData.Count == 0)
            {
                List<double> locinfo = packingAssignData.PackageOnhands.Select(f => f.StorageLocationId).Distinct().ToList();
                packingAssignData.Locs = AppRuntime.Service.Resolve<WarehouseController>().GetStorageLocations(locinfo, new EagerLoadOptions().LoadWithViewProperty()).ToList();
                // The route is chosen from the warehouse and area of the first location only.
                string routewayCode = "Routeway_" + packingAssignData.Locs.First().WarehouseCode + "_" + packingAssignData.Locs.First().AreaCode;
                packingAssignData.RouteList = AppRuntime.Service.Resolve<WarehouseController>().GetRouteList(routewayCode);
                packingAssignData.LocSortData = AppRuntime.Service.Resolve<WarehouseController>().PackassignGetStorageLocation(packingAssignData.Locs, packingAssignData.RouteList);
            }

            // The Key of the returned pair is the package number to try in this call.
            var pkgInfo = AppRuntime.Service.Resolve<PackingLabelExController>().PackAssignSetDicData(packingAssignData);
            string assignPackageNo = pkgInfo.Key;

            var pkgOnhands = new List<PackingOnhandView>();
            // If the package is rejected, pkgOnhands stays empty and HandlePkgOnhandData returns
            // false, so the package counts as not placed.
            if (this.ValidatePackage(assignPackageNo, so))
            {
                pkgOnhands = packingAssignData.PackageOnhands.Where(l => l.PackageNo == assignPackageNo).ToList();
            }

            var soAssignList = new EntityList<ShippingOrderAssign>();
            // 一个标签可以分配多个明细 
            bool right = this.HandlePkgOnhandData(packingAssignData, so, dtls, pkgOnhands, soAssignList);
            // Only newly created assigns are added to the order. Merged ones are already on its
            // list with their quantity raised.
            if (right)
            {
                if (soAssignList.Any())
                {
                    so.ShippingOrderAssignList.AddRange(soAssignList);
                }
            }
            else
            {
                // On failure, every entry for this package is dropped from each line it was
                // recorded against, so its quantity no longer counts toward those lines. Assign
                // records already created for the order are not removed here.
                packingAssignData.DtlAssignDataDic.Keys.ForEach(p =>
                {
                    if (packingAssignData.DtlAssignDataDic[p].Any(t => t.PackageNo == assignPackageNo))
                        packingAssignData.DtlAssignDataDic[p].RemoveAll(t => t.PackageNo == assignPackageNo);
                });
            }

            // A line still needs packages while the quantity recorded for it here is below its
            // open quantity. Example: ExpectQty 10, AssignQty 2 and 5 recorded gives 5 < 8, so the
            // line stays in.
            if (packingAssignData.DtlAssignDataDic.Any())
            {
                var remainDtls = dtls.Where(p => (packingAssignData.DtlAssignDataDic.ContainsKey(p.Id) ? packingAssignData.DtlAssignDataDic[p.Id].Sum(s => s.AssignQty) : 0) < p.ExpectQty - p.AssignQty).ToList();
                if (remainDtls.Any())
                {
                    // The current package is dropped whether or not it was placed, so the next
                    // call picks from the remaining packages.
                    var remurdPgkOnhands = packingAssignData.PackageOnhands.Where(p => p.PackageNo != assignPackageNo).ToList();
                    packingAssignData.PackageOnhands = remurdPgkOnhands;
                    this.AssignPackage(remainDtls, packingAssignData);
                }
            }
            else
            {
                // With nothing recorded yet, only the stored AssignQty of each line decides which
                // lines are still open.
                var remainDtls = dtls.Where(p => p.ExpectQty - p.AssignQty > 0).ToList();

                if (remainDtls.Any())
                {
                    var remurdPgkOnhands = packingAssignData.PackageOnhands.Where(p => p.PackageNo != assignPackageNo).ToList();
                    packingAssignData.PackageOnhands = remurdPgkOnhands;
                    this.AssignPackage(remainDtls, packingAssignData);
                }
            }

            // This runs at every level after the inner call returns, so the same line ids can be
            // added more than once.
            if (packingAssignData.IsAutoConfirmAssign)
            {
                packingAssignData.NeedToConfirmDtlIds.AddRange(packingAssignData.DtlAssignDataDic.Select(p => p.Key).ToList());
            }
        }

        /// <summary>
        /// Places every row of one package on order lines. It returns true only when all rows are
        /// placed, and otherwise undoes the availability and merged quantities it changed. Entries
        /// it wrote to DtlAssignDataDic are left for the caller to remove.
        /// </summary>
        private bool HandlePkgOnhandData(
            PackingAssignData packingAssignData,
            ShippingOrder so,
            List<ShippingOrderDetail> dtls,
            List<PackingOnhandView> pkgOnhands,
            EntityList<ShippingOrderAssign> soAssignList)
        {
            // 返回是否分配完所有数据
            bool right = false;
            // Counts rows placed so far and is compared with total to detect full placement. An
            // empty row list never sets right.
            var cur = 0;
            int total = pkgOnhands.Count;
            // Undo steps recorded as rows are placed, run only when the package is not placed in
            // full.
            var restores = new List<Action>();

            foreach (var pkgOnhand in pkgOnhands)
            {
                var onhand = AppRuntime.Service.Resolve<PackingLabelExController>().GetLotLpnOnhand(pkgOnhand, packingAssignData.Onhands);
                // The first row without enough available stock stops the loop. Later rows are not
                // tried, so the package fails.
                if (onhand == null || onhand.AvailableQty < pkgOnhand.Qty)
                {
                    break;
                }

                // Candidate lines are those for the same item and ext prop, tried in LineNo order
                // so the lowest line number is filled first.
                var detailGrpByItems = dtls.Where(p => p.ItemId == pkgOnhand.ItemId && p.ItemExtProp == pkgOnhand.ItemExtProp).OrderBy(p => p.LineNo).ToList();
                var i = 0;
                int size = detailGrpByItems.Count();
                foreach (var dtl in detailGrpByItems)
                {
                    i++;
                    // Quantity already on the line counts both earlier passes (dtl.AssignQty) and
                    // packages recorded in this run. Example: AssignQty 2 plus recorded 3 gives 5.
                    decimal assignedQty = (packingAssignData.DtlAssignDataDic.ContainsKey(dtl.Id) ? packingAssignData.DtlAssignDataDic[dtl.Id].Sum(p => p.AssignQty) : 0) + dtl.AssignQty;
                    if (!this.CheckSoDetail(pkgOnhand, dtl))
                    {
                        continue;
                    }

                    // A full line is skipped unless it is the last candidate. The last line may
                    // still take the row, subject to the AllowMore check below.
                    if (i != size && assignedQty >= dtl.ExpectQty)
                    {
                        continue;
                    }

                    // Without AllowMore the row must fit exactly. Example: ExpectQty 5,
                    // assignedQty 2 and a row of 4 gives 6 > 5, so this line is skipped.
                    if (!packingAssignData.AllowMore && pkgOnhand.Qty + assignedQty > dtl.ExpectQty)
                    {
                        continue;
                    }

                    if (!this.ValidateAllPackage(pkgOnhand, dtl, packingAssignData.DtlAssignDataDic))
                    {
                        continue;
                    }

                    var assignPackageData = this.GetAssignPackageData(pkgOnhand, dtl);

                    // Availability is reduced at once, so later rows that resolve to the same
                    // onhand see the lower amount.
                    onhand.AvailableQty -= pkgOnhand.Qty;
                    restores.Add(() => onhand.AvailableQty += pkgOnhand.Qty);
                    var soAssign = this.HandlePkgOnhandAssign(so, dtl, onhand, assignPackageData, soAssignList);
                    // A row merged into an assign already on the order gives its quantity back
                    // too if the package is not placed in full.
                    if (!soAssignList.Contains(soAssign))
                        restores.Add(() => soAssign.AssignQty -= assignPackageData.AssignQty);

                    // Only becomes true when every package row in the list is placed; an earlier
                    // break or a row that fits no line leaves it false.
                    cur++;
                    if (cur == total)
                    {
                        right = true;
                    }

                    // Links the package entry to the assign number it was booked under.
                    assignPackageData.AssignSecondDtlNo = soAssign.AssignId;
                    if (packingAssignData.DtlAssignDataDic.ContainsKey(dtl.Id))
                    {
                        packingAssignData.DtlAssignDataDic[dtl.Id].Add(assignPackageData);
                    }
                    else
                    {
                        packingAssignData.DtlAssignDataDic.Add(dtl.Id, new List<AssignPackageData> { assignPackageData });
                    }

                    // Each row is placed on at most one line, then the loop moves to the next row.
                    break;
                }
            }

            // A package not placed in full gives back the availability and the merged assign
            // quantity its placed rows took.
            if (!right)
                restores.ForEach(r => r());
            return right;
        }

        /// <summary>
        /// Merges into an existing assign that matches on onhand, order and line. Only the order's
        /// saved list is searched, not soAssignList, so two rows of one package can create two new
        /// assigns for the same onhand and line. PurchaseAssignQty is set only on creation and is
        /// not changed by a merge.
        /// </summary>
        private ShippingOrderAssign HandlePkgOnhandAssign(ShippingOrder so, ShippingOrderDetail dtl, LotLpnOnhand onhand, AssignPackageData labelAssignData, EntityList<ShippingOrderAssign> soAssignList)
        {
            ShippingOrderAssign soAssign;
            if (so.ShippingOrderAssignList.Any(p => p.LotLpnOnhandId == onhand.Id && p.ShippingOrderId == so.Id && p.ShippingOrderDetailId == dtl.Id))
            {
                // 如果分配记录存在
                soAssign = so.ShippingOrderAssignList.Where(p => p.LotLpnOnhandId == onhand.Id && p.ShippingOrderId == so.Id && p.ShippingOrderDetailId == dtl.Id).FirstOrDefault();
                soAssign.AssignQty += labelAssignData.AssignQty;
            }
            else
            {
                soAssign = new ShippingOrderAssign();
                soAssign.ShippingOrderId = dtl.ShippingOrderId;
                soAssign.ShippingOrderDetailId = dtl.Id;
                soAssign.ItemId = dtl.ItemId;
                soAssign.IsManual = false;
                soAssign.ItemExtPropName = dtl.ItemExtPropName;
                soAssign.ItemExtProp = dtl.ItemExtProp;
                soAssign.SourceStorageLocationId = onhand.StorageLocationId;
                soAssign.LotId = onhand.LotId;
                soAssign.LotLpnOnhandId = onhand.Id;
                soAssign.AssignQty = labelAssignData.AssignQty;
                soAssign.ProjectNo = onhand.ProjectNo;
                soAssign.TaskNo = onhand.TaskNo;
                soAssign.StorerCode = onhand.StorerCode;
                soAssign.OnhandState = onhand.State;
                soAssign.Lpn = onhand.Lpn;
                soAssign.FEvtatroZczh1 = dtl.Item?.FEvtatroZczh1;
                soAssign.FEvtatroYxqx = dtl.Item?.FEvtatroYxqx;

                // Next assign number is the highest numeric suffix already on the order plus the
                // entries created in this pass, so new ids continue the sequence. Example:
                // existing D1..D4 and two pending in soAssignList gives lastAssignNo 6 and id "D7". Every
                // existing AssignId must be one letter followed by digits, or int.Parse throws.
                int lastAssignNo = so.ShippingOrderAssignList.Count > 0 ? so.ShippingOrderAssignList.Max(c => int.Parse(c.AssignId.Substring(1, c.AssignId.Length - 1))) : 0;
                lastAssignNo += soAssignList.Count();
                soAssign.AssignId = "D" + (lastAssignNo + 1).ToString().Trim();

                if (dtl.PurchaseOrderDetailId.HasValue)
                {
                    if (dtl.ConvertFigre > 0)  //软件计量单位转基础单位,converFigre 分母
                    {
                        // Example: AssignQty 12 with ConvertFigre 4 gives PurchaseAssignQty 3,
                        // rounded to five decimals. A factor of zero or below leaves the field
                        // unset.
                        soAssign.PurchaseAssignQty = Math.Round(soAssign.AssignQty / dtl.ConvertFigre, 5);
                    }
                }

                soAssignList.Add(soAssign);
            }

            return soAssign;
        }

        /// <summary>
        /// Builds one assign request per given line, taking warehouse and storer from the order. An
        /// unset appointed project or task number is passed as "*".
        /// </summary>
        private List<AssignParam> GetAssignParams(ShippingOrder so, List<ShippingOrderDetail> serialDtls)
        {
            var assignParams = serialDtls.Select(q => new AssignParam
            {
                ItemId = q.ItemId,
                WarehouseId = so.ShippingWareHouseId,
                AppointLotId = q.AppointLotId,
                LotCode = q.LotCode,
                AppointLpn = q.AppointLpn,
                AppointStorageLocationId = q.AppointStorageLocationId,
                AppointStorageAreaId = q.AppointStorageAreaId,
                InvItemExtProp = q.ItemExtProp,
                IsIgnoreItemExtProp = q.IsIgnoreItemExtProp,
                StorerCode = so.ShipperCode,
                ProjectNo = q.AppointProject.IsNotEmpty() ? q.AppointProject : "*",
                TaskNo = q.AppointTaskNo.IsNotEmpty() ? q.AppointTaskNo : "*",
                LotAtt01 = q.LotAtt01,
                LotAtt02 = q.LotAtt02,
                LotAtt03 = q.LotAtt03,
                LotAtt04 = q.LotAtt04,
                LotAtt05 = q.LotAtt05,
                LotAtt06 = q.LotAtt06,
                LotAtt07 = q.LotAtt07,
                LotAtt08 = q.LotAtt08,
                LotAtt09 = q.LotAtt09,
                LotAtt10 = q.LotAtt10,
                LotAtt11 = q.LotAtt11,
                LotAtt12 = q.LotAtt12
            }).ToList();

            return assignParams;
        }
        #endregion
    }
}
