/*
 * Serves the handheld blind-receipt steps and the receiving dashboard, and picks a put-away
 * location for a task. The blind-receipt lookups return owners, departments and two ASN order
 * types as code/name or value/label pairs. Label scanning checks a top-level packing label and the
 * lowest-level labels beneath it before ProdBlindCollectService takes the submitted data. Each
 * dashboard method checks DashboardDataUtils.IsDemoDashboard and either maps rows from the demo
 * controller or aggregates AsnDetail records by collect date or collector, counting serial rows
 * from GetAsnSn. The put-away method builds an OnShelvesParam from a task and its ASN detail and
 * copies the chosen location into LocationData.
 */
using CYVIVO;
using CYVIVO.Api;
using CYVIVO.CSM.Common;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Invertory.Strategy;
using CYVIVO.Packages;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Services;
using CYVIVO.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Warehouses;
using CYVIVO.Core.Enums;
using CYVIVO.WMS.Common;
using CYVIVO.Inventory.Task;
using CYVIVO.Warehouses.Stations;
using CYVIVO.Core.Common;
using CYVIVO.WMS.DashboardDemo;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Interfaces;
using CYVIVO.WMS.Strategy;

namespace CYVIVO.WMS.Receipt.Interfaces
{
    public partial class ReceiptController : DomainController
    {
        #region 盲收通用接口

        /// <summary>
        /// 盲收:获取货主
        /// </summary>
        /// <param name="code">编码</param>
        /// <returns></returns>
        [ApiService("盲收:获取货主")]
        public virtual List<BaseData> GetStorer([ApiParameter("编码")]string code)
        {
            // The search code goes through ConvertKeyword before it is used as the Contains filter
            // text.
            code = code.ConvertKeyword();
            var customType0 = CustomerType.Customer;
            // Owners are enabled customers of any type other than CustomerType.Customer; the enum
            // value is copied into a local before it is used in the query expression.
            var qry = Query<Customer>().Where(p => p.CustomerType != customType0 && p.State == CYVIVO.Domain.State.Enable);
            if (!code.IsNullOrEmpty()) { qry.Where(p => p.Code.Contains(code) || p.Name.Contains(code)); }
            // Only Code and Name are copied into BaseData, so no matching customer gives an empty
            // list rather than null.
            var lst = qry.ToList();
            var rst = new List<BaseData>();
            lst.ForEach(p =>
            {
                rst.Add(new BaseData { Code = p.Code, Name = p.Name });
            });
            return rst;
        }

        /// <summary>
        /// 盲收:获取部门
        /// </summary>
        /// <param name="code">编号</param>
        [ApiService("盲收:获取部门")]
        [ApiReturn("盲收：部门。参数类型：string")]
        public virtual List<BaseData> GetEnterprise([ApiParameter("编号")]string code)
        {
            code = code.ConvertKeyword();
            // The department search goes to AsnController.GetDepartment with a null first argument
            // and the converted code; the results are reduced to Code and Name.
            var lst = Resolve<AsnController>().GetDepartment(null, code);
            var rst = new List<BaseData>();
            lst.ForEach(p =>
            {
                rst.Add(new BaseData { Code = p.Code, Name = p.Name });
            });
            return rst;
        }

        /// <summary>
        /// 盲收:获取ASN类型下拉数据
        /// </summary>
        [ApiService("盲收:获取ASN类型下拉数据")]
        [ApiReturn("盲收：返回ASN类型(成品入库、半成品入库)。参数类型：List<BaseType>")]
        public virtual List<BaseType> BlindGetAsnType()
        {
            var results = new List<BaseType>();
            // EnumViewModel gives every OrderType value with its label; the filter below keeps
            // only M_I and Produce, so the dropdown has at most two entries, each carrying the
            // integer value and the display label.
            var enmOderType = EnumViewModel.GetByEnumType(typeof(OrderType));
            enmOderType.Where(x => (OrderType)x.EnumValue == OrderType.M_I || (OrderType)x.EnumValue == OrderType.Produce).ForEach(p =>
            {
                var result = new BaseType();
                result.Value = (int)(OrderType)p.EnumValue;
                result.Name = p.Label;
                results.Add(result);
            });
            return results;
        }

