/*
 * Drives the call-AGV flow, which moves a pile (identified by its lpn) between storage locations
 * and station groups. ScanPile checks a pile and reports its contents; for in-stock piles it also
 * returns the handling address ids that match its location. GetFromAddressList, CheckSourceLoc and
 * GetToAddressList build the source and destination choices: device handling address strings are
 * split on ';' or '|' and matched against location codes, and station groups are added as
 * destinations. SubmmitData repeats the pile, location, ASN, task, route and stock checks and
 * resolves the target location. CallAgvHandle then writes, in one WMS transaction, grounding tasks
 * plus an AGV instruct, an audited inventory move for in-stock piles, or per-group AGV move tasks
 * plus an AGV instruct.
 */
#region snippet_CallAgvController
using System;
using System.Linq;
using System.Data;
using System.Collections.Generic;
using CYVIVO.Domain;
using CYVIVO.CSM;
using CYVIVO.Core;
using CYVIVO.Core.Common;
using CYVIVO.Core.Enums;
using CYVIVO.Api;
using CYVIVO.Rbac;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Packages.Boxs;
using CYVIVO.Packages.Packages;
using CYVIVO.Warehouses;
using CYVIVO.Warehouses.Stations;
using CYVIVO.Inventory.Piles;
using CYVIVO.WCS.Devices;
using CYVIVO.WCS.Instructs;
using CYVIVO.WCS.Interfaces.datas;
using CYVIVO.WCS.Move;
using CYVIVO.WMS;
using CYVIVO.WMS.INV.Interfaces;
using CYVIVO.WMS.INV.Interfaces.Datas;
using CYVIVO.WMS.INV.Move;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.Receipt.Interfaces;
using CYVIVO.Data;
using CYVIVO.Common;
using CYVIVO.Items;
using CYVIVO.Resources;
using CYVIVO.WCS.Interfaces;

