using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.Domain.Type;
using CYVIVO.Domain.Specifications;
using CYVIVO.Domain.Logging;
using CYVIVO.Domain.Security;
using CYVIVO.Domain.Validation;
using CYVIVO.Data.Transaction;
using CYVIVO.WMS.INV.Interfaces.Datas;
using CYVIVO.ExceptionExtension;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYVIVO.CSM.Rbac;
using CYVIVO.Core;
using CYVIVO.Core.Settings;
using CYVIVO.Core.ObjectLogging;
using CYVIVO.WorkFlow.Base;
using System.Data.SqlClient;
using System.IO;
using CYVIVO.Data;
using CYVIVO.Data.Sql;
using CYVIVO.Threading;
using CYVIVO;
using CYVIVO.Rbac;
using CYVIVO.Resources.Physicals;
using CYVIVO.Warehouses.Physicals;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory;
using CYVIVO.Inventory.InventoryAdjust;
using CYVIVO.Inventory.Lines;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Item.Stocktaking;
using CYVIVO.Inventory.Operates;
using CYVIVO.Packages;
using CYVIVO.Recheck.Common.Datas;
using CYVIVO.Resources;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.Types;
using CYVIVO.Warehouses;
using CYVIVO.CSM.Customers;
using CYVIVO.Localization;
using CYVIVO.Item;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Recheck.Common.Labels;
using CYVIVO.Resources.Cars;
using CYVIVO.Warehouses.Items;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Allocate;
using CYVIVO.WMS.INV.Conversion;
using CYVIVO.WMS.INV.InventoryAdjust;
using CYVIVO.Inventory.Onhands;
using CYVIVO.EventMessages;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.LES.Advices;
using CYVIVO.WMS.LES.Tasks;
using CYVIVO.WMS.Receipt;
using CYVIVO.Common.Params;
using CYVIVO.Common;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Inventory.Transactions.IO;
using CYVIVO.WMS.Shipment;
using CYVIVO.WMS.Shipment.Models;
using CYVIVO.Inventory.Lines;

using CYVIVO.WMS.INV.Interfaces.Datas;
using CYVIVO.WMS.INV.Interfaces.Exceptions;
using CYVIVO.WMS.WorkFlow;
using CYVIVO.WMS.Shipment.Models;
using CYVIVO.EventMessages.ErpUpdaLoad;

