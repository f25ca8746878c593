using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.WMS.Common;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Inventory;
using CYVIVO.Domain;
using CYVIVO.Data.Query;
using CYVIVO.Core.Items;
using CYVIVO.Inventory.Commom;
using CYVIVO.Core.Warehouses;
using CYVIVO.MES.Service;
using CYVIVO.CSM.Suppliers;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.WMS.Receipt.Trans;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Common;
using CYVIVO.Packages;
using CYVIVO.MES.Part;
using CYVIVO.Core.Docks;
using CYVIVO.Dock.Docks.Service;
using CYVIVO.Dock.Docks;
using CYVIVO.ASN;
using CYVIVO.WMS.Common.Service;
using CYVIVO.WMS.Common.EntityMapping;
using System.Data;
using CYVIVO.Dock.DockAppoints;
using CYVIVO.Dock.DockAppoints.Service;
using CYVIVO.Core.DockAppoints;
using CYVIVO.WMS.Common.Voucher;
using CYVIVO.WMS.Common.Print;
using CYVIVO.Common.Commom;
using CYVIVO.Common.Configs;
using CYVIVO.WMS.Receipt.Configs;
namespace CYVIVO.WMS.Receipt
{
	public partial class AsnController : CYVIVO.DomainController
    {

		/// <summary>ASN预约</summary>
		/// <param name = "asnSchedule"></param>
		/// <param name = "isWebLogin"></param>
		public virtual void AppointAsnSchedule(AsnSchedule asnSchedule, bool isWebLogin)
        {
            if (asnSchedule != null)
            {
                Asn asn = Domain.RF.GetById<Asn>(asnSchedule.AsnId);
                ValidAsnSchedule(asnSchedule, asn, isWebLogin);
                using (var transaction = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
                {
                    // The casts assume ValidAsnSchedule has passed; the date fields are not
                    // validated there and throw if null, as does a null notice when reading
                    // asn.No.
                    DockAppoint newDockAppoint = new DockAppoint
                    {
                        No = AppRuntime.Service.Resolve<DockAppointService>().GetDockAppointNo(),
                        AppointDate = (DateTime)asnSchedule.AppointDate,
                        AppointStartDate = (DateTime)asnSchedule.AppointStartDate,
                        AppointEndDate = (DateTime)asnSchedule.AppointEndDate,
                        AppointType = AppointType.PurchaseBusiness,
                        YardZoneId = (double)asnSchedule.YardZoneId,
                        IDNumber = asnSchedule.IDNumber,
                        CarNum = asnSchedule.CarNo,
                        ContactNum = asnSchedule.ContactNumber,
                        CompanyName = asnSchedule.DeliveryCompany,
                        Contacts = asnSchedule.DeliveryBy,
                        BillNo = asn.No,
                        UseHours = asnSchedule.UseHours.GetValueOrDefault(),
                        DockSourceType = DockSourceType.ASN
                    };
                    AppRuntime.Service.Resolve<DockAppointService>().SaveDockAppointDatas(newDockAppoint);
                    asnSchedule.SerialNumber = newDockAppoint.No;
                    asnSchedule.AppointmentsId = CYVIVO.AppRuntime.IdentityId;
                    asnSchedule.AppointmentDate = DateTime.Now;
                    // Rebooking clears any earlier confirmation or cancellation so the schedule
                    // reads as newly booked.
                    asnSchedule.AppointConfirmResult = null;
                    asnSchedule.ComfirmById = null;
                    asnSchedule.ComfirmDate = null;
                    asnSchedule.CancelReason = null;
                    RepositoryFactory.Save(asnSchedule);
                    // Preparing is the state ConfirmAsnSchedule requires, so it must be set before
                    // auto-confirm runs.
                    asn.PrepareState = GoodsPrepareState.Preparing;
                    RepositoryFactory.Save(asn);
                    // Runs inside the same transaction, so an auto-confirm failure also discards
                    // the dock appointment and the booking.
                    AutoComfirmAsnSchedule(asnSchedule, asn);
                    transaction.Complete();
                }
            }
        }

        /// <summary>
        /// 预约验证
        /// </summary>
        private void ValidAsnSchedule(AsnSchedule asnSchedule, Asn asn, bool isWebLogin)
        {
            // A supplier with no requirement record, or one with appointments explicitly disabled,
            // cannot book; a null flag counts as enabled.
            if (asn != null && asn.SupplierId.HasValue)
            {
                var supplierRequire = AppRuntime.Service.Resolve<SupplierExtController>().GetSupplierRequire(asn.SupplierId.Value);
                if (supplierRequire == null)
                    throw new ValidationException("供应商【{0}】没有启用预约功能，不需要进行预约，可直接发货！".L10nFormat(asn.Supplier.Name));
                if (supplierRequire.IsEnableAppoint.HasValue && supplierRequire.IsEnableAppoint.Value == false)
                    throw new ValidationException("供应商【{0}】没有启用预约功能，不需要进行预约，可直接发货！".L10nFormat(asn.Supplier.Name));
            }
            // State rules apply only to web logins; other callers may book an appointment for a
            // notice in any state.
            if (((asn != null) && (asn.AsnState != AsnState.Audit || asn.PrepareState != GoodsPrepareState.Audit))
                && isWebLogin)
            {
                throw new ValidationException("ASN单【{0}】的状态不是[保存]状态且备货进度状态不是[审核],不能进行预约操作!".L10nFormat(asn.No));
            }
            if (!asnSchedule.YardZoneId.HasValue)
            {
                throw new ValidationException("预约地点不能为空".L10N());
            }
            if (asnSchedule.AppointDock.IsNullOrEmpty())
            {
                throw new ValidationException("预约时段不能为空".L10N());
            }
            if (!asnSchedule.UseHours.HasValue)
            {
                throw new ValidationException("预计占用时间不能为空".L10N());
            }
        }

        private void AutoComfirmAsnSchedule(AsnSchedule asnSchedule, Asn asn)
        {
            if (asn != null && asn.SupplierId.HasValue)
            {
                var supplierRequire = AppRuntime.Service.Resolve<SupplierExtController>().GetSupplierRequire(asn.SupplierId.Value);
                if (supplierRequire != null && supplierRequire.IsAutoAppoint.HasValue && supplierRequire.IsAutoAppoint.Value)
                {
                    ConfirmAsnSchedule(asnSchedule, asn);
                }
            }
        }
        /// <summary>ASN预约确认</summary>
        public virtual void ConfirmAsnSchedule(AsnSchedule asnSchedule, Asn asn)
        {
            // Only a notice in Audit state with preparation Preparing can be confirmed; a null
            // notice skips the check and then throws when its state is set.
            if (asn != null && (asn.AsnState != AsnState.Audit || asn.PrepareState != GoodsPrepareState.Preparing))
            {
                throw new ValidationException("ASN单号【{0}】状态不是[保存]状态或备货进度不是[预约中]状态,不能进行确认预约操作!".L10nFormat(asn.No));
            }
            // Opened while the booking transaction may be active; the nested scope is expected to
            // join it.
            using (var transaction = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                asnSchedule.AppointConfirmResult = AppointConfirmResult.CONFIRM;
                asnSchedule.ComfirmById = CYVIVO.AppRuntime.IdentityId;
                asnSchedule.ComfirmDate = DateTime.Now;
                RepositoryFactory.Save(asnSchedule);
                asn.PrepareState = GoodsPrepareState.Prepared;
                RepositoryFactory.Save(asn);
                transaction.Complete();
            }
        }

        /// <summary>
        /// 取消预约
        /// </summary>
        /// <param name="asnSchedule"></param>
        /// <param name="cancelReason"></param>
        public virtual void CancelAsnSchedule(AsnSchedule asnSchedule, string cancelReason)
        {

            if (asnSchedule != null)
            {
                using (var transaction = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
                {
                    Asn asn = Domain.RF.GetById<Asn>(asnSchedule.AsnId);
                    // Cancelling requires Audit state and preparation Preparing or Prepared; a
                    // notice with no preparation state passes.
                    if (asn != null && asn.AsnState != AsnState.Audit)
                    {
                        throw new ValidationException("ASN单号【{0}】状态不是[保存]状态,不能进行取消预约操作!".L10nFormat(asn.No));
                    }
                    if (asn != null && asn.PrepareState.HasValue && asn.PrepareState.Value != GoodsPrepareState.Prepared
                        && asn.PrepareState.Value != GoodsPrepareState.Preparing)
                    {
                        throw new ValidationException("ASN单号【{0}】备货进度不是预约中或已预约状态,不能进行取消预约操作!".L10nFormat(asn.No));
                    }

                    asnSchedule.AppointConfirmResult = AppointConfirmResult.CANCEL;
                    asnSchedule.CancelReason = cancelReason;
                    asnSchedule.ComfirmById = CYVIVO.AppRuntime.IdentityId;
                    asnSchedule.ComfirmDate = DateTime.Now;
                    RepositoryFactory.Save(asnSchedule);
                    if (asn != null)
                    {
                        // Preparation returns to Audit, which is the state a web booking requires,
                        // so the notice can be booked again.
                        asn.PrepareState = GoodsPrepareState.Audit;
                        RepositoryFactory.Save(asn);
                    }
                    // The dock appointment is cancelled only when booking stored its number; the
                    // schedule is cancelled either way.
                    if (asnSchedule.SerialNumber.IsNotEmpty())
                    {
                        AppRuntime.Service.Resolve<DockAppointService>().CancelDockAppointByAsn(asnSchedule.SerialNumber, cancelReason);
                    }
                    transaction.Complete();
                }
            }
        }
        private void GetVirtualWhAsnPre(IEntityQueryer<VirtualWhAsn> query, VirtualWhAsnCriteria criteria)
        {
            if (!string.IsNullOrEmpty(criteria.No))
            {
                query.Where(p => p.No.Contains(criteria.No));
            }
            // The three branches are mutually exclusive, so the supplier join is added at most
            // once.
            if (!string.IsNullOrEmpty(criteria.SupplierCode) && !string.IsNullOrEmpty(criteria.SupplierName))
            {
                query.Join<Supplier>((a, s) => a.SupplierId == s.Id && s.Code.Contains(criteria.SupplierCode) && s.Name.Contains(criteria.SupplierName));
            }
            if (string.IsNullOrEmpty(criteria.SupplierCode) && !string.IsNullOrEmpty(criteria.SupplierName))
            {
                query.Join<Supplier>((a, s) => a.SupplierId == s.Id && s.Name.Contains(criteria.SupplierName));
            }
            if (!string.IsNullOrEmpty(criteria.SupplierCode) && string.IsNullOrEmpty(criteria.SupplierName))
            {
                query.Join<Supplier>((a, s) => a.SupplierId == s.Id && s.Code.Contains(criteria.SupplierCode));
            }
            if (criteria.OrderType.HasValue)
            {
                query.Where(p => (int)p.OrderType == (int)(criteria.OrderType.Value));
            }
            if (criteria.WarehouseId.HasValue)
                query.Where(p => p.WarehouseId == criteria.WarehouseId.Value);
            if (criteria.AsnState.HasValue)
                query.Where(p => (int?)p.AsnState == (int?)criteria.AsnState);
        }
        /// <summary>
        /// 获取有效的订单
        /// </summary>
        private EntityList<PurchaseOrder> GetValidatedPos(EntityList<Asn> asnList, bool isAll, List<string> lotCodeList, List<double> detailIds = null)
        {
            // Gathers, per purchase-order line, the notice labels and actual quantities of every
            // selected audited notice line, so several notice lines against one order line are
            // summed together in the limit check.
            var purchaseOrderDetailIdList = new List<double>();
            var codeList = new Dictionary<double, List<string>>();
            var actualAmountList = new Dictionary<double, List<decimal>>();
            asnList.ForEach(
                p => p.AsnDetailList.Where(a => (isAll || detailIds.Contains(a.Id)) && a.AsnState == AsnState.Audit)
                .ForEach(
                    q =>
                    {
                        // Every selected audited line adds its lot code, including lines with no
                        // purchase-order link, so lots are looked up for all of them.
                        lotCodeList.Add(q.Lot);
                        if (q.PurchaseOrderDetailId != null && q.PurchaseOrderDetailId > 0)
                        {
                            purchaseOrderDetailIdList.Add(q.PurchaseOrderDetailId.Value);
                            // Label used in error messages, e.g. notice "A1" line 3 gives "A1(3)".
                            string code = p.No + "(" + q.LineNo + ")";
                            if (codeList.ContainsKey(q.PurchaseOrderDetailId.Value))
                            {
                                codeList[q.PurchaseOrderDetailId.Value].Add(code);
                                actualAmountList[q.PurchaseOrderDetailId.Value].Add((decimal)q.ActualQty);
                            }
                            else
                            {
                                actualAmountList.Add(q.PurchaseOrderDetailId.Value, new List<decimal> { (decimal)q.ActualQty });
                                codeList.Add(q.PurchaseOrderDetailId.Value, new List<string> { code });
                            }
                        }

                    }));
            var fetch = new EagerLoadOptions().LoadWith(PurchaseOrder.PurchaseOrderDetailListProperty);
            EntityList<PurchaseOrder> purchaseOrderList = null;
            // Returns null when no selected line references a purchase order; callers test for
            // null before updating order status.
            if (purchaseOrderDetailIdList != null && purchaseOrderDetailIdList.Count > 0)
            {
                purchaseOrderList = AppRuntime.Service.Resolve<PurchaseOrderController>().GetPurchaseOrderByDetailId(purchaseOrderDetailIdList, fetch);
                ValidatePONotReceiveQty(purchaseOrderList, codeList, actualAmountList);
            }
            return purchaseOrderList;
        }

        /// <summary>
        /// Rejects, in order: confirmed or closed-inventory orders whose referenced lines have
        /// nothing left to receive, any closed order, then any line whose summed actual quantity
        /// exceeds the remaining quantity.
        /// </summary>
        private void ValidatePONotReceiveQty(EntityList<PurchaseOrder> purchaseOrderList, Dictionary<double, List<string>> codeList, Dictionary<double, List<decimal>> actualAmountList)
        {
            List<string> noList = new List<string>();
            purchaseOrderList.Where(p => p.State == PO.PurchaseOrders.State.Confirmed || p.State == PO.PurchaseOrders.State.ClosedInventory)
                .ForEach(p => p.PurchaseOrderDetailList.Where(a => codeList.ContainsKey(a.Id) && a.NotReceiveQty <= 0).ForEach(q => noList.AddRange(codeList[q.Id])));
            if (noList.Count > 0)
            {
                throw new ValidationException("ASN单号为:{0}对应的采购订单明细已经收货，不能重复收货！".L10nFormat(string.Join(",", noList)));
            }
            List<string> poNoList = new List<string>();
            purchaseOrderList.Where(p => p.State == PO.PurchaseOrders.State.Closed).ForEach(q => poNoList.Add(q.No));
            if (poNoList.Count > 0)
            {
                throw new ValidationException("采购订单:{0}已经关闭,不能进行操作！".L10nFormat(string.Join(",", poNoList)));
            }
            AsnIsEnabelConfigValue config = ConfigService.GetConfig(new AsnIsEnabelConfig(), typeof(Asn));
            foreach (PurchaseOrder po in purchaseOrderList)
            {
                List<double> itemIds = po.PurchaseOrderDetailList.Select(p => p.ItemId).Distinct().ToList();
                var itemIOLimitList = AppRuntime.Service.Resolve<ItemExtController>().GetItemIOLimits(itemIds);
                po.PurchaseOrderDetailList.ForEach(p =>
                {
                    if (actualAmountList.ContainsKey(p.Id))
                    {
                        ItemIOLimit itemIOLimit = itemIOLimitList.FirstOrDefault(a => a.ItemId == p.ItemId && a.WarehouseId == po.ReceivingWarehouseId);
                        // The remaining quantity depends on the item's in/out limit for the
                        // order's receiving warehouse and on whether the notice config allows
                        // receiving above the expected quantity.
                        decimal remainQty = AppRuntime.Service.Resolve<CommonCollectServcie>().CalculateRemainQty(p, itemIOLimit, config != null && config.IsUpExpectQty, true);
                        // Example: two notice lines of 40 and 70 against one order line with 100
                        // remaining sum to 110 and fail.
                        if (actualAmountList[p.Id].Sum() > remainQty)
                        {
                            throw new ValidationException("采购订单[{0}]中物料[{1}]超过未接收数量[{2}]！".L10nFormat(p.PurchaseOrder.No, p.Item.Code, remainQty));
                        }
                    }
                });
            }
        }
        /// <summary>虚仓收货</summary>
        public virtual void VirtualCollectAsn(List<double> asnIdList, List<double> detailIds = null)
        {
            // Notices are loaded before the transaction opens; the state checks that follow read
            // this snapshot, not values reread after the row update.
            EntityList<Asn> asnList = AppRuntime.Service.Resolve<AsnService>().GetAsnList(asnIdList, null);
            // A null detail list means every audited line of every notice is received; a non-null
            // list restricts all later filters to those line ids, and an empty list receives
            // nothing.
            bool isAll = detailIds == null;
            List<string> lotCodeList = new List<string>();
            using (SingleTransactionScope transaction = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                try
                {
                    // Touches every requested ASN row inside the transaction before any check
                    // runs, so two receipts of the same notices serialize on these rows and the
                    // second sees the first's Collect state.
                    DB.Update<Asn>().Where(l => asnIdList.Contains(l.Id)).Execute();
                    VirtualCollectCheck(asnList, asnIdList, detailIds);
                    var orderList = GetValidatedPos(asnList, isAll, lotCodeList, detailIds);
                    var lotList = AppRuntime.Service.Resolve<CYVIVO.Inventory.Commom.LotController>().GetLot(lotCodeList);
                    var transReceiptCtl = AppRuntime.Service.Resolve<ReceiptTransactionController>();
                    var collectDatas = new List<CYVIVO.Inventory.TransactionProcessing.InvCollectData>();
                    // Only lines whose storage location is enabled, that are selected and still in
                    // Audit state are received; VirtualCollectCheck has already rejected selected
                    // lines with a disabled location.
                    asnList.ForEach(
                        p => p.AsnDetailList.Where(
                            a => (a.ReceiveStorageLocation.State == Domain.State.Enable) && (isAll || detailIds.Contains(a.Id)) && a.AsnState == AsnState.Audit)
                            .ForEach(
                        m =>
                        {
                            // Marking the line Collect here is what makes a later call fail the
                            // "already received" check once asnList is saved below.
                            m.AsnState = AsnState.Collect;
                            var invCollectData = new InvCollectData();
                            invCollectData.LotHelp.LotCode1 = m.Lot;
                            invCollectData.LotHelp.LotCode2 = string.Empty;
                            invCollectData.LotHelp.LotCode3 = string.Empty;
                            invCollectData.ParentBoxCode = m.ParentBoxCode;
                            invCollectData.BoxCode = m.BoxCode;
                            invCollectData.BoxSpec = m.BoxSpec;
                            // The actual quantity is truncated to an int, so a fractional quantity
                            // such as 2.7 posts as 2 while the purchase-order limit check summed
                            // 2.7.
                            invCollectData.BeginQty = (int)m.ActualQty.Value;
                            invCollectData.WarehouseId = m.ReceiveWarehouseId;
                            // Transaction type 506 is the receipt-into-stock type named in the
                            // trailing comment.
                            invCollectData.TransactionTypeId = 506;  //收货入库
                            invCollectData.ItemId = m.ItemId;
                            invCollectData.SiteId = p.ReceiveSiteId;
                            #region 物流单
                            if (m.ChargeNo.IsNotEmpty())
                            {
                                invCollectData.RefLogisticNo =  AppRuntime.Service.Resolve<CYVIVO.WMS.Receipt.ChargeService>().GetByNo(m.ChargeNo).Id;
                            }
                            #endregion
                            invCollectData.InventoryCodeName = CYVIVO.Core.CODE.InventoryCodeName.ASN.ToString();
                            // First throws if no lot with this code was returned by GetLot; every
                            // lot code here was collected by GetValidatedPos from the same line
                            // filter.
                            invCollectData.ToLotId = lotList.First(o => o.Code == m.Lot).Id;
                            invCollectData.ToAreaId = m.ReceiveArea.Id;
                            invCollectData.AsnBarcode = "";
                            invCollectData.AsnLineId = m.ASNDetailId;
                            invCollectData.AsnLineNo = m.LineNo;
                            invCollectData.AsnNo = p.No;
                            invCollectData.ToStorageLocationId = m.ReceiveStorageLocation.Id;
                            invCollectData.VendorId = 0;
                            invCollectData.VendorName = "";
                            invCollectData.PinCode = "";
 
                            invCollectData.ProjectCode = "";
                            invCollectData.ProjectName = "";

                            // The cast throws when the notice has no supplier.
                            invCollectData.SupplierId = (double)p.SupplierId;
                            invCollectData.SupplierName = "";

                            invCollectData.ConfirmedDate = null;
                            invCollectData.CreatedDate = DateTime.Now;
                            invCollectData.CreatedBy = CYVIVO.AppRuntime.IdentityId+"";
                            invCollectData.CreatedProgram = "";
                            if (m.PurchaseOrderDetailId.HasValue)
                            {
                                invCollectData.ReageLotHelp.LotCode1 = m.Lot;
                            }
                            invCollectData.IsMainCollect = true;
                            invCollectData.ReferenceProductionLine = "";
                            invCollectData.ReferenceWorkCenter = "";
                            invCollectData.BarcodeReceiveStrategyProcessed = true;
                            invCollectData.ReceiveStrategyProcessed = true;
                            collectDatas.Add(invCollectData);
                        }));

                    // Order inside the transaction: save line states, post inventory, save lots,
                    // then update purchase-order status; any failure rolls all of them back
                    // because Complete is never reached.
                    RepositoryFactory.Save(asnList);
                    if (collectDatas.Count > 0) transReceiptCtl.InvTransaction(collectDatas);
                    RepositoryFactory.Save(lotList);
                    if (orderList != null && orderList.Count > 0) AppRuntime.Service.Resolve<AsnService>().UpdatePurchaseOrderState(orderList);
                }
                catch (Exception ex)
                {
                    // Validation messages from any depth are rethrown with their text; every other
                    // error becomes a generic receipt-failed message, so the original exception is
                    // not passed on.
                    Exception exception = ex.GetBaseException();
                    if (exception is ValidationException)
                        throw new ValidationException(((ValidationException)exception).Message);
                    else
                        throw new ValidationException("收货失败,请检查数据后再操作!".L10N());
                }
                transaction.Complete();
            }
        }

        /// <summary>
        /// Checks run in this order and each throws on the first failing rule, listing every
        /// offending notice number: all ids found, none already received, at least one selected
        /// audited line, quantities present and non-negative, storage locations enabled.
        /// </summary>
        private void VirtualCollectCheck(EntityList<Asn> asnList, List<double> asnIdList, List<double> detailIds = null)
        {
            bool isAll = detailIds == null;
            // Comparing counts assumes asnIdList holds no duplicates; a repeated id makes the list
            // longer than the notices found and fails here.
            if (asnList.Count < asnIdList.Count)
            {
                throw new ValidationException("您想收货的ASN单不存在于系统！".L10N());
            }
            List<string> noList = asnList.Where(p => p.AsnState == AsnState.Collect).Select(p => p.No).ToList();
            if (noList.Count > 0)
            {
                throw new ValidationException("ASN单号为:{0}已经有收货,不能再次收货!".L10nFormat(string.Join(",", noList)));
            }
            noList = asnList.Select(p => new { No = p.No, AuditCount = p.AsnDetailList.Count(q => (isAll || detailIds.Contains(q.Id)) && q.AsnState == AsnState.Audit) })
                .Where(p => p.AuditCount == 0).Select(p => p.No).ToList();
            if (noList.Count > 0)
            {
                throw new ValidationException("ASN单号为:{0}不存在已审核的行明细，不能收货！".L10nFormat(string.Join(",", noList)));
            }
            // A missing quantity is only checked on selected lines, but a negative quantity fails
            // the notice even on an unselected line.
            noList = asnList.Where(p => p.AsnDetailList.Any(q => ((isAll || detailIds.Contains(q.Id)) && !q.ActualQty.HasValue) || (q.ActualQty.HasValue && q.ActualQty.Value < 0))).Select(p => p.No).ToList();
            if (noList.Count > 0)
            {
                throw new ValidationException("ASN单号为:{0}的收货明细必须填实收数量".L10nFormat(string.Join(",", noList)));
            }
            noList = asnList.Where(p => p.AsnDetailList.Any(q => (isAll || detailIds.Contains(q.Id)) && q.ReceiveStorageLocation.State == Domain.State.Disable)).Select(p => p.No).ToList();
            if (noList.Count > 0)
            {
                throw new ValidationException("ASN单号为:{0}存在已经禁用的收货库位，不能收货！".L10nFormat(string.Join(",", noList)));
            }
        }
    }
}