namespace CYVIVO.WCS.Interfaces
{
    public partial class CallAgvController : DomainController
    {
        /// <summary>
        /// 扫描垛号
        /// </summary>
        /// <param name="warehouseId">仓库</param>
        /// <param name="lpn">垛号</param>
        /// <returns></returns>
        [ApiService("扫描垛号")]
        public virtual WcsCallAgvData ScanPile([ApiParameter("仓库")] double warehouseId, [ApiParameter("垛号")] string lpn)
        {
            var rst = new WcsCallAgvData();
            // A pile is blocked while any task that takes it as suggested source is in a state
            // other than Complete, Closed or ShortClosed. SubmmitData repeats the same count, so
            // the rule holds again at submit time.
            var taskManagementCount = this.GetService<TaskController>().GetTaskManagementCount(q => q.Where(p => p.SuggestFromLpn == lpn && p.State != TaskState.Complete && p.State != TaskState.Closed && p.State != TaskState.ShortClosed));
            if (taskManagementCount > 0)
            {
                throw new ValidationException($"此垛存在完工和关闭以外状态的任务".L10N());
            }
            var pile = GetService<PileController>().GetPile(lpn);
            if (pile == null)
            {
                throw new ValidationException($"垛在垛表中不存在".L10N());
            }

            if (pile.PileState != PileState.InUse)
            {
                throw new ValidationException($"垛在垛表的状态不是使用中".L10N());
            }
            // Only onhand rows with Qty greater than 0 are loaded. Rows with zero quantity are
            // ignored both by the allotted/frozen check and by the contents summary built below.
            var loldpnOnhands = GetService<InvOnhandController>().GetLotLpnOnhands(q => q.Where(p => p.Lpn == lpn && p.Qty > 0));
            if (loldpnOnhands.Any(f => f.AllottedQty > 0 || f.FreezingQty > 0))
            {
                throw new ValidationException($"垛的库存分配数和冻结数必须是0".L10N());
            }

            // The numeric value of the pile's ItemState is returned to the caller, and -1 marks a
            // pile with no item state. A null state falls into the else branch below, so it is
            // listed from pile details.
            if (pile.ItemState != null)
            {
                rst.State = (int)pile.ItemState;
            }
            else
            {
                rst.State = -1;
            }

            // In-stock piles are described from live onhand rows. Every other state is described
            // from the pile's own detail rows.
            if (pile.ItemState == ItemState.InStock)
            {
                if (loldpnOnhands.Count == 0)
                {
                    throw new ValidationException($"垛数据有误[在库，但没有库存]".L10N());
                }

                // Every onhand row must belong to the requested warehouse. A single row in another
                // warehouse rejects the whole scan.
                if (loldpnOnhands.Any(f => f.WarehouseId != warehouseId))
                {
                    throw new ValidationException($"垛所在的仓库不是当前登录仓库".L10N());
                }
                // Only the first onhand row's location is used as the source address. The
                // location's enabled/frozen state is checked after FromAddress has been set, so
                // the exception message can format the address.
                var loc = loldpnOnhands.First().StorageLocation;
                rst.FromAddress = loc.Code;
                if (loc.State == State.Disabled || loc.IsFrozen)
                {
                    throw new ValidationException($"此来源地址无法呼叫AGV[库位被冻结或禁用]".L10nFormat(rst.FromAddress));
                }

                // A location code must split on '_' into at least six parts. For example,
                // "A_B_C_D_E_F" gives 6 parts and passes, while "A_B_C" gives 3 parts and is
                // rejected. CheckSourceLoc applies the same rule.
                var codes = loc.Code.Split('_');
                if (codes.Length < 6)
                {
                    throw new ValidationException("当前无法呼叫AGV或RGV[LPN所在的库位[{0}]不是规范的立库库位]".L10nFormat(loc.Code));
                }
                rst.HandlingAddressIds = this.GetService<HandlingAddressController>().GetHandlingAddressByLocationCode(loc.Code).Select(f => f.Id).ToList();
                // Onhand rows are merged per item code, item name and lot, and their AvailableQty
                // values are summed. For example, two rows of the same item and lot with available
                // 5 and 3 give one line with Qty 8.
                loldpnOnhands.GroupBy(p => new { p.ItemCode, p.ItemName, p.LotCode }).ForEach(p => rst.OnhandDatas.Add(new CallAgvOnhandData { ItemCode = p.Key.ItemCode, ItemName = p.Key.ItemName, LotCode = p.Key.LotCode, Qty = p.Sum(f => f.AvailableQty) }));
            }
            else
            {
                var dtls = GetService<PileController>().GetPileDetailsByPileId(pile.Id);
                if (dtls.Count == 0)
                {
                    throw new ValidationException($"垛的状态是创建或出库，但垛没有相应状态的明细数据".L10N());
                }

                // Only detail rows in OutStock state are checked against the warehouse. Rows in
                // other states pass whatever their WarehouseId is.
                if (dtls.Any(f => f.ItemState == ItemState.OutStock && f.WarehouseId != warehouseId))
                {
                    throw new ValidationException($"垛所在的仓库不是当前登录仓库".L10N());
                }
                // Non-stock piles are reported one line per pile detail, with no grouping and
                // using the detail's Qty rather than an available quantity.
                dtls.ForEach(p => rst.OnhandDatas.Add(new CallAgvOnhandData { ItemCode = p.ItemCode, ItemName = p.ItemName, LotCode = p.LotCode, Qty = p.Qty }));
            }

            return rst;
        }