namespace CYVIVO.WMS.INV.Interfaces
{
	public partial class InvAllocateController : DomainController
	{
        #region
        /// <summary>
        /// Warehouse, target location and IsTwoAllocate are read from the first item only and
        /// applied to every item. datas must not be empty, since FirstOrDefault would give null
        /// here.
        /// </summary>
        private void SubmitRidInvAllocateDatas(List<SubmitInvAllocateData> datas,bool isAutoUnBind)
        {
            var warehouseController = AppRuntime.Service.Resolve<WarehouseController>();
            var packingLabelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            var InvAllocateController = AppRuntime.Service.Resolve<InventoryAllocateController>();
            Dictionary<string, StorageLocation> toStoragelocDic = new Dictionary<string, StorageLocation>();
            Dictionary<double, StorageLocation> startStoragelocDic = new Dictionary<double, StorageLocation>();
            var warehouseId = datas.FirstOrDefault().WarehouseId;
            var TargetErpLocId = datas.FirstOrDefault().TargetErpLocId;

            var locCode = datas.FirstOrDefault().LocCode;
            var targetWarehouseId = datas.FirstOrDefault().TargetWarehouseId;
            var isTwoAllocate= datas.FirstOrDefault().IsTwoAllocate;

            var targetLocCode= datas.FirstOrDefault().TargetLocCode;

            if (!startStoragelocDic.ContainsKey(warehouseId))
            {
                var startLoc = warehouseController.GetPickToStorageLocation(warehouseId);
                warehouseController.ValidatePickToLocatopmNotNull(startLoc);
                startStoragelocDic.Add(warehouseId, startLoc);
            }

            double targetWarehouseIdResult = 0;
            double? targetLocId = null;
            if (isTwoAllocate == true)
            {
                var toStoragelocs = warehouseController.GetEffectiveLocation(warehouseId, targetLocCode, true);
                if (toStoragelocs == null) throw new ValidationException("目标库位[{0}]不存在或者已冻结或已禁用".L10nFormat(targetLocCode));
                toStoragelocDic.Add(targetLocCode, toStoragelocs);
                // targetLocId takes the pick-to location id of the source warehouse. The location
                // looked up for targetLocCode is only checked to exist.
                targetLocId = startStoragelocDic[warehouseId]?.Id;

                targetWarehouseIdResult = startStoragelocDic[warehouseId].Id;
            }

            List<double> lotLpnOnhandIds = datas.Select(p => p.LotLpnOnhandId).Distinct().ToList();
            var onhands = AppRuntime.Service.Resolve<InvOnhandController>().GetLotLpnOnhand(lotLpnOnhandIds, new EagerLoadOptions().LoadWithViewProperty());
            if (!onhands.Any()) throw new ValidationException("库存数据不存在".L10N());

            var rids = datas.SelectMany(p => p.ScanNoList.ToList().Distinct()).ToList().Distinct().ToList();
            var barCodes = datas.SelectMany(p => p.BarcodeList.ToList().Distinct()).ToList().Distinct().ToList();
            List<LabelBaseData> lowLabels = AppRuntime.Service.Resolve<PackingLabelExService>().GetLabelBaseDatas(barCodes,true);
            List<LabelBaseData> lowLabels1 = AppRuntime.Service.Resolve<PackingLabelExService>().GetLabelBaseDatas(rids,false);
            if (lowLabels1.Any(p => p.IsScrapped)) throw new ValidationException("扫描的标签存在已作废标签".L10N()); ;
            // A scanned label still inside a parent package is only accepted when auto-unbind is
            // on. Those labels are unbound inside the transaction below.
            if (lowLabels1.Any(p => p.PackageNo.IsNotEmpty())&&!isAutoUnBind) throw new ValidationException("未启用自动解绑，扫描的标签不能存在上级包装".L10N()); ;
            if (lowLabels.Any(p => p.IsScrapped)) throw new ValidationException("存在已作废的RID".L10N()); ;
            // Scanned labels and RIDs must hold the same total quantity. For example, scanned
            // labels of 10 and 5 need RIDs summing to 15. A mismatch rejects the whole submit
            // before anything is written.
            if (lowLabels1.Sum(p => p.Qty) != lowLabels.Sum(p => p.Qty)) throw new ValidationException("扫描的标签汇总数量:[{0}]不等于所有RID的汇总数量:[{1}]".L10nFormat(lowLabels1.Sum(p => p.Qty), lowLabels.Sum(p => p.Qty)));
           

            List<string> noList = new List<string>();
            List<double> invallIds = new List<double>();
            using (SingleTransactionScope ts = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                // Unbinding runs inside the transaction, so it is rolled back if any later order
                // or bill step throws.
                if (isAutoUnBind)
                {
                    var snNos = lowLabels1.Where(p => p.PackageNo.IsNotEmpty()).Select(p => p.No).ToList();

                    var packingLabels = this.Query<PackingLabelEx>().Where(w => snNos.Contains(w.No) && w.PackageNo != string.Empty && w.PackageNo != null && w.PackingTypeId > 0.0).ToList();
                    // Labels are grouped by packing type, and each group is unbound in one call.
                    // Labels without a package or with no packing type are not touched.
                    var pakLabelMatchIdAndKey = packingLabels.GroupBy(p => p.PackingTypeId).ToDictionary(p => p.Key.Value, p => p.ToList().Select(w=>w.Id).ToList());

                    foreach (var key in pakLabelMatchIdAndKey.Keys )
                    {                      
                        AppRuntime.Service.Resolve<ILabel>().LabelUnBinding(pakLabelMatchIdAndKey[key],false);
                    }
                }
                // targetLocId is only set when IsTwoAllocate is true, so this branch is the
                // direct-transfer path: one shipping order per data item and no allocate bill.
                if (targetLocId == null)
                {

                    foreach (var data in datas)
                    {
                        SOParameData sOParameData = new SOParameData();
                        sOParameData.WarehouseId = warehouseId;
                        sOParameData.WarehouseCode = locCode;
                        sOParameData.OrderType = (int)Inventory.Transactions.OrderTypes.StrainghtTransfer;//调拨出库

                        // The transaction type is looked up by name for each item. If it is
                        // missing, the first item throws before any shipping order is created.
                        var trans = Query<Inventory.Transactions.Transaction>().Where(p => p.Name == "标准直接调拨单").FirstOrDefault();
                        if (trans == null)
                        {
                            throw new ValidationException("单据小类标准直接调拨单不存在".L10nFormat());
                        }
                        sOParameData.TransactionId = trans.Id;
                        sOParameData.WoQty = data.Qty;
                        sOParameData.WorkOrderNo = "";
                        sOParameData.RequireNo = "";
                        sOParameData.RIDList = data.ScanNoList;
                        sOParameData.EnterpriseId = data.EnterpriseId;
                        sOParameData.Remark = data.Remark;

                        noList.Add(AppRuntime.Service.Resolve<ShippingOrderController>().CreateShippingOrderData(sOParameData, null, null, null, TargetErpLocId));



                    }


                    // Complete is reached only after every shipping order is created. A throw on
                    // any item rolls back all of them, together with the unbinding.
                    ts.Complete();

                }
                else
                {

                    InventoryAllocate invallocate = CreatAllocateBill(warehouseId, targetWarehouseId, targetWarehouseIdResult, isTwoAllocate, AllocateState.Create);
                    // Detail line numbers start at 1 and follow the order of datas.
                    int lineNo = 1;
                    datas.ForEach(data =>
                    {
                        // onhands
                        var onhand = onhands.FirstOrDefault(p => p.Id == data.LotLpnOnhandId);
                        if (onhand == null) throw new ValidationException("库存不存在".L10N());
                        if (data.Qty > onhand.AvailableQty) throw new ValidationException("调拨数量大于库存可用数".L10N());
                        //没有条码只有RID的情况
                        if (data.BarcodeList.Count == 0 || data.ScanNoList.Count == 0) throw new ValidationException("扫描条码不能为空".L10N());

                        var lpns = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnLocationDatas(data.BarcodeList, null);
                        // Every RID of the line must be in Stocked state before it is attached to
                        // the bill.
                        if (lpns.Any(p => p.SNState != Common.SNState.Stocked)) throw new ValidationException("RID存在不是入库状态的数据".L10N());

                        var aldetail = CreatAllocateDetail(onhand, lineNo, invallocate.Id, targetLocId, TargetErpLocId, null, data.Qty, data.TargetLpn, AllocateState.Create, data.Remark);
                        invallocate.InventoryAllocateDetailList.Add(aldetail);
                        CreateSnData(lpns.ToList(), invallocate, aldetail);
                        lineNo++;

                        // update packingLabelEx sn20 -> sn40
                        packingLabelSnService.UpdatePackingLabelSns(lpns.Select(p => p.Sn).ToList(), null, null, null, null, SNState.Delivery);
                        if (lpns.Any())
                        {
                            List<string> tmpSnList = lpns.Select(p => p.Sn).Distinct().ToList();
                            // Only RIDs found among the barcode labels checked above get their
                            // highest label assignment pointed at the bill number.
                            var v = lowLabels.Where(p => tmpSnList.Contains(p.No)).Select(a => a.No).Distinct().ToList();
                            AppRuntime.Service.Resolve<PackingLabelAssignController>().UpdateHigestLabelAssigns(v, invallocate.No, typeof(InventoryAllocate).FullName);
                        }
                       
                    });

                    // 保存单据
                    RepositoryFactory.Save(invallocate);
                    ts.Complete();

                    invallIds.Add(invallocate.Id);
                }
            }
            // invallIds is only filled on the bill path, after its transaction commits. Confirm,
            // execute and deliver then run in this order, outside that scope.
            if (invallIds.Any())
            {
                InvAllocateController.ConfirmInvAllocateDatas(invallIds); //调拨确认 
                InvAllocateController.ExecuteInvAllocates(invallIds); //调拨执行
                InvAllocateController.DeliveryInvAllocates(invallIds); //调拨出库
            }

            // The ERP upload runs in the background after the commit. noList is only filled on the
            // direct-transfer path.
            AsyncHelper.InvokeSafe(() => {
                var shippingOrders = AppRuntime.Service.Resolve<CYVIVO.WMS.Shipment.ShippingOrderService>().GetShippingOrders(noList);
                foreach (ShippingOrder ord in shippingOrders)
                {
                    // Each order is first saved to the interface, and the returned request id is
                    // passed to the upload.
                    double? requestId = AppRuntime.Service.Resolve<IErpUpload>().SaveUploadInvTransactionsToInf(ord.No);
                    AppRuntime.Service.Resolve<ShippingOrderUploadController>().CreateDirectUploadErp(ord, requestId);
                }
            });

        }