        /// <summary>
        /// 盲收:扫描标签
        /// </summary>
        /// <param name="no">扫描的标签</param>
        [ApiService("盲收:扫描标签")]
        [ApiReturn("盲收：扫描标签。参数类型：List<AsnOrderData>")]
        public virtual BlindScanNoData BlindScanNo([ApiParameter("扫描的标签")]string no)
        {
            // ScanSn echoes the scanned string back to the caller unchanged.
            var result = new BlindScanNoData() { ScanSn = no };
            var itemServer = Resolve<ItemExtController>();
            var labelSnServer = Resolve<PackingLabelSnService>();
            var labelServer = Resolve<PackingLabelExService>();
            // The checks run in order: the label must exist, its quantity must be above zero, and
            // it must have no PackageNo, so only a top-level label can be scanned.
            var label = labelServer.GetPackingLabel(no, elo: new EagerLoadOptions().LoadWithViewProperty());
            if (label == null) { throw new ValidationException("标签不存在或已作废".L10N()); }
            if (label.Qty <= 0) { throw new ValidationException("标签条码:[{0}]数量必须大于零".L10nFormat(no)); }
            if (label.PackageNo.IsNotEmpty()) { throw new ValidationException("标签条码不能有上级标签".L10N()); }
            // The lowest-level labels under the scanned one are loaded; the item id comes from the
            // first of them that has an ItemId.
            var labelCollection = Resolve<PackingLabelExService>().GetLowestPackingLabelEx(no, elo: new EagerLoadOptions().LoadWithViewProperty());
            var itemId = labelCollection.FirstOrDefault(f => f.ItemId.HasValue).ItemId.Value;
            // SnData is built by BlindSetLabelData from the lowest-level label collection, not
            // from the scanned label itself.
            result.SnData = BlindSetLabelData(labelCollection);
            var itemData = itemServer.GetItemStockData(itemId);
            // For serial-numbered items, the first lowest-level label's packing type must match a
            // detail of its package rule that is marked IsSequence; otherwise the scan is
            // rejected.
            if (itemServer.CheckIsSerialNumber(itemData))
            {
                var final = labelCollection.FirstOrDefault();
                if (final.ItemPackageRule.ItemPackageRuleDetailList.FirstOrDefault(f => f.PackageUnitId == final.PackingTypeId.Value && f.IsSequence) == null)
                {
                    throw new ValidationException("最下级标签单位在包装规则明细不是序列".L10N());
                }
                // When the label carries a lot, the serial records of all lowest-level labels are
                // loaded, and any record whose state is not SNState.Out rejects the scan.
                if (final.Lot.IsNotEmpty())
                {
                    var labelSnBaseData = labelSnServer.GetLabelSnBaseDatas(labelCollection.Select(f => f.No).ToList());
                    if (labelSnBaseData.Any(p => p.SNState != SNState.Out)) throw new ValidationException("最下级标签的状态不是出库".L10N());
                }
            }
            // The red-card check on the scanned label runs last, after all label and serial checks
            // have passed.
            Resolve<IFPackingLabelController>().ValidRedCard(label);
            return result;
        }

        /// <summary>
        /// 盲收:提交数据
        /// </summary>
        /// <param name="submitData">数据集</param>
        [ApiService("盲收:提交数据")]
        public virtual string BlindSubmitData(BlindSubmitData submitData)
        {
            // Submission is handled entirely by ProdBlindCollectService, and its returned string
            // is passed straight back.
            return Resolve<ProdBlindCollectService>().BlindCollectAsn(submitData);
        }