        /// <summary>
        /// 获取来源地址
        /// </summary>
        /// <param name="warehouseId">仓库</param>
        /// <param name="dataType">类型   0未收 1库内 2已发</param>
        /// <param name="keyword">库位或库区</param>
        /// <param name="pageNumber">页号</param>
        /// <param name="pageSize">页码</param>
        /// <returns></returns>
        [ApiService("获取来源地址")]
        public virtual List<AddressData> GetFromAddressList([ApiParameter("仓库")] double warehouseId, [ApiParameter("类型 0未收 1库内 2已发")] int dataType, [ApiParameter("库位或库区")] string keyword,
            [ApiParameter("页号")] int pageNumber, [ApiParameter("页码")] int pageSize)
        {
            var pagingInfo = new PagingInfo
            {
                PageNumber = pageNumber,
                PageSize = pageSize
            };
            // The warehouse's Code is what ties handling address strings to this warehouse. Both
            // the database filter and the in-memory split below look for it together with "Cell".
            var warehouse = RF.GetById<Warehouse>(warehouseId);
            // The query keeps handling addresses whose out or move address text mentions Cell and
            // the warehouse code, and only for AGV or RGV equipment types. View properties are
            // eager-loaded for later use.
            var handlingAddresss = Query<HandlingAddress>()
                .Where(p => p.OutInstructAddrs.Contains("%Cell%") && p.OutInstructAddrs.Contains("%" + warehouse.Code + "%") || p.MoveInstructAddrs.Contains("%Cell%") && p.MoveInstructAddrs.Contains("%" + warehouse.Code + "%"))
                .Where(p => p.EquipAccount.EquipModel.EquipType.TypeCode == "AGV" || p.EquipAccount.EquipModel.EquipType.TypeCode == "RGV")
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            if (handlingAddresss.Count == 0)
            {
                throw new ValidationException($"设备搬运地址中没有出库或移动地址包含库位的".L10N());
            }

            List<string> addrs = new();
            // Each address string can hold several addresses separated by ';' or '|'. Only the
            // segments that contain both "Cell" and the warehouse code are collected, so one
            // handling address may add several entries, and duplicates are kept.
            handlingAddresss.ForEach(p =>
            {
                p.MoveInstructAddrs.Split(_splitChar).Where(a => a.Contains("Cell") && a.Contains(warehouse.Code)).ForEach(a =>
                {
                    addrs.Add(a);
                });
                p.OutInstructAddrs.Split(_splitChar).Where(a => a.Contains("Cell") && a.Contains(warehouse.Code)).ForEach(a =>
                {
                    addrs.Add(a);
                });
            });

            var rst = new List<AddressData>();
            if (addrs.Count == 0)
            {
                return rst;
            }

            // Candidate locations must be in the warehouse, enabled, not frozen and automated
            // storage. The optional keyword matches location code or name, or area code or name.
            var locs = this.GetService<WarehouseController>().GetStorageLocations(e =>
            {
                e.Where(p => p.WarehouseId == warehouseId && p.State == State.Enabled && !p.IsFrozen && p.IsAutomatedStorage);

                if (!keyword.IsNullOrEmpty())
                {
                    e.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword) || p.Area.Code.Contains(keyword) || p.Area.Name.Contains(keyword));
                }

                // dataType only sets the order of the query. 0 puts temporary locations first, 1
                // puts lay-in locations first, 2 puts focus locations first, and any other value
                // leaves the order unset. The result list keeps this order because locations are
                // appended in sequence.
                switch (dataType)
                {
                    case 0:
                        e.OrderByDescending(p => p.IsTemporary);
                        break;
                    case 1:
                        e.OrderByDescending(p => p.IsLayIn);
                        break;
                    case 2:
                        e.OrderByDescending(p => p.IsFocus);
                        break;
                }
            }, new EagerLoadOptions().LoadWithViewProperty());

            if (locs.Count == 0)
            {
                return rst;
            }

            // Operation flags are loaded once for all candidate locations, not per location. Each
            // location then looks up its own row by StorageLocationId.
            var ops = this.GetService<WarehouseController>().GetStorageLocationOperations(locs.Select(f => f.Id).ToList());

            locs.ForEach(p =>
            {
                // A location is offered only if MatchLocCode matches its code against the
                // collected Cell addresses. Unmatched locations are silently dropped.
                if (this.GetService<HandlingAddressController>().MatchLocCode(addrs, p.Code))
                {
                    var op = ops.FirstOrDefault(a => a.StorageLocationId == p.Id);
                    var data = new AddressData()
                    {
                        AreaCode = p.AreaCode,
                        Code = p.Code,
                        IsReceiveTemp = op.IsTemporary,
                        IsShipTemp = op.IsFocus,
                        Name = p.Name,
                        IsStore = op.IsLayIn,
                        SortType = op.IsLayIn ? 3 : 4
                    };
                    rst.Add(data);
                }
            });

