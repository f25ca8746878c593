/*
 * Reverses receiving inspection steps on ASN detail lines. CancelInspAsnDetail sends lines under
 * inspection back to the collected state and cancels their IQC records. CancelQuanAsnDetail undoes
 * a quality confirmation in several steps: it validates the lines, restores serial-number states,
 * rolls back delivery-detail quantities through SetDeliveryQty, and builds inventory reversals
 * through CancelQuanTransfer and GetTransData. It then saves, closes tasks and posts the
 * reversals, all inside one WMS transaction scope. UpdatePuchaseOrderReceivingState separately
 * marks the purchase orders linked to ASNs as receiving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Common.Service;
using CYVIVO.Core.Enums;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.Shipment;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using CYVIVO.PO.PurchaseOrders;
using State = CYVIVO.PO.PurchaseOrders.State;
using CYVIVO.Resources.Employees;
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Inspections;
using CYVIVO.WMS.Labels;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// ASN的增删改查服务
    /// </summary>
    public partial class AsnService : DomainService
    {
        /// <summary>
        /// 更新PO的收货状态由'收货类订单处理方式'备案所决定
        /// </summary>
        private void UpdatePuchaseOrderReceivingState(EntityList<Asn> asnList)
        {
            // Only PO-receive and consign-delivery ASNs contribute PO ids, and the same PO id can
            // be added once per linked line.
            List<double> poIdList = new List<double>();
            // #已通使用备案：启用交货单收货明细(AsnDeliveryDetail)，检验存在唯一键PurchaseOrderDetailId
            asnList.Where(p => p.OrderType == OrderType.POReceive || p.OrderType == OrderType.ConsignDelivery).ForEach(p =>
            {
                // 对于根据备案判断是否启用交货单明细字段来判断，1.启用了，存交货单的id，未启用存明细，防止从未保存的缓存数据拿到
                if (p.IsEnableDelivery)
                {
                    // When delivery details are enabled, only delivery lines tied to a PO detail
                    // (id above zero) count, and the PO id is read through that detail.
                    p.AsnDeliveryDetailList.Where(f => f.PurchaseOrderDetailId > 0).ForEach(d => poIdList.Add(d.PurchaseOrderDetail.PurchaseOrderId));
                }
                else
                {
                    // Lines without a PO id are skipped.
                    p.AsnDetailList.ForEach(d => { if (d.PurchaseOrderId != null) poIdList.Add(d.PurchaseOrderId.Value); });
                }
            });
            // With no linked PO there is nothing to look up or update.
            if (poIdList.Count == 0) return;
            var pos = AppRuntime.Service.Resolve<PurchaseOrderController>().GetPurchaseOrders(poIdList);

            if (pos.Count > 0)
            {
                pos.ForEach(po =>
                {
                    // POs already in 收货中, 回告中, 已回告 or 作业中 are left alone. A PO in any other state
                    // is moved to 收货中 and saved on its own.
                    if (po.State != State.收货中 && po.State != State.回告中 && po.State != State.已回告 && po.State != State.作业中)
                    {
                        po.State = State.收货中;
                        RepositoryFactory.Save(po);
                    }
                });
            }

        }

        /// <summary>
        /// 根据明细Id取消送检
        /// </summary>
        /// <param name="asnDtlIds"></param>
        public virtual void CancelInspAsnDetail(List<double> asnDtlIds)
        {
            // Validation failures throw before Complete is reached, so Complete only runs after
            // every check and save has passed.
            using (var txScope = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                DB.Update<AsnDetail>().Where(p => asnDtlIds.Contains(p.Id))
                    .Execute();
                var asnList = AppRuntime.Service.Resolve<AsnService>().GetAsnListByDetailId(asnDtlIds);
                // Only the first ASN returned is worked on, and the detail filter below keeps just
                // that bill's lines.
                var bill = asnList.First();
                var asnDtls = bill.AsnDetailList.Where(a => asnDtlIds.Contains(a.Id)).ToList();
                // Every selected line must still be in the Inspection state.
                if (asnDtls.Any(f => f.AsnState != AsnState.Inspection))
                    throw new ValidationException("选择的明细状态不正确".L10N());
                var iqcs = AppRuntime.Service.Resolve<AsnIqcInspectionController>().GetAsnIqcInspections(asnDtlIds);
                // Any IQC record already sent to QMS blocks the cancel, whatever its inspection
                // state.
                if (iqcs.Any(f => f.IsToQms == true))
                    throw new ValidationException("收货明细在IQC检验模块已经传QMS，不能取消报检".L10N());
                bill.AsnDetailList.Where(a => asnDtlIds.Contains(a.Id)).ForEach(p =>
                {
                    // The line returns to collected and not-inspected, so it can be sent for
                    // inspection again.
                    p.AsnState = AsnState.Collect;
                    p.QuaInspectionState = QuaInspectionState.NoInspection;
                });
                iqcs.ForEach(p => p.QuaInspectionState = QuaInspectionState.Cancel);

                // Runs after the line states change so the header state is derived from the new
                // line states.
                UpdateAsnState(bill);
                RepositoryFactory.Save(bill);
                RepositoryFactory.Save(iqcs);
                txScope.Complete();
            }
        }

        /// <summary>
        /// 根据明细Id取消质量确认
        /// </summary>
        /// <param name="asnDtlIds"></param>
        public virtual void CancelQuanAsnDetail(List<double> asnDtlIds)
        {
            using (var txScope = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                DB.Update<AsnDetail>().Where(p => asnDtlIds.Contains(p.Id))
                    .Execute();
                var runTrans = AppRuntime.Service.Resolve<InvTransactionController>();
                var asnList = AppRuntime.Service.Resolve<AsnService>().GetAsnListByDetailId(asnDtlIds);
                var bill = asnList.First();
                var asnDtls = bill.AsnDetailList.Where(a => asnDtlIds.Contains(a.Id)).ToList();
                // Only lines that are quality-inspected or already grounded can have their
                // confirmation undone.
                if (asnDtls.Any(f => f.AsnState != AsnState.QuaInspection && f.AsnState != AsnState.Grounding))
                    throw new ValidationException("选择的明细状态不是已质检或已完成".L10N());
                // Lines with unqualified quantity may already feed a supplier return. A shipping
                // order that references this bill number and any of those line numbers rejects the
                // whole cancel.
                if (asnDtls.Any(f => f.UnQualifiedQty > 0))
                {
                    var nos = asnDtls.Where(f => f.UnQualifiedQty > 0).Select(f => f.LineNo).ToList();
                    if (AppRuntime.Service.Resolve<IShippingOrder>().CheckHasSoByOrderNo(bill.No, nos))
                        throw new ValidationException("存在供应商退货单已关联当前收货明细".L10N());
                }

                var iqcs = AppRuntime.Service.Resolve<AsnIqcInspectionController>().GetAsnIqcInspections(asnDtlIds);
                // Unlike the inspection cancel, a record sent to QMS blocks here only while its
                // state is not Inspected.
                if (iqcs.Any(f => f.IsToQms == true && f.QuaInspectionState != QuaInspectionState.Inspected))
                    throw new ValidationException("收货明细在IQC检验模块已经传QMS，不能取消报检".L10N());
                #region 取消质量确认=>回退序列号状态
                // Serial numbers linked to the selected lines must all be in the 入库 state before
                // they are rolled back.
                var sns = AppRuntime.Service.Resolve<AsnService>().GetAsnSn(asnDtlIds);
                if (sns.Any())
                {
                    var getSnState = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnBaseDatas(sns.Select(a => a.SN).Distinct().ToList(), null);
                    if (getSnState.Any(a => a.SNState != SNState.入库)) throw new ValidationException("需取消的明细关联的序列号状态存在不是入库状态".L10N());
                    var ids = getSnState.Select(a => a.Id).Distinct().ToList();
                    // Moves the labels back to QualityInspection, touching only those currently
                    // Qualified or Disqualification.
                    AppRuntime.Service.Resolve<PackingLabelSnService>().UpdatePackingLabelSns(ids, query =>
                    {
                        query.Set(p => p.OnhandState, OnhandState.QualityInspection);
                        query.Where(p => (int)p.OnhandState == (int)OnhandState.Qualified || (int)p.OnhandState == (int)OnhandState.Disqualification);
                    });
                    //删除移库反确认数据
                    UpdateGroudingConfirm(sns.Select(a => a.SN).Distinct().ToList());
                }
                #endregion
                var datas = new List<InvCollectData>();
                var employeeCode = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
                // Lots are fetched once by distinct lot code and matched per line below.
                var quanlity = asnDtls.Select(a => a.Lot).Distinct().ToList();
                var lots = AppRuntime.Service.Resolve<LotController>().GetLots(quanlity);
                var disks = bill.AsnDiskList;

                // Must run before the loop, because it sums QualifiedQty, UnQualifiedQty and
                // GroundingQty, which the loop clears afterwards.
                SetDeliveryQty(bill, asnDtlIds);
                bill.AsnDetailList.Where(a => asnDtlIds.Contains(a.Id)).ForEach(p =>
                {
                    // Matched by lot code; if no lot matches, the reversal is built with a null
                    // lot.
                    var lot = lots.FirstOrDefault(a => a.Code == p.Lot);
                    // Inspection moved a disk line's disks into one state: reject on a failed result
                    // not passed as a whole, qualified otherwise.
                    var diskState = p.InspectionResult == CYVIVO.Common.InspectionResult.UnPass && p.QuaInspectionProcess != CYVIVO.EventMessages.ProcessMode.CompletePass
                        ? OnhandState.Disqualification : OnhandState.Qualified;
                    // The reset comes after diskState is computed, since that computation reads
                    // InspectionResult and QuaInspectionProcess, which are cleared here.
                    p.AsnState = AsnState.Collect;
                    p.InspectionResult = null;
                    p.QuaInspectionState = QuaInspectionState.NoInspection;
                    p.QuaInspectionProcess = null;
                    if (p.IsEncodingDisk)
                    {
                        // Lines received per disk post one reversal per disk with stock, using
                        // that disk's quantity and LPN, from the state inspection moved them into.
                        disks.Where(f => f.AsnDetailId == p.Id).Where(f => f.ReceiveQty > 0)
                            .ForEach(f => CancelQuanTransfer(datas, bill, p, lot, diskState, f.ReceiveQty.Value, employeeCode, f.Lpn));
                    }
                    else
                    {
                        // A non-disk line gets one reversal per non-zero quantity. For example,
                        // qualified 8 and unqualified 2 give two records: 8 from Qualified and 2
                        // from Disqualification, both into QualityInspection on the line's LPN.
                        if (p.QualifiedQty > 0)
                            CancelQuanTransfer(datas, bill, p, lot, OnhandState.Qualified, p.QualifiedQty.Value, employeeCode, p.Lpn);
                        if (p.UnQualifiedQty > 0)
                            CancelQuanTransfer(datas, bill, p, lot, OnhandState.Disqualification, p.UnQualifiedQty.Value, employeeCode, p.Lpn);
                    }
                    // Quantities are cleared only after the reversals above have read them.
                    p.GroundingQty = 0;
                    p.UnGroundingQty = 0;
                    p.QualifiedQty = null;
                    p.UnQualifiedQty = null;
                });
                iqcs.ForEach(p =>
                {
                    p.QuaInspectionState = QuaInspectionState.Cancel;
                });
                UpdateAsnState(bill);
                RepositoryFactory.Save(bill);
                RepositoryFactory.Save(iqcs);
                // 取消任务
                AppRuntime.Service.Resolve<TaskController>().CloseTask(bill.OrderType, asnDtls.Select(f => f.Id).ToList());
                // All reversals collected in the loop are posted in one call, after the bill and
                // IQC records are saved and inside the same scope.
                runTrans.InvTransaction(datas);
                txScope.Complete();
            }
        }

        /// <summary>
        /// 交付单处理
        /// </summary>
        /// <param name="asn"></param>
        /// <param name="asnDtlIds"></param>
        private void SetDeliveryQty(Asn asn, List<double> asnDtlIds)
        {
            // Delivery quantities are only touched when the ASN uses delivery details.
            if (asn.IsEnableDelivery == true)
            {
                var deliverys = asn.AsnDeliveryDetailList;
                // Selected lines are grouped by item and extended property. The qualified,
                // unqualified and grounded totals of each group are then deducted from the
                // matching delivery lines.
                asn.AsnDetailList.Where(a => asnDtlIds.Contains(a.Id))
                    .GroupBy(p => new { p.ItemId, p.ItemExtPropName })
                    .ForEach(p =>
                    {
                        var passQty = p.Sum(a => a.QualifiedQty);
                        var failQty = p.Sum(a => a.UnQualifiedQty);
                        var groupQty = p.Sum(a => a.GroundingQty);
                        // Delivery lines of the same item are consumed in line-number order, so
                        // earlier lines are emptied first.
                        deliverys.Where(a => a.ItemId == p.Key.ItemId && a.ItemExtPropName == p.Key.ItemExtPropName).OrderBy(a => a.LineNo).ForEach(a =>
                        {
                            // A null total (all line values null) or zero total skips the
                            // deduction.
                            if (groupQty > 0)
                            {
                                var temp = a.GroupQty ?? 0;
                                if (groupQty >= temp)
                                {
                                    a.GroupQty = 0;
                                }
                                else
                                {
                                    a.GroupQty = a.GroupQty - groupQty;
                                }
                                // The remaining amount drops by the line's previous value.
                                // Example: groupQty 10 over lines with 6 and 7 sets the first to 0
                                // (remaining 4), then the second to 7-4=3 (remaining -3), and a
                                // negative remainder stops further deductions.
                                groupQty -= temp;
                            }
                            if (passQty > 0)
                            {
                                var temp = a.PassQty ?? 0;
                                if (passQty >= temp)
                                {
                                    a.PassQty = 0;
                                }
                                else
                                {
                                    a.PassQty = a.PassQty - passQty;
                                }
                                // Same walk as the grouped quantity, applied to the passed
                                // quantity.
                                passQty -= temp;
                            }
                            if (failQty > 0)
                            {
                                var temp = a.FailQty ?? 0;
                                if (failQty >= temp)
                                {
                                    a.FailQty = 0;
                                }
                                else
                                {
                                    a.FailQty = a.FailQty - failQty;
                                }
                                // Same walk again for the failed quantity.
                                failQty -= temp;
                            }
                        });
                    });
            }
        }
        /// <summary>
        /// 质检撤销合格转入到待检
        /// </summary>
        /// <param name="datas"></param>
        /// <param name="asn"></param>
        /// <param name="dtl"></param>
        /// <param name="lot"></param>
        /// <param name="fromState"></param>
        /// <param name="qty"></param>
        /// <param name="employeeCode"></param>
        /// <param name="lpn"></param>
        private void CancelQuanTransfer(List<InvCollectData> datas, Asn asn, AsnDetail dtl, Lot lot,
            OnhandState fromState, decimal qty, string employeeCode, string lpn)
        {
            // Builds one reversal record and only appends it to datas; posting is left to the
            // caller.
            InvCollectData data = new InvCollectData();
            #region 转移对象
            // Grounded lines read their grounding location, which must have a value; any other
            // state uses the receiving location.
            var locationId = dtl.AsnState == AsnState.Grounding ? dtl.GroudingStorageLocationId.Value : dtl.ReceiveStorageLocationId;
            // Source and target share location and LPN, so only the onhand state changes, from
            // fromState to QualityInspection.
            var stockTrans = new StockTrans
            {
                FromLocationId = locationId,
                FromLpn = lpn,
                FromOnhandState = fromState,
                ToOnhandState = OnhandState.QualityInspection,
                Qty = qty,
                ToLocationId = locationId,
                ToLpn = lpn
            };
            #endregion
            // The shared log fields come from GetTransData. The storer code and task number are
            // then set here, replacing the empty task number it returns.
            data.baseTransactionData = this.GetTransData(asn, dtl, employeeCode);
            var bill = asn;
            data.baseTransactionData.StorerCode = bill.ShipperCode;
            data.baseTransactionData.ProjectNo = dtl.ProjectNo;
            data.baseTransactionData.TaskNo = dtl.TaskNo;
            data.item = dtl.Item;
            data.lot = lot;
            data.stockTrans = stockTrans;
            data.isValidateState = false;
            data.ItemExtProp = dtl.ItemExtProp;
            data.ItemExtPropName = dtl.ItemExtPropName;
            data.isNotCheckNone = true;
            datas.Add(data);
        }
        /// <summary>
        /// 封装收货事务日志数据
        /// </summary>
        /// <param name="bill">收货单</param>
        /// <param name="dtl">收货明细</param>
        /// <param name="empCode">员工编码</param>
        /// <returns>BaseTransactionData 事务日志公共部分</returns>
        public virtual BaseTransactionData GetTransData(Asn bill, AsnDetail dtl, string empCode)
        {
            // Every record is logged as CancelQuanInspection at the 物理任务 level, carrying the
            // bill's transaction id and the line's number and id. TaskNo starts empty for the
            // caller to fill.
            var transData = new BaseTransactionData
            {
                BillNo = bill.No,
                BillId = bill.Id,
                BillDetailNo = dtl.LineNo,
                BillDetailId = dtl.Id,
                ProjectNo = dtl.ProjectNo,
                TaskNo = string.Empty,
                OrderType = bill.OrderType,
                TransactionId = bill.TransactionId,
                TransactionType = TransactionType.CancelQuanInspection,
                EmployeeNo = empCode,
                TaskLevel = TaskLevel.物理任务
            };
            return transData;
        }
    }
}