        /// <summary>
        /// 收料看板:获取30天内仓库收料数据
        /// </summary>
        /// <param name="wareHouseId">仓库Id</param>
        /// <param name="dtFrom">指定时间From(可空)</param>
        /// <param name="dtTo">指定时间To(可空)</param>
        /// <returns></returns>
        [ApiService("收料看板:获取30天内仓库收料数据")]
        [ApiReturn("返回30天内仓库收料数据集合：List<ReceiveDashboardData>")]
        public virtual List<ReceiveDashboardData> GetReceiveDashboardDatas([ApiParameter("仓库Id")]double wareHouseId, [ApiParameter("指定时间From(可空)")]DateTime? dtFrom = null, [ApiParameter("指定时间To(可空)")]DateTime? dtTo = null)
        {
            var rst = new List<ReceiveDashboardData>();

            // Missing bounds default to midnight thirty days back and the current time; a call at
            // 14:15 with no dates therefore covers thirty full days plus today up to 14:15.
            if (dtFrom == null)
                dtFrom = DateTime.Now.AddDays(-30).Date;
            if (dtTo == null)
                dtTo = DateTime.Now;

            // In demo mode, rows come from the demo controller and are only remapped, so the date
            // grouping below does not apply to them.
            bool isDemo = DashboardDataUtils.IsDemoDashboard();
            if (isDemo)
            {
                var dashboardDemoController = Resolve<DashboardDemoController>();
                var lstData = dashboardDemoController.GetReceiveDashboardDatas(wareHouseId, dtFrom, dtTo);
                var lstResult = lstData.Select(p => new ReceiveDashboardData { Date = p.ReceiveDate, SnQty = p.SnQty, BillQty = p.BillQty }).ToList();
                rst.AddRange(lstResult);
            }
            else
            {
                // Details collected in the window for the warehouse are loaded, and their serial
                // rows are then fetched in one call for all detail ids.
                var lst = Resolve<AsnService>().GetAsnDetailByCollectDate(wareHouseId, dtFrom, dtTo);
                if (lst.Count > 0)
                {
                    var asnDetailIds = lst.Select(p => p.Id).ToList();
                    var detailSns = Resolve<AsnService>().GetAsnSn(asnDetailIds);
                    // Details are grouped by the calendar day of CollectDate and emitted in
                    // ascending date order; days with no collections produce no entry.
                    lst.GroupBy(p => p.CollectDate.Value.Date).OrderBy(p => p.Key).ForEach(p =>
                    {
                        var dd = new ReceiveDashboardData();
                        // BillQty counts distinct ASN numbers for the day, and SnQty counts the
                        // serial rows whose AsnDetailId belongs to that day's details; details
                        // from ASNs A, A and B with 4, 2 and 0 serials give BillQty 2 and SnQty 6.
                        var billQty = p.Select(f => f.AsnNo).Distinct().Count();
                        dd.Date = p.Key;
                        dd.BillQty = billQty;
                        var dtlId = p.Select(f => f.Id).ToList();
                        var snQty = detailSns.Count(f => dtlId.Contains(f.AsnDetailId));
                        dd.SnQty = snQty;
                        rst.Add(dd);
                    });
                }
            }

            return rst;
        }

