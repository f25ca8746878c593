using CYVIVO.Application.Metadata;
using CYVIVO.Collections;
using CYVIVO.Common;
using CYVIVO.Common.AspectF.Transaction;
using CYVIVO.Core;
using CYVIVO.Core.Common.Service;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.LinqExpand;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.Inventory.StorageUnitController;
using CYVIVO.Log;
using CYVIVO.Log.Attr;
using CYVIVO.Models;
using CYVIVO.Object;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.WMS.Asn;
using CYVIVO.WMS.Inspections;
using CYVIVO.WMS.Services;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using LPN = System.String;

namespace CYVIVO.WMS.Receipt.Receipt.Service
{
    /// <summary>
    /// Force-finishes pallet records of an inbound notice, zeroing their quantities and moving
    /// line, inspection, delivery, notice and purchase order states forward.
    /// </summary>
    public class DiskCollectService : DomainService
    {
        /// <summary>
        /// 码盘完成
        /// </summary>
        /// <param name="diskIds"></param>
        public virtual void DiskFinish(List<double> diskIds)
        {
            // All checks run over the whole selection before any record changes, so one received
            // or cancelled record rejects the entire call.
            var asnDisks = AppRuntime.Service.Resolve<AsnService>().GetAsnDiskByIds(diskIds);
            if (asnDisks.Count == 0) throw new ValidationException("没有找到码盘明细".L10N());
            if (asnDisks.Any(f => f.IsReceive)) throw new ValidationException("码盘明细已经收货".L10N());
            if (asnDisks.Any(f => f.AsnDetailState == AsnState.Cancel)) throw new ValidationException("收货明细状态已取消".L10N());

            // The notice is taken from the first record only; every later lookup searches this one
            // notice's lists, so ids from another notice are silently not processed.
            var asn = (asnDisks.FirstOrDefault()).Asn;

            var asnDtlIds = asnDisks.Select(p => p.AsnDetailId).Distinct().ToList();

            var asnLpns = asnDisks.Select(p => p.Lpn).Distinct().ToList();
            // The serial number check runs only when at least one pallet code was found.
            if (asnLpns.Any())
            {
                //是否有关联的序列号
                bool isExistsSn = AppRuntime.Service.Resolve<AsnService>().CheckIsExistsSn(asnDtlIds, asnLpns);

                if (isExistsSn) throw new ValidationException("需要先删除关联的序列号,才能进行强制完成".L10N());
            }

            // Works on the notice's own loaded pallet list rather than the fetched records, so the
            // state changes land on the instances that get saved with the notice.
            var aSndisks = asn.AsnDiskList.Where(p => diskIds.Contains(p.Id)).ToList();

            var asnDtls = asn.AsnDetailList.Where(p => asnDtlIds.Contains(p.Id)).ToList();

            foreach (var asnDtl in asnDtls)
            {
                var aSndisks2 = aSndisks.Where(p => p.AsnDetailId == asnDtl.Id).ToList();
                aSndisks2.ForEach(f =>
                {
                    DiskFinishDisk(asn, asnDtl, f);
                });
            }
        }

        /// <summary>
        /// Each pallet is finished in its own transaction, so a failure on a later pallet leaves
        /// earlier ones committed.
        /// </summary>
        private void DiskFinishDisk(Asn asn, AsnDetail asnDtl, AsnDisk asndisk)
        {
            var asnDtlIds = new List<double>() { asnDtl.Id };

            EntityList<PurchaseOrder> purchaseOrderList = null;
            // Purchase orders are loaded outside the transaction, before the lock, only when the
            // line came from a purchase order line; otherwise the list stays null.
            if (asnDtl.PurchaseOrderDetailId.HasValue)
            {
                var eagerload = new EagerLoadOptions();
                eagerload.LoadWith(PurchaseOrder.PurchaseOrderDetailListProperty);
                purchaseOrderList = AppRuntime.Service.Resolve<PurchaseOrderController>().GetPurchaseOrderByDetailId(new List<double> { asnDtl.PurchaseOrderDetailId.Value }, eagerload);
            }

            using (var transaction = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                //加锁
                var adiskWhere = DB.Update<AsnDisk>().Where(l => l.Id == asndisk.Id).Execute();

                // Re-checked under the lock because the check in DiskFinish ran without one.
                if (asndisk.IsReceive) throw new ValidationException("码盘:{0}已收货,不能再进行收货".L10nFormat(asndisk.Lpn));

                asndisk.IsReceive = true;
                asndisk.ReceiveQty = 0;

                var asnDtlDisks = AppRuntime.Service.Resolve<AsnService>().GetAsnDisk(asnDtlIds);

                // Copies the finished state to every record of the same pallet code on this line,
                // so the all-received test below sees them as done.
                asnDtlDisks.Where(p => p.Lpn == asndisk.Lpn).ForEach(p =>
                {
                    p.IsReceive = asndisk.IsReceive;
                    p.ReceiveQty = asndisk.ReceiveQty;
                    p.AdviseStorageLocationId = asndisk.AdviseStorageLocationId;
                });

                //收料后的码盘数量清零
                DiskCollectZeroQty(asn, asnDtl, asndisk, asnDtlDisks, purchaseOrderList);

                if (asnDtl.IsNeedIqc)
                {
                    //来料触发检验
                    AppRuntime.Service.Resolve<AsnService>().AutoInspection(new EntityList<Asn> { asn }, new List<double> { asnDtl.Id });
                }

                transaction.Complete();
            }

            // Cross-docking runs after commit and only for a line whose inspection state is
            // already Finished.
            if (asn.AsnDetailList.Where(p => p.Id == asnDtl.Id).Any(p => p.QuaInspectionState == QuaInspectionState.Finished))
            {
                AppRuntime.Service.Resolve<CommonCollectServcie>().AsnCross(new EntityList<Asn> { asn }, new List<double> { asnDtl.Id });
            }
        }

