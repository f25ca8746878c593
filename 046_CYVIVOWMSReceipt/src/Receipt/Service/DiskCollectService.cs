/*
 * Force-finishes disk (码盘) rows of an ASN with a received quantity of zero. DiskFinish validates
 * the requested disks and groups them by receiving detail. It passes each disk to DiskFinishDisk,
 * which marks the disk received inside a WMS transaction and then calls DiskCollectZeroQty. That
 * method marks the disk grounded and, once every disk of the detail is received, settles the
 * detail's quantities and states and refreshes the delivery, ASN and purchase-order states. IQC
 * auto-inspection and the cross transfer through CommonCollectServcie then depend on the flags the
 * detail ends up with.
 */
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.PO;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.Services;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Common.Service;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Inspections;
using CYVIVO.Domain.Validation;
using CYVIVO.Data;

using Transaction = CYVIVO.Data.Transaction;
using CYVIVO.Common;


namespace CYVIVO.WMS.Receipt.Receipt.Service
{


    public class DiskCollectService : DomainService
    {

        #region 按码盘完成

        /// <summary>
        /// 按码盘完成
        /// </summary>
        /// <returns></returns>
        public virtual void DiskFinish(List<double> diskIds)
        {
            // 码盘明细
            EntityList<AsnDisk> disks = Resolve<AsnService>().GetAsnDiskByIds(diskIds);
            // Each check rejects the whole batch: no disk is finished if any one of them is
            // already received or belongs to a cancelled detail.
            if (disks.Count == 0) throw new ValidationException("没有找到码盘明细".L10N());
            //校验码盘明细是否有收货
            if (disks.Any(f => f.IsReceive)) throw new ValidationException("码盘明细已经收货".L10N());
            //校验码盘明细是否已经取消
            if (disks.Any(f => f.AsnDetailState == AsnState.Cancel)) throw new ValidationException("收货明细状态已取消".L10N());

            // The ASN is taken from the first disk, so disks of any other ASN drop out at the
            // filter on asn.AsnDiskList below.
            Asn asn = disks.FirstOrDefault().Asn;//ASN单
            List<double> asnDtlIds = disks.Select(p => p.AsnDetailId).Distinct().ToList();//收货明细ID
            List<string> lpns = disks.Select(p => p.Lpn).Distinct().ToList();

            //等于空的情况，以后需要对序列号，放入单身，会导致asnDtlIds为空，就进行一下特此判断
            if (lpns.Any())
            {
                //工序序列号校验
                bool isExistsSn = Resolve<AsnService>().CheckIsExistsSn(asnDtlIds, lpns);
                // Force finish is refused while serial numbers are still linked to these details
                // and LPNs.
                if (isExistsSn) throw new ValidationException("需要先删除关联的序列号,才能进行强制完成".L10N());
            }
        
            // The disks processed are the ASN's own loaded instances, not those returned by
            // GetAsnDiskByIds, so changes land on objects reachable from asn.
            List<AsnDisk> diskList = asn.AsnDiskList.Where(p => diskIds.Contains(p.Id)).ToList();

            List<AsnDetail> dtls = asn.AsnDetailList.Where(p => asnDtlIds.Contains(p.Id)).ToList();

            foreach (var asnDtl in dtls)
            {
                //根据收货明细，找到对应的码盘
                var asndisks = diskList.Where(p => p.AsnDetailId == asnDtl.Id).ToList();

                asndisks.ForEach(f =>
                {
                    DiskFinishDisk(asn, asnDtl, f);
                });
            }
        }
        #endregion

        /// <summary>
        /// 按码盘完成
        /// </summary>
        private void DiskFinishDisk(Asn asn,  AsnDetail asnDtl, AsnDisk asndisk)
        {
            // 码盘对应的收货明细
            var asnDtlIds = new List<double> { asnDtl.Id };
            //采购订单
            EntityList<PurchaseOrder> purchaseOrderList = null;
            // Purchase orders are loaded with their detail lists only when the receiving detail is
            // tied to a PO line; otherwise null is passed on.
            if (asnDtl.PurchaseOrderDetailId.HasValue)
            {
                var eOptions = new EagerLoadOptions();
                eOptions.LoadWith(PurchaseOrder.PurchaseOrderDetailListProperty);
                purchaseOrderList = Resolve<PurchaseOrderController>().GetPurchaseOrderByDetailId(new List<double>() { asnDtl.PurchaseOrderDetailId.Value }, eOptions);
            }

            using (var tran = DbAccesserFactory.TransactionScope(Transaction.SchemeCode.WMS))
            {
                DB.Update<AsnDisk>().Where(l => l.Id == asndisk.Id).Execute();

                //校验码盘明细是否有收货
                if (asndisk.IsReceive) throw new ValidationException("码盘:{0}已收货,不能再进行收货".L10nFormat(asndisk.Lpn));


                // 码盘是否收货
                asndisk.IsReceive = true;
                // Force finish records a quantity of 0, and that 0 is what DiskCollectZeroQty
                // later adds to the detail's quantities.
                asndisk.ReceiveQty = 0;



                // The detail's disks are fetched fresh, and each one with the same LPN copies the
                // received flag, quantity and advised location, so the all-received test in
                // DiskCollectZeroQty sees this disk as received.
                var disks = Resolve<AsnService>().GetAsnDisk(asnDtlIds);
                //按所有收货明细行的码盘集合，如果不存在未收货，则按收货明细按数量为0入帐（不需要IQC检验的）
                disks.Where(p => p.Lpn == asndisk.Lpn).ForEach(p =>
                {
                    p.IsReceive = asndisk.IsReceive;
                    p.ReceiveQty = asndisk.ReceiveQty;
                    p.AdviseStorageLocationId = asndisk.AdviseStorageLocationId;
                });

                DiskCollectZeroQty(asn, asnDtl, asndisk, disks, purchaseOrderList);


                // Read after DiskCollectZeroQty, which clears IsNeedIqc on the IsReceiveNg path,
                // so auto inspection is skipped there.
                if (asnDtl.IsNeedIqc)
                {
                    Resolve<AsnService>().AutoInspection(new EntityList<Asn>() { asn }, new List<double> { asnDtl.Id });
                }

                tran.Complete();
            }

            //当前收货明细状态格式为 BoisExtension.EnumToString(QuaInspectionState.Pending)时则自动生成入库转储单
            if (asn.AsnDetailList.Where(p => p.Id == asnDtl.Id).Any(p => p.QuaInspectionState == QuaInspectionState.Pending))
            {
                Resolve<CommonCollectServcie>().AsnCross(new EntityList<Asn>() { asn }, new List<double> { asnDtl.Id });
            }
        }


