/*
 * Confirms or cancels delivery appointments for advance shipping notices, and receives notice
 * lines into a virtual warehouse. Confirming moves a notice from Preparing to Prepared. Cancelling
 * marks the schedule cancelled, returns the notice's preparation state to Audit and, when the
 * schedule has a serial number, cancels the linked dock appointment. Virtual receipt reloads the
 * notices inside a transaction and validates them with VirtualCollectCheck. It then marks each
 * eligible line as collected and builds one inventory collect record per line for the receipt
 * transaction controller, before saving lots and updating purchase order state. Each method does
 * its writes inside a single WMS transaction scope that it completes as its last step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.WMS.Common;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Inventory;
using CYVIVO.Domain;
using CYVIVO.Core.Items;
using CYVIVO.Inventory.Commom;
using CYVIVO.Core.Warehouses;
using CYVIVO.CSM.Suppliers;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.WMS.Receipt.Trans;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Common;
using CYVIVO.Packages;
using System.Data;
using CYVIVO.Dock.DockAppoints;
using CYVIVO.Dock.DockAppoints.Service;
using CYVIVO.Common.Configs;
using CYVIVO.WMS.Receipt.Configs;
using CYVIVO.Domain.Validation;
namespace CYVIVO.WMS.Receipt
{
	public partial class AsnController : CYVIVO.DomainController
    {

        /// <summary>ASN预约确认</summary>
        public virtual void ConfirmAsnSchedule(AsnSchedule asnSchedule, Asn asn)
        {
            // The check runs before the transaction opens: the notice must be in Audit state with
            // preparation state Preparing, so confirming an already Prepared notice is rejected.
            if (asn != null && (asn.AsnState != AsnState.Audit || asn.PrepareState != GoodsPrepareState.Preparing))
            {
                throw new ValidationException("ASN单号【{0}】状态不是[保存]状态或备货进度不是[预约中]状态,不能进行确认预约操作!".L10nFormat(asn.No));
            }
            using (var transaction = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                // The schedule and the notice are saved in the same scope, so the confirmation
                // result and the Prepared state are written together.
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

            // A null schedule makes the call do nothing.
            if (asnSchedule != null)
            {
                using (var transaction = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
                {
                    // The notice is loaded inside the transaction by the schedule's AsnId; if none
                    // is found, both checks are skipped and only the schedule is updated.
                    Asn asn = Domain.RF.GetById<Asn>(asnSchedule.AsnId);
                    if (asn != null && asn.AsnState != AsnState.Audit)
                    {
                        throw new ValidationException("ASN单号【{0}】状态不是[保存]状态,不能进行取消预约操作!".L10nFormat(asn.No));
                    }
                    // A null preparation state passes; only a set value other than Prepared or
                    // Preparing is rejected.
                    if (asn != null && asn.PrepareState.HasValue && asn.PrepareState.Value != GoodsPrepareState.Prepared
                        && asn.PrepareState.Value != GoodsPrepareState.Preparing)
                    {
                        throw new ValidationException("ASN单号【{0}】备货进度不是预约中或已预约状态,不能进行取消预约操作!".L10nFormat(asn.No));
                    }

                    // The cancelling user and time go into the same confirm-by and confirm-date
                    // fields that confirmation uses.
                    asnSchedule.AppointConfirmResult = AppointConfirmResult.CANCEL;
                    asnSchedule.CancelReason = cancelReason;
                    asnSchedule.ComfirmById = CYVIVO.AppRuntime.IdentityId;
                    asnSchedule.ComfirmDate = DateTime.Now;
                    RepositoryFactory.Save(asnSchedule);
                    if (asn != null)
                    {
                        asn.PrepareState = GoodsPrepareState.Audit;
                        RepositoryFactory.Save(asn);
                    }
                    // The dock appointment is cancelled inside the same scope, keyed by the
                    // schedule's serial number and given the same reason.
                    if (asnSchedule.SerialNumber.IsNotEmpty())
                    {
                        AppRuntime.Service.Resolve<DockAppointService>().CancelDockAppointByAsn(asnSchedule.SerialNumber, cancelReason);
                    }
                    transaction.Complete();
                }
            }
        }

        /// <summary>虚仓收货</summary>
        public virtual void VirtualCollectAsn(List<double> asnIdList, List<double> detailIds = null)
        {
            // Notices are loaded before the transaction opens and reloaded after the row update,
            // so the state checks that follow read values reread under the row locks.
            EntityList<Asn> asnList = AppRuntime.Service.Resolve<AsnService>().GetAsnList(asnIdList, null);
            // With null detailIds every line of each notice is selected; otherwise only lines
            // whose Id appears in detailIds.
            bool isAll = detailIds == null;
            // The list is handed to GetValidatedPos and is afterwards used to load the lots that
            // the collect records point to.
            List<string> lotCodeList = new List<string>();
            using (SingleTransactionScope transaction = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                try
                {
                    DB.Update<Asn>().Where(l => asnIdList.Contains(l.Id)).Execute();
                    asnList = AppRuntime.Service.Resolve<AsnService>().GetAsnList(asnIdList, null);
                    // Any failed check throws into the catch below, so Complete is never reached.
                    VirtualCollectCheck(asnList, asnIdList, detailIds);
                    var orderList = GetValidatedPos(asnList, isAll, lotCodeList, detailIds);
                    var lotList = AppRuntime.Service.Resolve<CYVIVO.Inventory.Commom.LotController>().GetLot(lotCodeList);
                    var transReceiptCtl = AppRuntime.Service.Resolve<ReceiptTransactionController>();
                    var collectDatas = new List<CYVIVO.Inventory.TransactionProcessing.InvCollectData>();
                    // A line is received only if its storage location is enabled, it is selected
                    // and it is still in Audit state, so lines already collected are skipped.
                    asnList.ForEach(
                        p => p.AsnDetailList.Where(
                            a => (a.ReceiveStorageLocation.State == Domain.State.Enable) && (isAll || detailIds.Contains(a.Id)) && a.AsnState == AsnState.Audit)
                            .ForEach(
                        m =>
                        {
                            m.AsnState = AsnState.Collect;
                            var invCollectData = new InvCollectData();
                            invCollectData.LotHelp.LotCode1 = m.Lot;
                            invCollectData.LotHelp.LotCode2 = string.Empty;
                            invCollectData.LotHelp.LotCode3 = string.Empty;
                            invCollectData.ParentBoxCode = m.ParentBoxCode;
                            invCollectData.BoxCode = m.BoxCode;
                            invCollectData.BoxSpec = m.BoxSpec;
                            // The actual quantity is truncated to an integer, so 12.7 becomes 12.
                            // VirtualCollectCheck has already required a value on every selected
                            // line.
                            invCollectData.BeginQty = (int)m.ActualQty.Value;
                            invCollectData.WarehouseId = m.ReceiveWarehouseId;
                            invCollectData.TransactionTypeId = 506;  //收货入库
                            invCollectData.ItemId = m.ItemId;
                            invCollectData.SiteId = p.ReceiveSiteId;
                            #region 物流单
                            if (m.ChargeNo.IsNotEmpty())
                            {
                                // A line with a charge number is linked to that charge record by
                                // its Id.
                                invCollectData.RefLogisticNo =  AppRuntime.Service.Resolve<CYVIVO.WMS.Receipt.ChargeService>().GetByNo(m.ChargeNo).Id;
                            }
                            #endregion
                            invCollectData.InventoryCodeName = CYVIVO.Core.CODE.InventoryCodeName.ASN.ToString();
                            // First throws when no loaded lot has the line's lot code; the catch
                            // turns that into the general receipt-failure message.
                            invCollectData.ToLotId = lotList.First(o => o.Code == m.Lot).Id;
                            invCollectData.ToAreaId = m.ReceiveArea.Id;
                            invCollectData.AsnBarcode = "";
                            invCollectData.AsnLineId = m.ASNDetailId;
                            invCollectData.AsnLineNo = m.LineNo;
                            invCollectData.AsnNo = p.No;
                            invCollectData.ToStorageLocationId = m.ReceiveStorageLocation.Id;
                            // Vendor, pin and project fields are filled with fixed empty values;
                            // only the supplier id comes from the notice.
                            invCollectData.VendorId = 0;
                            invCollectData.VendorName = "";
                            invCollectData.PinCode = "";
 
                            invCollectData.ProjectCode = "";
                            invCollectData.ProjectName = "";

                            invCollectData.SupplierId = (double)p.SupplierId;
                            invCollectData.SupplierName = "";

                            invCollectData.ConfirmedDate = null;
                            invCollectData.CreatedDate = DateTime.Now;
                            invCollectData.CreatedBy = CYVIVO.AppRuntime.IdentityId+"";
                            invCollectData.CreatedProgram = "";
                            if (m.PurchaseOrderDetailId.HasValue)
                            {
                                // The second lot helper gets the lot code only for lines tied to a
                                // purchase order detail.
                                invCollectData.ReageLotHelp.LotCode1 = m.Lot;
                            }
                            invCollectData.IsMainCollect = true;
                            invCollectData.ReferenceProductionLine = "";
                            invCollectData.ReferenceWorkCenter = "";
                            invCollectData.BarcodeReceiveStrategyProcessed = true;
                            invCollectData.ReceiveStrategyProcessed = true;
                            collectDatas.Add(invCollectData);
                        }));

                    // The notices are saved with their Collect line states first, then the
                    // inventory transaction is posted, then lots are saved and purchase orders
                    // updated.
                    RepositoryFactory.Save(asnList);
                    // When no line qualified, no inventory transaction is posted.
                    if (collectDatas.Count > 0) transReceiptCtl.InvTransaction(collectDatas);
                    RepositoryFactory.Save(lotList);
                    if (orderList != null && orderList.Count > 0) AppRuntime.Service.Resolve<AsnService>().UpdatePurchaseOrderState(orderList);
                }
                catch (Exception ex)
                {
                    // GetBaseException takes the innermost exception. A validation message is
                    // passed on unchanged and anything else is replaced by a general message, so
                    // callers see only ValidationException.
                    Exception exception = ex.GetBaseException();
                    if (exception is ValidationException)
                        throw new ValidationException(((ValidationException)exception).Message);
                    else
                        throw new ValidationException("收货失败,请检查数据后再操作!".L10N());
                }
                // Reached only when every step above succeeded.
                transaction.Complete();
            }
        }

        /// <summary>
        /// Runs the checks in order and stops at the first one that fails, throwing with the
        /// offending notice numbers joined by commas.
        /// </summary>
        private void VirtualCollectCheck(EntityList<Asn> asnList, List<double> asnIdList, List<double> detailIds = null)
        {
            bool isAll = detailIds == null;
            // For example, if three ids are requested but only two notices load, the whole receipt
            // is rejected.
            if (asnList.Count < asnIdList.Count)
            {
                throw new ValidationException("您想收货的ASN单不存在于系统！".L10N());
            }
            // A notice already in Collect state blocks the receipt whatever detailIds holds.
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
            // A missing quantity is checked only on selected lines, but a negative quantity on any
            // line rejects the notice. With detailIds [5], an unselected line at -1 still rejects
            // it.
            noList = asnList.Where(p => p.AsnDetailList.Any(q => ((isAll || detailIds.Contains(q.Id)) && !q.ActualQty.HasValue) || (q.ActualQty.HasValue && q.ActualQty.Value < 0))).Select(p => p.No).ToList();
            if (noList.Count > 0)
            {
                throw new ValidationException("ASN单号为:{0}的收货明细必须填实收数量".L10nFormat(string.Join(",", noList)));
            }
            // A disabled receiving location on any selected line rejects the whole notice.
            noList = asnList.Where(p => p.AsnDetailList.Any(q => (isAll || detailIds.Contains(q.Id)) && q.ReceiveStorageLocation.State == Domain.State.Disable)).Select(p => p.No).ToList();
            if (noList.Count > 0)
            {
                throw new ValidationException("ASN单号为:{0}存在已经禁用的收货库位，不能收货！".L10nFormat(string.Join(",", noList)));
            }
        }
    }
}
