/*
 * Exposes API services for changing the storer, onhand state, project number or task number of a
 * single lot/LPN onhand record. GetAdjustDatas returns a page of adjustable onhand rows with their
 * serial flags, plus the inventory-property reasons. SubmitAdjustDatas checks the request fields
 * and hands off to SubmitAdjustData. SubmitAdjustData checks the quantity and, for
 * location-tracked serial items, cross-checks the scanned barcodes against package, serial-state
 * and assignment data. It then builds one OnhandAdjust bill with one detail and optional serial
 * rows, and saves and audits it in one WMS transaction. AdjustWorkFlowFinish handles a workflow
 * callback by reading the adjustment number from the form fields and auditing that adjustment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CYVIVO.Api;
using CYVIVO.Data;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Inventory.Task;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.WMS.INV.Adjust;
using CYVIVO.WMS.INV.Interfaces.Datas;
using CYVIVO.Core.Enums;
using CYVIVO.Core;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory;
using CYVIVO.Warehouses;
using System.Linq;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.WorkFlow.Base.CustomForms;
using CYVIVO.WMS.INV.Interfaces;

namespace CYVIVO.WMS.INV.Interfaces
{
    /// <summary>
    /// 三个类型变更控制器
    /// </summary>
    public class InvAdjustController : DomainController
    {
        /// <summary>
        /// Creates an unsaved bill in Create state with a number from OnhandAdjustController. The
        /// transaction is the first one configured for the order type, or null if none exists. The
        /// order type integer is cast straight to OrderType. Audit user and date are the current
        /// identity and the current time.
        /// </summary>
        private OnhandAdjust CreateBill(double warehouseId, int orderType, double reasonId, string reasonDesc)
        {
            OnhandAdjust entity = new OnhandAdjust();
            entity.GenerateId();
            entity.No = AppRuntime.Service.Resolve<OnhandAdjustController>().GetNo();
            entity.SourceType = SourceType.Manual;
            entity.WarehouseId = warehouseId;
            entity.OrderType = (OrderType)orderType;
            entity.TransDate = DateTime.Now;
            entity.State = OnhandAdjustState.Create;
            entity.Transaction = AppRuntime.Service.Resolve<TransactionController>().GetTransactions(entity.OrderType).FirstOrDefault();
            entity.AuditById = AppRuntime.IdentityId;
            entity.AuditDate = DateTime.Now;
            entity.ReasonId = reasonId;
            entity.ReasonDesc = reasonDesc;
            return entity;
        }

        /// <summary>
        /// Copies the onhand record's current quantities and dimensions as the before-state of the
        /// detail. Each new value is set only when supplied: storer and project and task when
        /// non-empty, state when greater than 0. Otherwise the New* fields keep their defaults.
        /// </summary>
        private OnhandAdjustDetail CreateBillDtl(LotLpnOnhand onhand, string lineNo, decimal qty, string newStorer, int newState, string newProject, string newTaskNo)
        {
            OnhandAdjustDetail dtl = new OnhandAdjustDetail();
            dtl.GenerateId();
            dtl.LotLpnOnhandId = onhand.Id;
            dtl.LineNo = lineNo;
            dtl.StorageAreaId = onhand.StorageAreaId;
            dtl.StorageLocationId = onhand.StorageLocationId;
            dtl.ItemId = onhand.ItemId;
            dtl.Lot = onhand.Lot;
            dtl.Lpn = onhand.Lpn;
            dtl.Qty = onhand.Qty;
            dtl.AvailableQty = onhand.AvailableQty;
            dtl.AllottedQty = onhand.AllottedQty;
            dtl.FreezingQty = onhand.FreezingQty;
            dtl.StorerCode = onhand.StorerCode;
            dtl.ProjectNo = onhand.ProjectNo;
            dtl.TaskNo = onhand.TaskNo;
            dtl.OnhandState = onhand.State;
            dtl.AdjustQty = qty;
            if (!newStorer.IsNullOrEmpty())
            {
                dtl.NewStorerCode = newStorer;
            }

            if (newState > 0)
            {
                dtl.NewOnhandState = (OnhandState)newState;
            }

            if (newProject.IsNotEmpty())
            {
                dtl.NewProjectNo = newProject;
            }

            if (newTaskNo.IsNotEmpty())
            {
                dtl.NewTaskNo = newTaskNo;
            }

            dtl.ItemExtProp = onhand.ItemExtProp;
            dtl.ItemExtPropName = onhand.ItemExtPropName;

            return dtl;
        }

     

        /// <summary>
        /// Looks up label base data for the given barcodes and creates one serial row per label.
        /// Each row copies the detail's line, item, old and new dimensions, and the label's package
        /// number, serial number and quantity, and is then appended to the bill's serial list.
        /// </summary>
        private void CreateSn(List<string> barcodeList, OnhandAdjust bill, OnhandAdjustDetail dtl)
        {
            var resultLables = AppRuntime.Service.Resolve<PackingLabelExService>().GetLabelBaseDatas(barcodeList, false);
            var labelSnList = resultLables.Select(p => new OnhandAdjustSn()
            {
                LineNo = dtl.LineNo,
                PackageNo = p.PackageNo,
                No = p.No,
                Qty = p.Qty,
                ItemId = dtl.ItemId,
                OnhandAdjustId = dtl.OnhandAdjustId,
                OnhandAdjustDetailId = dtl.Id,
                StorerCode = dtl.StorerCode,
                ProjectNo = dtl.ProjectNo,
                TaskNo = dtl.TaskNo,
                OnhandState = dtl.OnhandState,
                ItemExtProp = dtl.ItemExtProp,
                ItemExtPropName = dtl.ItemExtPropName,
                NewStorerCode = dtl.NewStorerCode,
                NewProjectNo = dtl.NewProjectNo,
                NewTaskNo = dtl.NewTaskNo,
                NewOnhandState = dtl.NewOnhandState,
            }).ToList();

            var resultSnList = new EntityList<OnhandAdjustSn>();
            resultSnList.AddRange(labelSnList.Distinct().ToList());
            bill.SnList.AddRange(resultSnList);
        }
              

        /// <summary>
        /// 属性变更：获取库存数据
        /// </summary>
        /// <param name="warehouseId">仓库id</param>
        /// <param name="keyword">关键查询</param>
        /// <param name="pageNumber">页号</param>
        /// <param name="pageSize">页码</param>
        /// <param name="type">变更类型</param>
        /// <returns>返回库存数据集合:List<InvAdjustData></returns>
        [ApiService("属性变更：获取库存数据")]
        [return: ApiReturn("返回库存数据集合:List<InvAdjustData>")]
        public virtual AdjustDetailDatas GetAdjustDatas([ApiParameter("仓库id")] double warehouseId, [ApiParameter("关键查询")] KeyWordData keyword, [ApiParameter("页号")] int pageNumber, [ApiParameter("页码")] int pageSize, [ApiParameter("变更类型")] int type)
        {
            // GetInvDatas throws when no onhand is found, so reasons are only returned alongside
            // at least one onhand row.
            AdjustDetailDatas resultDatas = new AdjustDetailDatas();
            resultDatas.Results = GetInvDatas(warehouseId, keyword, pageNumber, pageSize, type);
            List<ReasonDatas> reasons = new List<ReasonDatas>();
            // Only reasons of type InventoryProperty are offered, mapped to name/id pairs.
            var resons = AppRuntime.Service.Resolve<ReasonController>().GetReasons(ReasonType.InventoryProperty);
            resons.ForEach(p =>
            {
                var data = new ReasonDatas();
                data.ReasonName = p.Name;
                data.ResonId = p.Id;
                reasons.Add(data);
            });
            resultDatas.AdjustReasons = reasons;
            return resultDatas;
        }

        /// <summary>
        /// 属性变更：确认
        /// </summary>
        /// <param name="data">确认属性变更信息</param>
        [ApiService("属性变更：确认")]
        public virtual void SubmitAdjustDatas([ApiParameter("确认属性变更信息")] SubmitAdjustData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // The onhand id and order type must both be positive before the shared submit logic
            // runs.
            if (data.LotLpnOnhandId <= 0)
            {
                throw new ValidationException("库存id不能为空".L10N());
            }

            if (data.OrderType <= 0)
            {
                throw new ValidationException("操作类型不能为空".L10N());
            }
            SubmitAdjustData(data);
        }

        public virtual void SubmitAdjustData(SubmitAdjustData data)
        {
            if (data == null)
            {
                throw new ValidationException("提交数据不能为空".L10N());
            }
            var packingLabelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            var packingLabelExController = AppRuntime.Service.Resolve<PackingLabelExController>();
            var itemExtController = AppRuntime.Service.Resolve<ItemExtController>();

            // The onhand record is reloaded by id rather than trusting quantities sent by the
            // client.
            var lotLpnOnhand = RF.GetById<LotLpnOnhand>(data.LotLpnOnhandId);
            if (lotLpnOnhand == null)
                throw new ValidationException("库存不存在[Id={0}]".L10nFormat(data.LotLpnOnhandId));

            // Qty must lie in (0, AvailableQty]. Example: with AvailableQty 10, a Qty of 10 passes
            // and 11 is rejected. Allotted or frozen stock cannot be changed.
            if (data.Qty <= 0 || data.Qty > lotLpnOnhand.AvailableQty)
            {
                throw new ValidationException("变更数不正确".L10N());
            }

            var itemStock = itemExtController.GetItemStockData(lotLpnOnhand.ItemId);

            // The barcode checks below apply only when the item's stock settings mark it as
            // location-tracked. Other items skip straight to bill creation.
            if (itemExtController.CheckIsLocation(itemStock))
            {
                if (data.BarcodeList.Count == 0)
                {
                    throw new ValidationException("序列号物料必须扫描条码".L10N());
                }

                List<PackingOnhandView> packingOnhands = packingLabelExController.GetPackingOnhandView(data.BarcodeList);
                if (packingOnhands.Count == 0)
                {
                    throw new ValidationException("包装再包装库存表不存在".L10N());
                }

                // Several scanned barcodes can resolve to the same package, so package numbers are
                // de-duplicated before the parent and child lookups.
                var packageNoList = packingOnhands.Select(f => f.PackageNo).Distinct().ToList();

                // Scanned packages must be top-level; any package that still has a parent label is
                // rejected.
                var hasPackageNoCount = AppRuntime.Service.Resolve<PackingLabelExService>().CheckHasPackageNoCount(packageNoList);
                if (hasPackageNoCount > 0)
                {
                    throw new ValidationException("扫描包装不能有上级条码".L10N());
                }

                var resultLowestLabelBaseDataExts = AppRuntime.Service.Resolve<PackingLabelExService>().GetLowestLabelBaseDataExts(packageNoList);
                // The quantities of all lowest-level labels under the scanned packages must add up
                // to Qty. Example: lowest labels of 3 and 2 match a Qty of 5.
                if (resultLowestLabelBaseDataExts.Sum(f => f.Qty) != data.Qty)
                {
                    throw new ValidationException("最下级条码汇总数量与变更数量不一致".L10N());
                }

                // The client's lowest-level list must have the same length as the server's list
                // and hold the same serials.
                if (resultLowestLabelBaseDataExts.Count != data.LowSnList.Count
                    || !new HashSet<string>(data.LowSnList).SetEquals(resultLowestLabelBaseDataExts.Select(f => f.No)))
                {
                    throw new ValidationException("最下级条码清单不等于前端提交的最下级条码清单".L10N());
                }

                // Every lowest-level serial must be found in Putaway state. A shorter result than
                // the lowest-level list means some serial is missing or in another state.
                var resultLabelSnLocations = packingLabelSnService.GetLabelSnLocationDatas(resultLowestLabelBaseDataExts.Select(f => f.No).ToList(), new List<SNState>() { SNState.Putaway });
                if (resultLabelSnLocations.Count != resultLowestLabelBaseDataExts.Count)
                {
                    throw new ValidationException("最下级条码不在序列号状态表中或状态不是入库".L10N());
                }

                // None of the scanned barcodes may already have a packing assignment.
                var packingLabelAssignCount = AppRuntime.Service.Resolve<PackingLabelAssignController>().GetPackingAssignCount(data.BarcodeList);
                if (packingLabelAssignCount > 0)
                {
                    throw new ValidationException("扫描的包装在包装分配表不能存在".L10N());
                }
            }

            var lineNo = 0;
            var bill = this.CreateBill(data.WarehouseId, data.OrderType, data.ReasonId, data.Remark);
            // The bill is new, so Detail is empty and the line number is "1". The Max/TryParse
            // branch would only yield the highest parsed line plus 1 if details already existed.
            var dtl = this.CreateBillDtl(lotLpnOnhand, bill.Detail.Count == 0 ? "1" : bill.Detail.Max(p => int.TryParse(p.LineNo, out lineNo) ? lineNo + 1 : 1).ToString(), data.Qty, data.NewStorer, data.NewState, data.NewProjectNo, data.NewTaskNo);
            bill.Detail.Add(dtl);

            using (var acc = DbAccesserFactory.TransactionScope("WMS"))
            {
                // Serial rows are created, and the serials' state is set to Adjust, whenever
                // LowSnList has entries, independent of the location check above.
                if (data.LowSnList.Any())
                {
                    //创建 OnhandAdjustSn
                    this.CreateSn(data.LowSnList, bill, dtl);

                    //状态改为  调整
                    packingLabelSnService.UpdatePackingLabelSnState(data.LowSnList, SNState.Adjust);
                }

                // The bill is saved before being audited by id. Both happen in the same scope, and
                // acc.Complete runs only after the audit returns.
                RF.Save(bill);

                AppRuntime.Service.Resolve<OnhandAdjustController>().AuditOnhandAdjust(new List<double>() { bill.Id });
                acc.Complete();
            }
        }

        public virtual List<AdjustDatas> GetInvDatas(double warehouseId, KeyWordData keyword, int pageNumber, int pageSize, int type)
        {
            var itemExtController = AppRuntime.Service.Resolve<ItemExtController>();
            var resultDatas = new List<AdjustDatas>();
            // Paging, keyword filtering and filtering by change type are all done by
            // InvOnhandController. An empty page is treated as an error rather than an empty list.
            var result = AppRuntime.Service.Resolve<InvOnhandController>().GetLotLpnOnhandsForOnhandAdjust(warehouseId, keyword, pageNumber, pageSize, type);
            if (result.Count == 0)
            {
                throw new ValidationException("没有查询到可用库存!".L10N());
            }

            // Stock settings for all distinct items on the page are fetched in one call and keyed
            // by ItemId.
            var itemStockData = itemExtController.GetItemStockData(result.Select(p => p.ItemId).Distinct().ToList()).ToDictionary(p => p.ItemId);

            result.ForEach(p =>
            {
                var data = new AdjustDatas();
                data.LotLpnOnhandId = p.Id;
                data.LocationId = p.StorageLocationId;
                data.LocationCode = p.StorageLocationCode;
                data.Lpn = p.Lpn;
                data.StorerCode = p.StorerCode;
                data.ItemCode = p.ItemCode;
                data.ItemName = p.ItemName;
                data.ProjectNo = p.ProjectNo;
                data.TaskNo = p.TaskNo;
                data.LotCode = p.LotCode;
                data.AvailableQty = p.AvailableQty;
                // State is sent as its display label, not its numeric value.
                data.State = p.State.ToLabel();
                data.ItemSpecificationModel = p.ItemSpecificationModel;
                data.ItemUnitName = p.UnitName;
                data.ExtensionProperty = p.ItemExtPropName;
                // IsSerialNumber comes from the item's stock settings when they exist and define
                // it; otherwise it is false. IsLocation is set true only for the OutLocation
                // serial model and otherwise keeps its default.
                if (itemStockData.ContainsKey(p.ItemId) && itemStockData[p.ItemId].IsSerialNumber.HasValue)
                {
                    if (itemStockData[p.ItemId].SerialModel == SerialModel.OutLocation)
                    {
                        data.IsLocation = true;
                    }

                    data.IsSerialNumber = itemStockData[p.ItemId].IsSerialNumber.Value;
                }
                else
                {
                    data.IsSerialNumber = false;
                }
                resultDatas.Add(data);
            });

            return resultDatas;
        }

        /// <summary>
        /// 工作流回调
        /// </summary>
        [ApiService("工作流回调")]
        public virtual void AdjustWorkFlowFinish(IDictionary<string, object> data, object input)
        {
            // The callback needs a non-empty "FieldList" entry; a null payload, a missing key or
            // an empty list all raise the same validation error.
            if (data != null && data.ContainsKey("FieldList"))
            {
                var fieldList = data["FieldList"].ConvertTo<List<FormField>>();
                if (fieldList.Count > 0)
                {
                    // The form field named "单号" carries the inventory adjustment number. If no
                    // adjustment matches it, the callback returns without auditing.
                    var advNo = fieldList.FirstOrDefault(a => a.Name == "单号").Value;
                    var inabData = AppRuntime.Service.Resolve<InventoryAdjustController>().GetInvAdjustData(advNo);
                    if (inabData != null)
                        AppRuntime.Service.Resolve<InventoryAdjustController>().AuditInvAdjustData(inabData);
                }
                else
                    throw new ValidationException("库存调整工作流回调失败".L10N());
            }
            else
                throw new ValidationException("库存调整工作流回调失败".L10N());
        }

    }
}