        /// <summary>
        /// Maps each task to display data. Every task needs ReleaseDate and ItemId set, since both
        /// are read with .Value.
        /// </summary>
        private List<AllocataTaskData> GetAllocataOutTaskData(EntityList<TaskManagement> tasks, Dictionary<double, ItemStockData> itemStockDic)
        {
            List<AllocataTaskData> results = new List<AllocataTaskData>();

            tasks.ForEach(e => {

                AllocataTaskData result = new AllocataTaskData();

                result.TaskId = e.Id;
                result.TaskNo = e.No;
                result.BillId = e.BillId;
                result.BillDtlId = e.BillDtlId;
                result.BillNo = e.BillNo;
                result.ReleaseDate = e.ReleaseDate.Value.ToString(DateTimeFormat.MMddHHmm);
                result.ItemCode = e.ItemCode;
                result.ItemName = e.ItemName;
                result.SpecificationModel = e.ItemSpecificationModel;
                result.UnitCode = e.ItemUnitName;
                result.Qty = e.Qty;
                result.Lot = e.SuggestLotCode;
                result.FromLocCode = e.SuggestFromLocCode;
                result.FromLpn = e.SuggestFromLpn;
                result.ToLocCode = e.SuggestToLocCode;
                result.ToLpn = e.SuggestToLpn;
                result.Level = (int)e.Level;
                result.IsLocation = false;
                result.TaskState = e.State;
                result.AllocateType = e.OrderType.ToLabel();
                // A missing warehouse id becomes 0.
                result.ToWarehouseId = e.ToWarehouseId ?? 0;
                result.ItemExtProp = e.ItemExtProp;
                result.ItemExtPropName = e.ItemExtPropName;
                result.StorerCode = e.StorerCode;
                result.ProjectNo = e.ProjectNo;
                result.Task_No = e.TaskNo;
                result.OnhandState = e.OnhandState;
                result.ToWarehouseCode = e.ToWarehouseCode;
                result.SourceWarehouseId = e.FromWarehouseId ?? 0;
                result.SourceWarehouseCode = e.SourceWarehoueCode;

                // IsSerialNumber is false when the item is absent from itemStockDic or its flag is
                // null. IsLocation is true only for serial model One.
                if (itemStockDic.ContainsKey(e.ItemId.Value) && itemStockDic[e.ItemId.Value].IsSerialNumber.HasValue)
                {
                    if (itemStockDic[e.ItemId.Value].SerialModel == SerialModel.One)
                    {
                        result.IsLocation = true;
                    }
                    result.IsSerialNumber = itemStockDic[e.ItemId.Value].IsSerialNumber.Value;
                }
                else
                {
                    result.IsSerialNumber = false;
                }
                results.Add(result);
            });
            return results;
        }

        #endregion

    }
}