        /// <summary>
        /// 收料看板:获取每日人员收货信息
        /// </summary>
        /// <param name="wareHouseId">仓库Id</param>
        /// <returns></returns>
        [ApiService("收料看板:获取每日人员收货信息")]
        [ApiReturn("返回每日人员收货信息集合：List<EmployeeReceiveQty>")]
        public virtual List<EmployeeReceiveQty> GetEmployeeReceiveQty([ApiParameter("仓库Id")]double wareHouseId)
        {
            var rst = new List<EmployeeReceiveQty>();
            // The window runs from today 00:00:00 to 23:59:59, because one second is subtracted
            // from the next midnight.
            var now = DateTime.Now.Date;

            bool isDemo = DashboardDataUtils.IsDemoDashboard();
            if (isDemo)
            {
                var dashboardDemoController = Resolve<DashboardDemoController>();
                var lstData = dashboardDemoController.GetDemoEmployeeReceives(wareHouseId, now, now.AddDays(1).AddSeconds(-1));
                var lstResult = lstData.Select(p => new EmployeeReceiveQty { EmployeeName = p.EmployeeName, Qty = p.Qty }).ToList();
                rst.AddRange(lstResult);
            }
            else
            {
                var lst = Resolve<AsnService>().GetAsnDetailByCollectDate(wareHouseId, now, now.AddDays(1).AddSeconds(-1));
                var asnSn = Resolve<AsnService>().GetAsnSn(lst.Select(p => p.Id).ToList());
                // Details with no collector (CollectById of zero or less) are skipped; each
                // collector's Qty is the number of serial rows on their details, and the name
                // comes from the first detail in the group.
                lst.Where(p => p.CollectById > 0).GroupBy(p => p.CollectById).ForEach(p =>
                {
                    var qty = new EmployeeReceiveQty();
                    var detailIds = p.Select(f => f.Id).ToList();
                    qty.Qty = asnSn.Where(f => detailIds.Contains(f.AsnDetailId)).ToList().Count;
                    qty.EmployeeName = p.FirstOrDefault().CollectByName;
                    rst.Add(qty);
                });
            }

            return rst;
        }

        /// <summary>
        /// 收料看板:获取待收货信息明细
        /// </summary>
        /// <param name="wareHouseId">仓库Id</param>
        /// <param name="IsUrgent">是否紧急物料</param>
        /// <returns></returns>
        [ApiService("收料看板:获取待收货信息明细")]
        [ApiReturn("返回待收货信息明细集合：List<NotReceiveDetailData>")]
        public virtual List<NotReceiveDetailData> GetNotReceiveDetail([ApiParameter("仓库Id")]double wareHouseId, [ApiParameter("是否紧急物料")]bool IsUrgent = false)
        {
            var rst = new List<NotReceiveDetailData>();

            bool isDemo = DashboardDataUtils.IsDemoDashboard();
            if (isDemo)
            {
                var dashboardDemoController = Resolve<DashboardDemoController>();
                var lstData = dashboardDemoController.GetNotReceiveDetails(wareHouseId, IsUrgent);
                var lstResult = lstData.Select(p => new NotReceiveDetailData
                {
                    ItemCode = p.ItemCode,
                    ItemName = p.ItemName,
                    Qty = p.Qty,
                    AsnNo = p.AsnNo,
                    PoNo = p.PoNo,
                    PoQty = p.PoQty,
                    ToReceiveQty = p.ToReceiveQty,
                    SupplierName = p.SupplierName,
                    WarehouseKeeper = p.WarehouseKeeper,
                    PreCollectDate = p.PreCollectDate,
                    IsUrgentItem = p.IsUrgentItem
                }).ToList();
                rst.AddRange(lstResult);
            }
            else
            {
                // Pending lines are ASN details in the warehouse with no CollectDate; view
                // properties are eager-loaded so that item, PO and supplier fields can be read.
                var lst = Query<AsnDetail>().Where(p => p.Asn.WarehouseId == wareHouseId && p.CollectDate == null).ToList(eager: new EagerLoadOptions().LoadWithViewProperty());
                if (lst.Count > 0)
                {
                    // Urgent item ids are fetched once, and a line is flagged urgent only when its
                    // ItemId is in that list.
                    var itemList = Resolve<AsnKitExtService>().GetUrgentItemId();
                    lst.ForEach(p =>
                    {
                        var notReceiveDetail = new NotReceiveDetailData();
                        notReceiveDetail.ItemCode = p.ItemCode;
                        notReceiveDetail.ItemName = p.ItemName;
                        // Qty is always 0 for pending lines, and the expected quantity goes into
                        // ToReceiveQty.
                        notReceiveDetail.Qty = 0;
                        notReceiveDetail.AsnNo = p.AsnNo;
                        notReceiveDetail.PoNo = p.PoNo;
                        notReceiveDetail.PoQty = p.PoDtlQuantity;
                        notReceiveDetail.ToReceiveQty = p.ExpectQty;
                        notReceiveDetail.SupplierName = p.AsnSupplierName;
                        notReceiveDetail.WarehouseKeeper = p.CollectByName;
                        notReceiveDetail.PreCollectDate = p.DeliveryDate;
                        if (itemList.Count > 0 && itemList.Any(f => f == p.ItemId)) notReceiveDetail.IsUrgentItem = true;
                        rst.Add(notReceiveDetail);
                    });
                }
            }

            // Both data sources pass through this filter: IsUrgent true returns only urgent lines
            // and false returns only non-urgent ones, each sorted by PreCollectDate ascending.
            if (IsUrgent)
                return rst.Where(p => p.IsUrgentItem).OrderBy(p => p.PreCollectDate).ToList();
            else
                return rst.Where(p => !p.IsUrgentItem).OrderBy(p => p.PreCollectDate).ToList();
        }