        private void DiskCollectZeroQty(Asn asn, AsnDetail asnDtl, AsnDisk asndisk, EntityList<AsnDisk> asnDtlDisks, EntityList<PurchaseOrder> purchaseOrderList)
        {
            AsnService asnService = AppRuntime.Service.Resolve<AsnService>();
            asndisk.IsGrounding = true;
            //码盘保存
            RepositoryFactory.Save(asndisk);

            // Line, notice and order states change only once every pallet of the line is received;
            // until then only the pallet itself is saved.
            if (asnDtlDisks.Any(p => !p.IsReceive))
            { }
            else
            {
                // A line with nothing received is closed as passed with all quantities zero, so it
                // needs no inspection.
                if (asnDtl.ActualQty == 0M)
                {
                    //码盘完成汇总收料单明细
                    asnDtl.QualifiedQty = 0;
                    asnDtl.UnQualifiedQty = 0;
                    asnDtl.GroundingQty = 0M;
                    asnDtl.UnGroundingQty = 0M;
                    asnDtl.AsnState = AsnState.Grounding;
                    asnDtl.QuaInspectionState = QuaInspectionState.Finished;
                    asnDtl.InspectionResult = InspectionResult.Pass;

                    //明细保存
                    RepositoryFactory.Save(asnDtl);

                    //收料单数据更新
                    asn.AsnDetailList.Where(t => t.Id == asnDtl.Id).ForEach(t =>
                    {
                        t.QualifiedQty = 0;
                        t.UnQualifiedQty = 0;
                        t.GroundingQty = 0M;
                        t.UnGroundingQty = 0M;
                        t.AsnState = AsnState.Grounding;
                        t.QuaInspectionState = QuaInspectionState.Finished;
                        t.InspectionResult = InspectionResult.Pass;
                    });
                }
                else
                {
                    if (asn.IsReceiveNg)
                    {
                        asnDtl.IsNeedIqc = false;

                        // ReceiveQty was set to 0 earlier, so these additions leave the quantities
                        // unchanged.
                        asnDtl.ActualQty = asnDtl.ActualQty + (asndisk.ReceiveQty ?? 0);
                        asnDtl.UnQualifiedQty = asnDtl.UnQualifiedQty + (asndisk.ReceiveQty ?? 0);

                        asnDtl.QuaInspectionProcess = ProcessMode.AdviceDisposal;
                        asnDtl.QuaInspectionState = QuaInspectionState.Finished;
                        asnDtl.InspectionResult = InspectionResult.UnPass;

                        //明细是否送检
                        asnDtl.AsnState = AsnState.Grounding;
                    }
                    else
                    {
                        var inspectionResult = AsnSnInspectionResult.None;

                        //判断收料明细是否送检
                        if (asnDtl.IsNeedIqc)
                        {
                            // Lines needing inspection stay in Collect and keep the None result
                            // until inspection decides.
                            asnDtl.AsnState = AsnState.Collect;
                            RepositoryFactory.Save(asnDtl);
                        }
                        else
                        {
                            var asnDtlDisks2 = asnDtlDisks.Where(p => p.AsnDetailId == asnDtl.Id).ToList();
                            AppRuntime.Service.Resolve<AsnService>().UpdateAsnDetailState(asnDtl, asnDtlDisks2);

                            RepositoryFactory.Save(asnDtl);
                            inspectionResult = AsnSnInspectionResult.Pass;
                        }

                        asnService.UpdateAsnInspectionResult(asnDtl.Id, inspectionResult);
                    }
                }

                //更新送货信息
                if (asn.IsEnableDelivery && asn.AsnDeliveryDetailList.Count > 0)
                {
                    //更新送货信息
                    AppRuntime.Service.Resolve<AsnService>().UpdateAsnDeliveryDetailData(asn.AsnDeliveryDetailList, new List<AsnDetail> { asnDtl });
                }

                //收料单状态
                asnService.UpdateAsnState(asn);
                // The notice is saved after its state is recalculated from the updated lines.
                RepositoryFactory.Save(asn);

                //采购单状态
                asnService.UpdatePurchaseOrderState(purchaseOrderList);
            }
        }

    }
}