        private void DiskCollectZeroQty(Asn asn, AsnDetail asnDtl, AsnDisk asndisk, EntityList<AsnDisk> asnDtlDisks, EntityList<PurchaseOrder> purchaseOrderList)
        {
            AsnService service = Resolve<AsnService>();

            //更新码盘是否落地为"1"
            asndisk.IsGrounding = true;
            // The disk is saved as grounded even while other disks of the detail are still open.
            CYVIVO.Domain.RepositoryFactory.Save(asndisk);

            //校验是否存在码盘落地状态为“0”
            if (asnDtlDisks.Any(p => p.IsReceive == false))
            {

            }
            else
            {
                // A detail with nothing received closes as passed with every quantity at 0, in
                // state Grounding and inspection state Pending.
                if (asnDtl.ActualQty == 0)
                {
                    asnDtl.QualifiedQty = 0;
                    asnDtl.UnQualifiedQty = 0;
                    asnDtl.GroundingQty = 0;
                    asnDtl.UnGroundingQty = 0;
                    asnDtl.AsnState = AsnState.Grounding;
                    asnDtl.QuaInspectionState = QuaInspectionState.Pending;
                    asnDtl.InspectionResult = InspectionResult.Pass;
             
                    CYVIVO.Domain.RepositoryFactory.Save(asnDtl);
                    //更新主单的
                    asn.AsnDetailList.Where(t => t.Id == asnDtl.Id).ForEach(t =>
                    {
                        t.QualifiedQty = 0;
                        t.UnQualifiedQty = 0;
                        t.GroundingQty = 0;
                        t.UnGroundingQty = 0;
                        t.AsnState = AsnState.Grounding;
                        t.QuaInspectionState = QuaInspectionState.Pending;
                        t.InspectionResult = InspectionResult.Pass;
                    });
                }
                else
                {
                    // With NG receiving, the detail skips IQC and is marked failed; since
                    // ReceiveQty is 0 here, an ActualQty of 5 stays 5 and UnQualifiedQty is
                    // unchanged.
                    if (asn.IsReceiveNg)
                    {
                        asnDtl.IsNeedIqc = false;//不需要检验
                        asnDtl.ActualQty += asndisk.ReceiveQty ?? 0;
                        asnDtl.UnQualifiedQty += asndisk.ReceiveQty ?? 0;
                        asnDtl.QuaInspectionProcess = EventMessages.ProcessMode.Auto;
                        asnDtl.QuaInspectionState = QuaInspectionState.Pending;
                        asnDtl.InspectionResult = InspectionResult.Fail;
                        asnDtl.AsnState = AsnState.Grounding;
                    }
                    else
                    {
                        //落地时把审批状态改为begin
                        AsnSnInspectionResult snInspctionResult = AsnSnInspectionResult.None;

                        // With IQC the detail only moves to Collect and the SN result stays None;
                        // without IQC its state is derived from its own disks and the SN result
                        // becomes Pass.
                        if (asnDtl.IsNeedIqc)
                        {
                            //如果需要IQC,则不需要进行更新实收数量和报检数量
                            asnDtl.AsnState = AsnState.Collect;
                            CYVIVO.Domain.RepositoryFactory.Save(asnDtl);
                        }
                        else
                        {

                            #region 更新单头<ASNDtl>

                            var list = asnDtlDisks.Where(p => p.AsnDetailId == asnDtl.Id).ToList(); ;

                            service.UpdateAsnDetailState(asnDtl, list);
                            CYVIVO.Domain.RepositoryFactory.Save(asnDtl);
                            #endregion

                            snInspctionResult = AsnSnInspectionResult.Pass;
                        }
                        //检查是否是SN管理，并进行相应的更新处理
                        service.UpdateAsnInspectionResult(asnDtl.Id, snInspctionResult);
                    }
                }

                #region  更新配送单相应的数据

                // Delivery details are updated only when delivery is enabled and the ASN has at
                // least one.
                if (asn.IsEnableDelivery && asn.AsnDeliveryDetailList.Count > 0)
                {
                    Resolve<AsnService>().UpdateAsnDeliveryDetailData(asn.AsnDeliveryDetailList, new List<AsnDetail>() { asnDtl });
                }
                #endregion
                #region 更新单头<ASN>

                // ASN and purchase-order states are recomputed after the detail is settled,
                // because both depend on it.
                service.UpdateAsnState(asn);
                CYVIVO.Domain.RepositoryFactory.Save(asn);
                #endregion

                #region 更新单头<PurchaseOrder>

                service.UpdatePurchaseOrderState(purchaseOrderList);


                #endregion



            }

        }




    }
}