        /// <summary>
        /// 根据任务计算上架库位
        /// </summary>
        /// <param name="warehouseId">目标仓库Id</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="LocIds">要排除的库位ID集合</param>
        /// <returns></returns>
        [ApiService("根据任务计算上架库位")]
        [ApiReturn("返回上架库位：LocationData")]
        public virtual LocationData GetOnShelvesLocation([ApiParameter("目标仓库Id")]double warehouseId, [ApiParameter("任务ID")]double taskId, [ApiParameter("要排除的库位ID集合")]List<double> LocIds)
        {
            var locData = new LocationData();
            // The task's BillDtlId is read as an AsnDetail id; the task supplies the warehouse,
            // item, lot and quantity, while the detail supplies the package rule and the receive
            // location.
            var task = RF.GetById<TaskManagement>(taskId);
            var asnDtl = RF.GetById<AsnDetail>(task.BillDtlId);
            // RouteFromAddr uses the code of the receive location's Routeway when one is set, and
            // the location's own code otherwise; ExcludeLocIds passes the caller's rejected
            // locations to the strategy.
            var param = new OnShelvesParam()
            {
                Warehouse = task.FromWarehouse,
                OrderType = task.OrderType,
                Transaction = task.Transaction,
                Shipper = this.Resolve<CustomerController>().GetCustomerFromCode(task.StorerCode),
                Item = task.Item,
                ItemExtProp = task.ItemExtProp,
                ProjectNo = task.ProjectNo,
                TaskNo = task.TaskNo,
                OnhandState = task.OnhandState.Value,
                FromLot = task.SuggestLot,
                Lpn = task.SuggestFromLpn,
                FromLocationId = task.SuggestFromLocId,
                Qty = task.Qty,
                ItemPackageRule = asnDtl.ItemPackageRule,
                RouteFromAddr = asnDtl.ReceiveStorageLocation.Routeway != null ? asnDtl.ReceiveStorageLocation.Routeway.Code : asnDtl.ReceiveStorageLocation.Code,
                FromAddr = asnDtl.ReceiveStorageLocation.Code,
                BillNo = task.BillNo,
                ExcludeLocIds = LocIds
            };
            // The strategy result may be a StorageLocation, a Station or a StationGroup; only a
            // storage location fills in the area fields, and any other result returns locData with
            // default values.
            var loc = this.Resolve<OnShelvesController>().GetResult(param);
            if (loc is StorageLocation)
            {
                var o = loc as StorageLocation;
                locData.Id = o.Id;
                locData.Code = o.Code;
                locData.Name = o.Name;
                locData.AreaId = o.AreaId;
                locData.AreaCode = o.Area.Code;
                locData.AreaName = o.Area.Name;
            }
            else if (loc is Station)
            {
                var o = loc as Station;
                locData.Id = o.Id;
                locData.Code = o.Code;
                locData.Name = o.Name;
            }
            else if (loc is StationGroup)
            {
                var o = loc as StationGroup;
                locData.Id = o.Id;
                locData.Code = o.Code;
                locData.Name = o.Name;
            }
            return locData;
        }
        #endregion
    }
}
