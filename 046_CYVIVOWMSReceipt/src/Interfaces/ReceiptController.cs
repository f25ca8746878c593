/*
 * Serves handheld warehouse operations for finished goods: receiving a whole receipt notice into
 * one putaway location, and scanning serial numbers into a box. A client first loads a notice with
 * its lines and suggested locations, then validates a location and receives its Id. It then
 * submits the chosen line Ids with that Id, which saves the lines, collects them and grounds them
 * inside one transaction. After the transaction it publishes an in-storage event, queues an ERP
 * upload and, when a work order is set, pushes trace messages. Serial scanning checks each serial
 * against the box capacity and the serials already scanned for the same box.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;

using CYVIVO;
using CYVIVO.Api;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.WMS;
using CYVIVO.WMS.Common;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Common;
using CYVIVO.WMS.Receipt.Receipt.Service;
using CYVIVO.ServiceBus.Message;
using CYVIVO.Threading;
using CYVIVO.WMS.Packing.Interfaces;
using CYVIVO.WMS.Receipt.Interfaces.ApiModels;
using CYVIVO.EventMessages.WMS.Receipt;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Warehouses;
using CYVIVO.EventMessages.DataTrace.PushMsg.FinAsn;
using CYVIVO.EventMessages.DataTrace.PushMsg.WholePack;
using CYVIVO.DataSync.DataSyncPush;
using CYVIVO.Domain.Validation;
using OrderType = CYVIVO.Core.Enums.OrderType;

namespace CYVIVO.WMS.Receipt.Interfaces
{
    /// <summary>
    /// 收货控制器，提供收货相关的Facade接口（Http服务），通过服务总线（Service Bus）提供对外访问功能。
    /// </summary>
    public partial class ReceiptController : DomainController
    {
        #region 成品入库

        /// <summary>
        /// 成品整单入库中整单入库：扫描入库单号
        /// </summary>
        /// <param name="AsnNo">Asn单号</param>
        /// <param name="WarehouseCode">仓库编码</param>
        /// <returns>入库单实体</returns>
        [ApiService(Description = "整单入库：扫描入库单号")]
        [return: ApiReturn(Description = "入库单实体")]
        public virtual AsnModel ScanAsnNo([ApiParameter(Description = "Asn单号")]string AsnNo,
                                     [ApiParameter(Description = "仓库编码")]string WarehouseCode)
        {
            // Only finished-goods notices match; if several share the number, the first one found
            // is used.
            var asn = this.Query<Asn>().Where(p => p.No == AsnNo && p.OrderType == OrderType.WmsCpck)
                .FirstOrDefault(new EagerLoadOptions(true));
            if (asn == null)
            {
                throw new ValidationException("扫描的成品入库单[{0}]不存在！".L10nFormat(AsnNo));
            }
            // Checks run in a fixed order (exists, audited, same warehouse), so a missing notice
            // is reported before any state or warehouse error.
            if (asn.AsnState != AsnState.Audit)
            {
                throw new ValidationException("入库单为审核状态才允许入库！".L10N());
            }
            // Plain string comparison, so the warehouse code must match exactly.
            if (asn.WarehouseCode != WarehouseCode)
            {
                throw new ValidationException("入库单不属于当前登录仓库！".L10N());
            }
            var asnModel = new AsnModel();
            asnModel.Id = asn.Id;
            asnModel.AsnNo = asn.No;
            asnModel.WarehouseCode = asn.WarehouseCode;
            // All lines of the notice are returned whatever their state; the client chooses which
            // Ids to submit.
            var details = this.Query<AsnDetail>().Where(p => p.AsnId == asn.Id).ToList(eagerLoading: new EagerLoadOptions(true));
            // Distinct item Ids feed the Contains filter of the suggested-location query.
            var itemIds = details.Select(p => p.ItemId).Distinct().ToList();
            //物料预期库位查找逻辑：
            //1.符和条件库位
            //2.按批次属性03排序，每物料取第一条
            var expectStorageLocations = this.Query<LotLpnOnhand>()
                .Where(p => p.Qty > 0 && itemIds.Contains(p.ItemId) && p.StorageLocation.LibraryType != LibraryType.VirtualBin
                && p.StorageLocation.ErpWarehouse.IsJoinPicking == true)
                .OrderBy(p => p.Lot.LotAtt03)
                .ToList(eagerLoading: new EagerLoadOptions(true)).GroupBy(p => p.ItemId)
                .ToDictionary(p => p.Key, s => s.FirstOrDefault());
            // The suggestion query sorts by LotAtt03 before grouping, and GroupBy keeps that
            // order, so each item's entry is its row with the lowest LotAtt03 value; for example,
            // if rows have values X and Y and X sorts first, the location of the X row is
            // suggested.
            foreach (var detail in details)
            {
                var asnDetailModel = new AsnDetailModel();
                asnDetailModel.Id = detail.Id;
                asnDetailModel.ItemCode = detail.ItemCode;
                asnDetailModel.ItemName = detail.ItemName;
                asnDetailModel.ItemSpecificationModel = detail.ItemSpecificationModel;
                // Expected quantity is shown because SubmitAsn receives every line in full.
                asnDetailModel.Qty = detail.ExpectQty;
                asnDetailModel.UnitName = detail.ItemUnitName;
                asnDetailModel.ItemManager = detail.ItemManagerName;
                asnDetailModel.GroudingStorageLocation = detail.GroudingStorageLocation?.Code;
                asnDetailModel.ErpWarehouseCode = detail.ToErpWarehouseCode;
                // Items with no positive stock in a non-virtual bin of a picking-joined ERP
                // warehouse get no suggestion.
                if (expectStorageLocations.TryGetValue(detail.ItemId, out LotLpnOnhand onhand))
                    asnDetailModel.SuggestLocationCode = onhand.StorageLocationCode;
                asnModel.asnDetailModels.Add(asnDetailModel);
            }
            return asnModel;
        }

        /// <summary>
        /// 成品整单入库中上架扫描环节对上架库位校验
        /// </summary>
        /// <param name="WarehouseCode">仓库编码</param>
        /// <param name="StorageLocationCode">上架库位编码</param>
        /// <returns>上架库位Id</returns>
        [ApiService(Description = "整单入库：扫描上架库位校验")]
        [return: ApiReturn(Description = "上架库位Id")]
        public virtual double ScanLocationValidate([ApiParameter(Description = "仓库编码")]string WarehouseCode,
                                       [ApiParameter(Description = "上架库位编码")]string StorageLocationCode)
        {
            // The join requires both the location code and its warehouse's code to match, so a
            // location with the same code in another warehouse is not found.
            var storageLocation = this.Query<StorageLocation>()
                .Join<Warehouse>((x, y) => x.WarehouseId == y.Id && y.Code == WarehouseCode && x.Code == StorageLocationCode)
                .FirstOrDefault(new EagerLoadOptions(true));
            if (storageLocation == null)
            {
                throw new ValidationException("库位[{0}]不存在或不属于当前仓库，请重新扫描".L10nFormat(StorageLocationCode));
            }
            // Virtual bins are rejected, the same bins the suggestion query in ScanAsnNo skips.
            if (storageLocation.LibraryType == LibraryType.VirtualBin)
            {
                throw new ValidationException("库位[{0}]为虚拟库位，不允许上架".L10nFormat(StorageLocationCode));
            }
            return storageLocation.Id;
        }

        /// <summary>
        /// 成品整单入库：入库单提交
        /// <para>步骤：1.零件实时上架；2.交货单收货；3.收货质检提交；4.收货上架提交</para>
        /// </summary>
        /// <param name="asnId">Asn单Id</param>
        /// <param name="groudingStorageLocationId">上架库位Id</param>
        /// <param name="detailListIds">收货明细Id</param>
        /// <returns>布尔值</returns>
        [ApiService(Description = "整单入库：入库单提交")]
        [return: ApiReturn(Description = "布尔值")]
        public virtual bool SubmitAsn([ApiParameter(Description = "Asn单Id")]double asnId,
                                      [ApiParameter(Description = "上架库位Id")]double groudingStorageLocationId,
                                      [ApiParameter(Description = "收货明细Id")]List<double> detailListIds)
        {
            // The notice is loaded before the transaction; its order type, number and work order
            // drive the upload and trace steps after commit.
            var asn = RF.GetById<Asn>((object)asnId);
            var asnDetails = this.Query<AsnDetail>().Where(p => detailListIds.Contains(p.Id)).ToList(eagerLoading: new EagerLoadOptions(true));
            var asnController = AppRuntime.Service.Resolve<AsnController>();
            // Everything up to scope.Complete shares one transaction; a ValidationException thrown
            // before Complete leaves it uncompleted, so the saved location and quantity changes
            // are not committed.
            using (var scope = DbAccesserFactory.TransactionScope())
            {
                //赋于明细
                asnDetails.ForEach(w =>
                {
                    // Every submitted line gets the same putaway location.
                    w.GroudingStorageLocationId = groudingStorageLocationId;
                    w.ActualQty = w.ExpectQty; //默认实收数量等于期望数量
                });
                // Saved before the state checks, so those checks depend on the transaction
                // rollback to undo the save.
                RepositoryFactory.Save(asnDetails);
                //提交交货：校验数据状态：单据状态和行状态为“审核”或“部分收货”；行未冻结
                var notCollectAsnDetails = asnDetails.Where(p => (p.AsnState != AsnState.Audit
                    && p.AsnState != AsnState.PartCollect) || p.IsFrozen == true).ToList().AsEntityList<AsnDetail>();
                // Checked on the in-memory lines loaded before saving; a frozen line, or one not
                // Audit or PartCollect, blocks the whole submission.
                if (notCollectAsnDetails.Count > 0)
                {
                    throw new ValidationException("存在行状态不是【审核】、【部分收货】状态或存在【已冻结】的收货明细，不允许提交".L10N());
                }
                // Collects the submitted Ids, passing true as the second argument.
                asnController.CollectAsnDetail(detailListIds, true);
                //提交质检
                var qualityInspectionAsnDetails = this.Query<AsnDetail>().Where(p => detailListIds.Contains(p.Id))
                    .Where(p => p.AsnState != AsnState.Collected && p.AsnState != AsnState.PartQi &&
                    p.AsnState != AsnState.PartGrounding
                    || p.UnGroundingQty == 0)
                    .ToList(eagerLoading: new EagerLoadOptions()).AsEntityList<AsnDetail>();
                // The lines are re-queried after collecting, so their states reflect that step.
                // Because && binds tighter than ||, a line blocks if its state is not Collected,
                // PartQi or PartGrounding, or if its ungrounded quantity is 0.
                if (qualityInspectionAsnDetails.Count > 0)
                {
                    throw new ValidationException("存在行状态不是【已质检】、【部分质检】、【部分上架】状态或未上架数为0的收货明细，不允许提交".L10N());
                }
                // Grounds the same Ids; only after this does the scope complete.
                asnController.GroundingAsnDetail(detailListIds);
                // Marks the transaction for commit; the event and upload steps below still run
                // inside the using block.
                scope.Complete();
                //部件关联产品统计
                RefenceProdStatist(asnDetails.ToList());
                // Default 1 covers any order type not matched below. For example, WmsTrsm gives 0,
                // WmsCpck from ErpWay gives 0, and WmsCpck from any other source gives 4.
                int cloudType = 1;
                switch (asn.OrderType)
                {
                    case OrderType.WmsTrsm:
                        cloudType = 0;//退库单调增回企业仓
                        break;
                    case OrderType.WmsCpck:
                        if (asn.AsnSource == AsnSource.ErpWay) //非MES入库事物类型：包含tocia的成品入库
                            cloudType = 0;
                        else //MES制成品入库
                            cloudType = 4;
                        break;
                }

                //提交即上传
                AppRuntime.Logger.Info("PDA整单入库上传ERP:ASN{0}".L10nFormat(asn.No));
                // The upload is started through AsyncHelper and SubmitAsn does not wait for it; it
                // receives the notice loaded before the transaction.
                AsyncHelper.InvokeSafe(() =>
                {
                    AppRuntime.Service.Resolve<AsnServiceUploadController>().UploadTransactionsToInf(
                        new List<Asn>() { asn },
                        asn.OrderType, cloudType, TransactionType.HI);
                });
            }
            //添加追溯消息发送
            SendDataTraceMsg(asn.Id, asn.WorkOrderId);
            // Success is always true; failures surface only as exceptions.
            return true;
        }

        /// <summary>
        /// 下发部分关联的产成品信息
        /// </summary>
        /// <param name="details"></param>
        private void RefenceProdStatist(List<AsnDetail> details)
        {
            //获取用作发送消息的实例
            if (details.Any())
            {
                // One event per call, carrying the notice Id of the first line only; an empty list
                // publishes nothing.
                var eventSend = new AsnInStorageEvent()
                {
                    Asn = new InStoreAsn
                    {
                        Id = details.First().AsnId
                    }
                };
                AppRuntime.EventBus.Publish(eventSend);
            }

        }

        /// <summary>
        /// 成品入库事件追溯消息发送
        /// </summary>
        public virtual void SendDataTraceMsg(double asnId, double? workOrderId)
        {
            // A null, zero or negative work order Id sends nothing.
            if (workOrderId == null || workOrderId <= 0) return;
            //成品入库，推送WholePackMsg、FinAsnMsg消息
            var finAsnMsg = new FinAsnMsg()
            {
                AsnId = asnId,
                WorkOrderId = workOrderId.Value
            };
            // FinAsnMsg is pushed first, then WholePackMsg with IsReview set, both for the same
            // work order.
            AppRuntime.Service.Resolve<DataSyncPushController>().SendDataSyncPushMsg(finAsnMsg);
            var wholePackMsg = new WholePackMsg()
            {
                IsReview = true,
                WorkOrderId = workOrderId.Value
            };
            AppRuntime.Service.Resolve<DataSyncPushController>().SendDataSyncPushMsg(wholePackMsg);
        }

        #endregion

        #region 成品装箱

        /// <summary>
        /// 成品装箱：扫描序列号
        /// <para>1.装箱状态（未装箱）</para>
        /// <para>2.满箱数判断</para>
        /// </summary>
        /// <param name="warehouseId">仓库Id</param>
        /// <param name="sn">序列号</param>
        /// <param name="fullBoxQty">满箱数</param>
        /// <param name="existSns">已扫描的序列号</param>
        [ApiService(Description = "成品装箱：扫描序列号")]
        [return: ApiReturn(Description = "序列号状态数据")]
        public virtual PackingLabelSnModel ScanLabelSn(
            [ApiParameter(Description = "仓库Id")]double warehouseId,
            [ApiParameter(Description = "序列号")]string sn,
            [ApiParameter(Description = "满箱数")]int? fullBoxQty,
            [ApiParameter(Description = "已扫描的序列号")]List<string> existSns)
        {
            // A capacity is required before scanning. For example, with a capacity of 10 and 10
            // serials already scanned, the scan is rejected; with 9 it continues, so the tenth is
            // accepted.
            if (!fullBoxQty.HasValue)
                throw new ValidationException("请先输入满箱数，再扫描序列号！".L10N());
            //满箱数判断
            if (existSns != null && existSns.Count >= fullBoxQty.Value)
                throw new ValidationException("已扫描数量已达满箱数，不允许继续扫描！".L10N());
            // Only labels in this warehouse whose package number is empty or null match, meaning
            // labels not yet packed.
            var packingSn = this.Query<PackingLabelSn>().Where(p => p.PackingLabel.No == sn && p.WarehouseId == warehouseId && (p.PackingLabel.PackageNo == ""
							|| p.PackingLabel.PackageNo == null))
                .FirstOrDefault(new EagerLoadOptions(true));
            // An empty list by default keeps the later Count check valid when no serials were
            // scanned yet.
            var oldPackingSn = new EntityList<PackingLabelSn>();
            // The existing serials are loaded without a warehouse filter, and only the first one's
            // item is compared.
            if (existSns != null && existSns.Count > 0)
            {
                //已有板上序列号
                oldPackingSn = this.Query<PackingLabelSn>().Where(p => existSns.Contains(p.PackingLabel.No))
                    .ToList(eagerLoading: new EagerLoadOptions(true));
            }
            // The checks then run in order: not found, already scanned, item mismatch, not in
            // stock state; the first failure wins.
            if (packingSn == null)
            {
                throw new ValidationException("序列号[{0}]不存在！".L10nFormat(sn));
            }
            //扫描的序列号是否重复
            if (existSns != null && existSns.Contains(sn))
            {
                throw new ValidationException("序列号[{0}]已扫描，请勿重复！".L10nFormat(sn));
            }
            //板上序列号不为空，判断物料一致性
            if (oldPackingSn.Count > 0 && oldPackingSn[0].ItemId != packingSn.ItemId)
            {
                throw new ValidationException("序列号对应物料不一致，不允许装箱！".L10N());
            }
            // Only serials in the In state may be boxed.
            if (packingSn.SNState != SNState.In)
            {
                throw new ValidationException("序列号[{0}]不是入库状态，不允许扫描".L10nFormat(sn));
            }
            // ItemManager stays null when the item has no manager; LocCode is the label's current
            // storage location.
            var packingLabelSnModel = new PackingLabelSnModel
            {
                Id = packingSn.Id,
                PackingLabelNo = packingSn.PackingLabelNo,
                ItemCode = packingSn.ItemCode,
                ItemName = packingSn.ItemName,
                ItemSpecificationModel = packingSn.ItemSpecificationModel,
                ItemManager = packingSn.Item.ItemManager?.Name,
                Qty = packingSn.Qty,
                UnitName = packingSn.ItemUnitName,
                LocCode = packingSn.StorageLocationCode
            };
            return packingLabelSnModel;
        }
        #endregion
    }
}