            return rst;
        }

        /// <summary>
        /// 检查来源库位
        /// </summary>
        /// <param name="loc">库位编码</param>
        /// <returns></returns>
        [ApiService("检查来源库位")]
        public virtual List<double> CheckSourceLoc([ApiParameter("库位编码")] string loc)
        {
            // The loc code is checked for at least six '_'-separated parts before any lookup. The
            // result is the list of handling address ids that GetToAddressList later takes as
            // input.
            var codes = loc.Split('_');
            if (codes.Length < 6)
            {
                throw new ValidationException("库位[{0}]编码格式不对，当前识别不是规范的立库库位".L10nFormat(loc));
            }

            List<double> handlingAddressIds = this.GetService<HandlingAddressController>().GetHandlingAddressByLocationCode(loc).Select(f => f.Id).ToList();
            return handlingAddressIds;
        }

        /// <summary>
        /// 获取目的地址
        /// </summary>
        /// <param name="warehouseId">仓库</param>
        /// <param name="keyword">站台、库位</param>
        /// <param name="lpn">垛号</param>
        /// <param name="srcAddr">来源地址</param>
        /// <param name="handlingAddressIds">设备搬运地址</param>
        [ApiService("获取目的地址")]
        public virtual List<AddressData> GetToAddressList([ApiParameter("仓库")] double warehouseId, [ApiParameter("站台、库位")] string keyword, [ApiParameter("垛号")] string lpn, [ApiParameter("来源地址")] string srcAddr, [ApiParameter("设备搬运地址")] List<double> handlingAddressIds)
        {
            var rst = new List<AddressData>();
            Pile pile = GetService<PileController>().GetPile(lpn);
            if (pile == null)
            {
                throw new ValidationException("[{0}]在垛表不存在".L10nFormat(lpn));
            }

            // handlingAddressIds is normally the list returned by ScanPile or CheckSourceLoc. An
            // empty lookup result stops the call before any address is built.
            var hands = GetService<HandlingAddressController>().GetHandlingAddress(handlingAddressIds, new EagerLoadOptions().LoadWithViewProperty());
            if (hands.Count == 0)
            {
                throw new ValidationException($"当前无法呼叫AGV或RGV[设备搬运地址中设备的地址是当前库位]".L10N());
            }

            // The devices of the chosen handling addresses supply their next addresses. Only those
            // starting with "StationGroup" are kept, without duplicates, as the station group
            // codes that may be offered below.
            var nextAddrs = GetService<DeviceController>().GetNextAddressContainStation(hands.Select(f => f.DeviceCode).Distinct().ToList());
            var stationGroupCodes = nextAddrs.Where(p => p.NextAddr.StartsWith("StationGroup")).Select(f => f.NextAddr).Distinct().ToList();

            var addrs = new List<string>();
            // Unlike the source list, all in, move and out address segments are gathered here with
            // no Cell or warehouse filter. Blanks left by empty or trailing separators are
            // removed, and then duplicates.
            hands.ForEach(p =>
            {
                p.InInstructAddrs.Split(_splitChar).ForEach(a => addrs.Add(a));
                p.MoveInstructAddrs.Split(_splitChar).ForEach(a => addrs.Add(a));
                p.OutInstructAddrs.Split(_splitChar).ForEach(a => addrs.Add(a));
            });
            addrs.RemoveAll(p => p.IsNullOrEmpty());
            addrs = addrs.Distinct().ToList();

            var locs = GetService<WarehouseController>().GetIsAutoMatedEnableStorageLocationDatas(warehouseId, keyword, null, true);
            // Storage locations are offered only when the pile is neither OutStock nor Create,
            // that is, in stock or with no item state. Piles being created or shipped can only go
            // to station groups.
            if (locs.Count > 0 && pile.ItemState != ItemState.OutStock && pile.ItemState != ItemState.Create)
            {
                var ops = GetService<WarehouseController>().GetStorageLocationOperations(locs.Select(f => f.Id).ToList());
                // Any location that holds a positive onhand quantity anywhere in the warehouse is
                // left out, so only locations with no stock are proposed as targets.
                var onhand = GetService<InvOnhandController>().GetLotLpnOnhands(q => q.Where(p => p.WarehouseId == warehouseId && p.Qty > 0));
                var onhandLocIds = onhand.Select(p => p.StorageLocationId).ToList();
                locs.Where(f => !onhandLocIds.Contains(f.Id)).ForEach(p =>
                {
                    if (GetService<HandlingAddressController>().MatchLocCode(addrs, p.Code))
                    {
                        var op = ops.FirstOrDefault(a => a.StorageLocationId == p.Id);
                        var data = new AddressData()
                        {
                            Code = p.Code,
                            Name = p.Name,
                            SortType = op.IsLayIn ? 3 : 4,
                            AreaCode = p.AreaCode,
                            IsStore = op.IsLayIn,
                            IsReceiveTemp = op.IsTemporary,
                            IsShipTemp = op.IsFocus,
                        };
                        rst.Add(data);
                    }
                });
            }

            // Station groups are added when the pile has an item state and the devices expose at
            // least one station group code. GetStationGroups filters them by the pile's Model and
            // the keyword, and they are listed after the locations.
            if (pile.ItemState != null && stationGroupCodes.Count > 0)
            {
                var groups = GetService<StationController>().GetStationGroups(warehouseId,stationGroupCodes,pile.Model,keyword);
                groups.ForEach(p =>
                {
                    var data = new AddressData { Code = p.Code, Name = p.Name, SortType = 1, StationType = p.StationGroupType.ToLabel() };
                    rst.Add(data);
                });
            }

            return rst;
        }

        /// <summary>
        /// 提交数据
        /// </summary>
        /// <param name="submmitData">提交数据</param>
        /// <returns></returns>
        [ApiService("提交数据")]
        public virtual bool SubmmitData([ApiParameter("提交数据")] WcsSubmmitData submmitData)
        {
            var pile = GetService<PileController>().GetPile(submmitData.Lpn);
            if (pile == null)
            {
                throw new ValidationException($"垛在垛表中不存在".L10N());
            }

            if (pile.PileState != PileState.InUse)
            {
                throw new ValidationException($"垛在垛表的状态不是使用中".L10N());
            }

            // A request whose target equals the pile's current location is refused before any
            // location is loaded.
            if (pile.CurLocation == submmitData.ToAddr)
            {
                throw new ValidationException($"此垛当前的地址跟目的地址相同".L10N());
            }

            // 检查来源库位
            var fromLoc = this.GetService<WarehouseController>().GetLocation(submmitData.FromAddr, submmitData.WarehouseId);
            if (fromLoc == null)
            {
                throw new ValidationException($"此来源地址无法呼叫AGV[库位不存在]".L10N());
            }

            if (fromLoc.State == State.Disabled || fromLoc.IsFrozen)
            {
                throw new ValidationException($"此来源地址无法呼叫AGV[库位被冻结或禁用]".L10nFormat(pile.CurLocation));
            }

            // The source location's RouteCode is the starting point for the route check below, so
            // a source without a route cannot be submitted.
            string routeCode = fromLoc.RouteCode;
            if (routeCode.IsNullOrEmpty())
            {
                throw new ValidationException("来源库位{0}的巷道不存在".L10nFormat(submmitData.FromAddr));
            }

            // ASN disks that are not yet grounded for this lpn decide the receipt path in
            // CallAgvHandle. The submit is refused only when disks exist and none of them is in
            // the submitted warehouse; if one matches, the call goes on.
            var asnDisks = GetService<AsnService>().GetNotGroudingAsnDisksByAsnState(submmitData.Lpn);

            if (asnDisks.Count > 0 && asnDisks.All(f => f.WarehouseId != submmitData.WarehouseId))
            {
                var asnNo = string.Join(",", asnDisks.Select(f => f.AsnDetailAsnNo).ToList());
                throw new ValidationException("此垛找到的ASN单[{0}]收货仓库与垛的当前地址的所在仓库不一致".L10nFormat(asnNo));
            }

            int taskManagementCount = this.GetService<TaskController>().GetTaskManagementCount(q => q.Where(p => p.SuggestFromLpn == submmitData.Lpn && p.State != TaskState.Complete && p.State != TaskState.Closed && p.State != TaskState.ShortClosed));
            if (taskManagementCount > 0)
            {
                throw new ValidationException($"此垛存在完工和关闭以外状态的任务".L10N());
            }

            // 库位
            string routeCode2 = submmitData.ToAddr;
            var toLocation = new StorageLocation();
            // ToType 3 means a storage location and ToType 1 a station group. Any other type keeps
            // the blank StorageLocation created above and is allowed only for in-stock piles.
            if (submmitData.ToType == 3)
            {
                toLocation = CheckToLoc(submmitData, pile);
                routeCode2 = toLocation.RouteCode;
            }
            // 站台
            else if (submmitData.ToType == 1)
            {
                var stationGroup = GetService<StationController>().GetStationGroupByCode(submmitData.ToAddr, submmitData.WarehouseId);
                if (stationGroup == null)
                {
                    throw new ValidationException($"目的地址是站台组，但不存在".L10N());
                }

                // The transit location is taken from the source location's area, unless the
                // station group names its own storage area.
                double areaId = fromLoc.AreaId;
                if (stationGroup.StorageAreaId.HasValue)
                {
                    areaId = stationGroup.StorageAreaId.Value;
                }
                // For an inbound station group the pile model must equal the group's turnover box
                // model code. If the pile has no model, the turnover box registered under the pile
                // code supplies it. A match sends the pile to the area's up-transit location.
                if (stationGroup.StationGroupType == StationGroupType.InStation)
                {
                    var model = pile.Model;
                    if (model.IsNullOrEmpty())
                    {
                        var _pil = GetService<BoxController>().GetTurnoverBox(pile.Code);
                        model = _pil?.TurnoverBoxModelCode;
                    }

                    if (stationGroup.TurnoverBoxModel.Code != model)
                    {
                        throw new ValidationException($"目标是入库站台组，垛的型号跟入库站台组的托盘型号不一致".L10N());
                    }

                    var upTransitLocation = GetService<WarehouseController>().GetUpTransitLocation(areaId);
                    toLocation = upTransitLocation;
                }
                else if (stationGroup.StationGroupType == StationGroupType.OutStation)
                {
                    // An outbound station group has no model check and sends the pile to the
                    // area's down-transit location.
                    var downTransitLocation = GetService<WarehouseController>().GetDownTransitLocation(areaId);
                    toLocation = downTransitLocation;
                }
                else
                {
                    throw new ValidationException($"站台组类型不是入库或出库".L10N());
                }
            }
            else
            {
                if (pile.ItemState != ItemState.InStock)
                {
                    throw new ValidationException($"垛物料状态不是在库，目标地址只能选择站台组".L10N());
                }
            }

            // 检查路线
            if (routeCode != routeCode2)
            {
                this.GetService<RouteController>().CheckRoute(routeCode, routeCode2);
            }

            // 检查库存
            var onhands = GetService<InvOnhandController>().GetLotLpnOnhands(q => q.Where(p => p.Lpn == submmitData.Lpn && p.Qty > 0));
            if (onhands.Any(p => p.AllottedQty > 0 || p.FreezingQty > 0))
            {
                throw new ValidationException($"垛号库存分配数或冻结数大于0".L10N());
            }

            // All writes happen in CallAgvHandle, and true is returned only when it finishes
            // without an exception.
            CallAgvHandle(submmitData, pile, asnDisks, onhands, fromLoc, toLocation);

            return true;
        }

        /// <summary>
        /// Checks a storage-location target and returns the location to move to. The pile must have
        /// no instruct in Create or Issue WMS status. ToAddr is used as a keyword for enabled
        /// automated locations, and the first hit is taken, so a keyword matching several codes
        /// yields whichever comes first. That location must have a route, and the pile must be in
        /// stock.
        /// </summary>
        private StorageLocation CheckToLoc(WcsSubmmitData submmitData, Pile pile)
        {
            // 目标不是站台组时，检查当前垛
            var instructOperates = GetService<InstructController>().GetInstructOperates(submmitData.Lpn);
            if (instructOperates.Any(f => f.WmsStatus == WMSStatus.Create || f.WmsStatus == WMSStatus.Issue))
            {
                throw new ValidationException($"垛已有状态是创建或下发的指令".L10N());
            }

            var locs = this.GetService<WarehouseController>().GetIsAutoMatedEnableStorageLocationDatas(submmitData.WarehouseId, submmitData.ToAddr, null, true);
            if (locs.Count == 0)
            {
                throw new ValidationException($"目标地址是库位，库位必须是立库，未启用入库锁、出库锁、盘点锁".L10N());
            }

            var loc = locs.First();
            if (loc.RouteCode.IsNullOrEmpty())
            {
                throw new ValidationException($"目的地址是库位，库位的巷道不存在".L10N());
            }

            if (pile.ItemState != ItemState.InStock)
            {
                throw new ValidationException($"垛物料状态不是在库，目标地址只能选择站台组".L10N());
            }

            return loc;
        }

        private void CallAgvHandle(WcsSubmmitData submmitData, Pile pile, EntityList<CYVIVO.WMS.Receipt.AsnDisk> asnDisks, EntityList<LotLpnOnhand> onhands, StorageLocation fromLoc, StorageLocation toLocation)
        {
            // Every write below shares this WMS transaction scope. Complete is called only on the
            // last line, so a ValidationException thrown on the way skips it.
            using (var ts = DbAccesserFactory.TransactionScope("WMS"))
            {
                var data = new CallAgvData { Lpn = submmitData.Lpn, FromLoc = submmitData.FromAddr, ToLoc = submmitData.ToAddr, WarehouseId = submmitData.WarehouseId };
                // A location target produces a StoreTask instruct. A station group or other target
                // produces an OutTask instruct.
                var isToLoc = submmitData.ToType == 3;
                // 入库指令
                if (isToLoc)
                {
                    data.InstructType = InstructType.StoreTask;
                }
                else
                {
                    data.InstructType = InstructType.OutTask;
                }

                // The receipt path is used only for ASN disks in the submitted warehouse that are
                // marked IsReceive. Otherwise the pile's item state picks between an inventory
                // move and per-group AGV tasks.
                var disks = asnDisks.Where(f => f.WarehouseId == submmitData.WarehouseId && f.IsReceive).AsEntityList();
                // 收货
                if (disks.Count > 0)
                {
                    List<double> tasks = new List<double>();
                    // For a location target the grounding task gets an empty suggested station;
                    // otherwise it gets ToAddr. The same tasks list is passed on to
                    // CreateAgvInstruct. This path does not save the pile or write a pile log.
                    this.GetService<ReceiptController>().CreateGroudingTask(disks, submmitData.Lpn, fromLoc.Id, isToLoc ? "" : submmitData.ToAddr, tasks);
                    this.GetService<ReceiptController>().CreateAgvInstruct(data, toLocation, isToLoc, tasks);
                }
                // 上架与移动
                else
                {
                    // 上架与移动
                    if (pile.ItemState == ItemState.InStock)
                    {
                        // Every positive onhand row of the pile must sit in the submitted source
                        // location. Stock found elsewhere aborts before the move bill is created.
                        if (onhands.Any(f => f.StorageLocationId != fromLoc.Id))
                        {
                            throw new ValidationException($"找到的库存所在库位不是当前垛所在库位".L10N());
                        }

                        // A single move line is built, with the same lpn as source and target and
                        // the resolved target location's code. CreateBillByOnhands builds the bill
                        // from the loaded onhand rows, and the bill is audited straight away.
                        var ts1 = new List<SubmitLpnMoveData>();
                        var t1 = new SubmitLpnMoveData
                        {
                            SourceLpn = submmitData.Lpn,
                            TargetLocCode = toLocation.Code,
                            TargetLpn = submmitData.Lpn,
                            WarehouseId = submmitData.WarehouseId
                        };
                        ts1.Add(t1);
                        var inventoryMove = this.GetService<InvMoveController>().CreateBillByOnhands(ts1, onhands, true);
                        this.GetService<InventoryMoveAutoController>().AuditInventoryMove(inventoryMove);

                        // Moving into a location sets its inbound lock. When the location is not
                        // at maximum depth, the location returned by GetDepthLocationByLocation
                        // gets count and out locks. Only toLocation is saved here.
                        if (isToLoc)
                        {
                            toLocation.IsInLock = true;
                            if (!toLocation.IsMaxDepth)
                            {
                                var toLocNext = this.GetService<WarehouseController>().GetDepthLocationByLocation(toLocation);
                                toLocNext.IsCountLock = true;
                                toLocNext.IsOutLock = true;
                            }

                            RF.Save(toLocation);
                        }
                    }
                    // 搬运
                    else
                    {
                        EntityList<TaskManagement> tasks = new();

                        // Pile details are merged per item, ext prop, lot, project, task no,
                        // onhand state and storer, and each group yields one task. For example,
                        // two details with identical keys and qty 4 and 6 give one StockTrans of
                        // qty 10.
                        pile.PileDetailList.GroupBy(f => new
                        {
                            f.ItemId,
                            f.ItemExtProp,
                            f.LotId,
                            f.ProjectNo,
                            f.TaskNo,
                            f.OnhandState,
                            f.StorerCode
                        }).ForEach(p =>
                        {
                            var dt = p.First();
                            var k = new Dictionary<double, StockTrans>();
                            var stockTrans = new StockTrans
                            {
                                FromLocationId = fromLoc.Id,
                                FromLpn = submmitData.Lpn,
                                ToLpn = submmitData.Lpn,
                                Qty = p.Sum(a => a.Qty)
                            };
                            if (isToLoc)
                            {
                                stockTrans.ToLocationId = toLocation.Id;
                            }

                            // Each group's transfer map holds a single entry under key 0.
                            // ToLocationId is set only for location targets, and station targets
                            // use SuggestToStation instead.
                            k.Add(0, stockTrans);

                            var taskData = CreateTransactionData(pile, dt);
                            taskData.operationType = OperationType.AgvMove;
                            taskData.StockTransList = k;
                            taskData.Item = dt.Item;
                            taskData.Lot = dt.Lot;
                            taskData.ItemExtProp = dt.ItemExtProp;
                            taskData.ItemExtPropName = dt.ItemExtPropName;
                            taskData.SuggestToStation = isToLoc ? "" : submmitData.ToAddr;
                            taskData.FromWarehouseId = submmitData.WarehouseId;
                            taskData.ToWarehouseId = submmitData.WarehouseId;
                            taskData.IsAllowEmptyLot = true;
                            tasks.AddRange(this.GetService<TaskController>().CreateTask(taskData));
                        });

                        // All task ids from every group go into one AGV instruct. The pile is then
                        // given BillNo "*" and business type AutoStorageInventory.
                        this.GetService<ReceiptController>().CreateAgvInstruct(data, toLocation, isToLoc, tasks.Select(f => f.Id).ToList());
                        pile.BillNo = "*";
                        pile.BusinessType = BusinessType.AutoStorageInventory;
                    }

                    // The in-stock and carry paths both save the pile and write a PileState log
                    // entry.
                    RF.Save(pile);
                    GetService<PileController>().CreatePileLog(pile, PileOpType.PileState, true, null, null);
                }

                ts.Complete();
            }
        }

        /// <summary>
        /// Separators for handling address strings: either ';' or '|' splits one stored value into
        /// several addresses.
        /// </summary>
        private readonly static char[] _splitChar = new char[] { ';', '|' };

        /// <summary>
        /// Builds the base task data for one pile detail and throws on a null detail. The bill id
        /// and detail id are fixed at 0, the bill number and detail number at "*", and the
        /// transaction type at WaitInStock with inventory task level. Storer, project, task number
        /// and onhand state come from the detail, and ReleaseDate is the current local time.
        /// CallAgvHandle then fills in the operation type, quantities, item, lot and warehouses.
        /// </summary>
        public virtual TaskCollectData CreateTransactionData(Pile pile, PileDetail dtl)
        {
            if (dtl == null)
            {
                throw new ValidationException($"垛明细是空".L10N());
            }

            TaskCollectData taskCollectData = new TaskCollectData();
            taskCollectData.BaseTransactionData.OrderType = OrderType.TaskCollect;
            taskCollectData.BaseTransactionData.TransactionId = new double?();
            taskCollectData.BaseTransactionData.TransactionType = TransactionType.WaitInStock;
            taskCollectData.BaseTransactionData.BillId = 0.0;
            taskCollectData.BaseTransactionData.BillNo = "*";
            taskCollectData.BaseTransactionData.BillDetailId = 0.0;
            taskCollectData.BaseTransactionData.BillDetailNo = "*";
            taskCollectData.BaseTransactionData.Remark = null;
            taskCollectData.BaseTransactionData.TaskLevel = TaskLevel.Inventory;
            taskCollectData.BaseTransactionData.StorerCode = dtl.StorerCode;
            taskCollectData.BaseTransactionData.ProjectNo = dtl.ProjectNo;
            taskCollectData.BaseTransactionData.TaskNo = dtl.TaskNo;
            taskCollectData.BaseTransactionData.OnhandState = new OnhandState?(dtl.OnhandState);
            taskCollectData.ReleaseDate = new DateTime?(DateTime.Now);
            return taskCollectData;
        }
    }
}

#endregion
