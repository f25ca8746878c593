/*
 * Receives ASNs and reports them to ERP. CollectAsn receives whole ASNs, CollectAsnDetail receives
 * chosen detail lines, and CollectReturnMaterialAsnDetail first books scanned return quantities
 * onto one storage location. Each receive path runs in a single WMS transaction: it touches the
 * target rows with an update, reloads them, checks their states, and runs a CollectHandle per ASN
 * that yields an AsnCollectedMessage. Messages are published only after the transaction completes.
 * Cross allocation through AsnCross follows, with an ERP upload before or after it depending on
 * the path. The remaining methods look up delivery-line data and configured enterprises, and
 * update purchase-order state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Api;
using CYVIVO.Common.Configs;
using CYVIVO.EventMessages.WMS.Data;
using CYVIVO.EventMessages.WMS.Receipt;
using CYVIVO.Interfaces;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Threading;
using CYVIVO.WMS.Configs;
using CYVIVO.WMS.Receipt.Interfaces.Datas;
using CYVIVO.WMS.Receipt.Receipt.Service;

namespace CYVIVO.WMS.Receipt
{


    using Equipments;



    using Interfaces;

    using Inventory;
    using CYVIVO.Inventory.Task;
    using CYVIVO.Inventory.Transactions;



    using Items;

    using QMS;


    using CYVIVO.Core.Common;
    using CYVIVO.Core.Enums;
    using CYVIVO.Data.Transaction;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.EventMessages.ErpUpdaLoad;
    using CYVIVO.FeiShu.Trancefer;
    using CYVIVO.Packages;
    using CYVIVO.Util;
    using CYVIVO.Warehouses;
    using CYVIVO.Warehouses.Enums;
    using CYVIVO.Data;


    /// <summary>
    /// 上架单控制器
    /// </summary>
    public partial class AsnController : DomainController, IAsnService
    {
        #region WareduanSelet

        /// <summary>
        ///     上传Asn单到ERP
        /// </summary>
        /// <param name="asnIdList">AsnId集合</param>
        public virtual void UploadAsnToErpBySynchronize(List<double> asnIdList)
        {
            // Nothing is queried or uploaded unless the ERP upload switch returns true, so with
            // the switch off this method does nothing.
            if (AppRuntime.Service.Resolve<IErpUpload>().GetErpIsUpLoad())
            {
                // Only IDs that exist are loaded. Unknown IDs are dropped silently here, unlike in
                // CollectAsn, which throws when fewer ASNs come back.
                var allAsn = this.Query<Asn>()
                                 .Where(p => asnIdList.Contains(p.Id))
                                 .ToList();
                // The loaded list is handed to UploadAsnList, which makes the per-ASN decision
                // about whether and how to upload.
                this.UploadAsnList(allAsn);
            }
        }

        /// <summary>
        /// 上传ASN单到ERP事物
        /// </summary>
        /// <param name="allAsn">Asn列表</param>
        public virtual void UploadAsnList(EntityList<Asn> allAsn)
        {
            // Loads every FunctionTransaction flagged NotUploadErp once, with its Function eagerly
            // loaded, because the loop below reads t.Function.OrderType for each ASN.
            var allTransaction = this.Query<FunctionTransaction>()
                                     .Where(t => t.NotUploadErp == true)
                                     .ToList(null, new EagerLoadOptions().LoadWith(FunctionTransaction.FunctionProperty));
            EntityList<Asn> notTransactions = new EntityList<Asn>();
            foreach (var item in allAsn)
            {
                // An ASN is held back when any flagged transaction has both the same order type
                // and the same TransactionId. For example, a Purchase ASN with TransactionId 7 is
                // skipped only if a flagged Purchase transaction with id 7 exists.
                var anyTransaction =
                    allTransaction.Any(t => t.Function.OrderType == item.OrderType && t.TransactionId == item.TransactionId);
                if (!anyTransaction)
                {
                    notTransactions.Add(item);
                }
            }

            // Upload goes down one of two paths depending on order type.
            foreach (var asn in notTransactions)
            {
                // Production ASNs are uploaded only in the Inspection, PartQuaInspection,
                // QuaInspection or Collect states. In any other state they are silently skipped.
                if (asn.OrderType == OrderType.Production)
                {
                    if (asn.AsnState == AsnState.Inspection || asn.AsnState == AsnState.PartQuaInspection || asn.AsnState == AsnState.QuaInspection || asn.AsnState == AsnState.Collect)
                    {
                        // Each production ASN is wrapped in its own one-item list, so
                        // UploadTransactionsToInf runs once per ASN with that ASN's order type and
                        // a flag of 1.
                        List<Asn> list = new List<Asn> { asn };
                        AppRuntime.Service.Resolve<AsnServiceUploadController>().UploadTransactionsToInf(list, asn.OrderType, 1);
                    }
                }
                else
                {
                    // Every non-production ASN goes through the receipt controller's scan upload
                    // task. Only the ASN id is passed, as BillId.
                    ScanSubmitTaskData dat = new ScanSubmitTaskData { BillId = asn.Id };
                    AppRuntime.Service.Resolve<ReceiptController>().ScanUploadErpTask(dat);
                }
            }
        }
        #endregion

        #region 小圆规自动收货

        /// <summary>
        ///     自动收货
        /// </summary>
        /// <param name="asnIdList">ASNID集合</param>
        public virtual string CollectAsn(List<double> asnIdList, bool isUploadErp = true)
        {
            // Gathers the detail IDs of every received ASN, so that the cross allocation after the
            // transaction covers all of them.
            List<double> collectDetailIdList = new List<double>();
            List<AsnCollectedMessage> mqMessages = new List<AsnCollectedMessage>();
            EntityList<Asn> allAsn;
            string message;
            using (var tran = DbAccesserFactory.TransactionScope("WMS"))
            {
                //采购加锁.虽然是根据ID查的记录，但只能追加，不能删除或查询出来。所以不存在死锁现象
                DB.Update<Asn>().Where(l => asnIdList.Contains(l.Id)).Execute();
                // The reload happens after the update on the same IDs. The state checks below
                // therefore read rows that this transaction already holds.
                allAsn = AppRuntime.Service.Resolve<AsnService>().GetAsnList(asnIdList);
                // A shorter result means at least one requested ID has no ASN. The whole batch is
                // rejected before any state is changed.
                if (allAsn.Count < asnIdList.Count)
                {
                    throw new ValidationException("您想收货的ASN单不存在于系统！".L10N());
                }

                // Unlike the detail-level paths, whole-ASN receiving rejects both PartCollect and
                // Collect ASNs. An ASN that is already partly received cannot be received again as
                // a whole.
                List<string> notState = allAsn.Where(p => p.AsnState == AsnState.PartCollect || p.AsnState == AsnState.Collect).Select(p => p.No).ToList();
                if (notState.Count > 0)
                {
                    throw new ValidationException("ASN[{0}]已经有收货,不能再次收货!".L10nFormat(string.Join(",", notState)));
                }

                notState = allAsn.Where(p => !p.IsRelease).Select(p => p.No).ToList();
                if (notState.Count > 0)
                {
                    throw new ValidationException("ASN[{0}]未释放，不能收货！".L10nFormat(string.Join(",", notState)));
                }

                // Counts audited detail rows per ASN and rejects any ASN with none. For example,
                // an ASN whose three rows are all PartCollect gets AuditCount 0 and is listed in
                // the error.
                notState = allAsn.Select(p => new { p.No, AuditCount = p.AsnDetailList.Count(q => q.AsnState == AsnState.Audit) }).Where(p => p.AuditCount == 0).Select(p => p.No).ToList();
                if (notState.Count > 0)
                {
                    throw new ValidationException("ASN[{0}]不存在已审核的行明细，不能收货！".L10nFormat(string.Join(",", notState)));
                }

                // For each ASN the handle receives all of its detail IDs, not only the audited
                // ones. These same IDs are added to collectDetailIdList for cross allocation.
                allAsn.ForEach(asn =>
                {
                    //处理ASN主单状态
                    CollectHandle handle = new CollectHandle();
                    var collectDetaild = asn.AsnDetailList.Select(p => p.Id).ToList();
                    AsnCollectedMessage msg = handle.Execute(asn, collectDetaild);
                    collectDetailIdList.AddRange(collectDetaild);
                    mqMessages.Add(msg);
                });
                //更新ASN主单状态 每次修改ASN都会有MQ消息对外发布，发布两个消息，ASN主单修改完成时，将相应的MQ消息交给统一MQ服务处理
                //需要先统一将vm收集,以免其中发生更新jss的动作,导致死锁

                tran.Complete();
            }

            // Publishing runs after tran.Complete(). A failure here leaves the receipt already
            // committed, and the exception propagates unchanged to the caller.
            foreach (var msg in mqMessages)
            {
                AppRuntime.Service.Resolve<CommonCollectServcie>().PublishCollectedMQ(msg);
            }
            //自动交叉配库
            message = AppRuntime.Service.Resolve<CommonCollectServcie>().AsnCross(allAsn, collectDetailIdList);
            // The ERP upload runs last, after cross allocation, and only when isUploadErp is true
            // (the default). It is resolved through the container, so overrides of UploadAsnToErp
            // apply.
            if (isUploadErp) AppRuntime.Service.Resolve<AsnController>().UploadAsnToErp(asnIdList);
            return message;
        }

        /// <summary>
        /// 按明细收货
        /// </summary>
        /// <param name="asnDetailIdList">asnDetailIdList</param>
        /// <param name="isAutoCross">isAutoCross</param>
        /// <returns>string</returns>
        public virtual string CollectAsnDetail(List<double> asnDetailIdList, bool isAutoCross = true)
        {
            EntityList<Asn> allAsn;
            List<AsnCollectedMessage> mqMessages = new List<AsnCollectedMessage>();
            List<AsnDetail> allAsnDtl;
            using (var tran = DbAccesserFactory.TransactionScope("WMS"))
            {
                //采购加锁.虽然是根据ID查的记录，但只能追加，不能删除或查询出来。所以不存在死锁现象
                DataProcessEx.SplitDataExecute(asnDetailIdList, sons => {
                    // The row-touching update runs through SplitDataExecute with a batch size of
                    // 1000. The lambda receives each batch's IDs as sons.
                    DB.Update<AsnDetail>().Where(l => sons.Contains(l.Id)).Execute(); }, 1000);
                // Loads the parent ASNs of the requested details. The detail list is then cut back
                // to just the requested rows.
                allAsn = AppRuntime.Service.Resolve<AsnService>().GetAsnListByDetailId(asnDetailIdList);
                allAsnDtl = allAsn.SelectMany(p => p.AsnDetailList).Where(p => asnDetailIdList.Contains(p.Id)).ToList();
                foreach (var dtl in allAsnDtl)
                {
                    // For a target ERP subinventory marked ForcedReceive.Yes, the grounding
                    // location must map to that same ERP warehouse. A missing grounding location
                    // yields null through ?., which also fails the comparison and throws.
                    if (dtl.ToErpWarehouseId != null && dtl.ToErpWarehouse.ForcedReceive == ForcedReceive.Yes
                                                     && dtl.ToErpWarehouseId != dtl.GroudingStorageLocation?.ErpWarehouseId)
                    {
                        throw new ValidationException("扫描库位维护的ERP子库和明细的ERP子库不一致".L10N());
                    }
                }
                // Only fully collected ASNs are rejected here, and APP-sourced and blind ASNs are
                // exempt. PartCollect ASNs may still be received line by line.
                List<string> notState = allAsn.Where(p => p.AsnSource != AsnSource.APP && !p.IsBlind && p.AsnState == AsnState.Collect).Select(p => p.No).ToList();
                if (notState.Count > 0)
                {
                    throw new ValidationException("ASN[{0}]已经有收货,不能再次收货!".L10nFormat(string.Join(",", notState)));
                }

                notState = allAsn.Where(p => !p.IsRelease).Select(p => p.No).Distinct().ToList();
                if (notState.Count > 0)
                {
                    throw new ValidationException("ASN[{0}]未释放，不能收货！".L10nFormat(string.Join(",", notState)));
                }

                // Each requested line must be in Audit or PartCollect. The error lists line
                // numbers, not ASN numbers.
                notState = allAsnDtl.Where(p => p.AsnState != AsnState.Audit && p.AsnState != AsnState.PartCollect).Select(p => p.LineNo).ToList();
                if (notState.Count > 0)
                {
                    throw new ValidationException("行号[{0}]的明细不是审核、部分收货状态，不能收货！".L10nFormat(string.Join(",", notState)));
                }

                // Rejects the request when mixed packages are involved in the chosen details. The
                // message asks the user to receive the whole ASN instead.
                AppRuntime.Service.Resolve<AsnService>().ValidIsMixPackAsnSn(asnDetailIdList, "存在混包，请整单收货".L10N());
                allAsn.ForEach(asn =>
                {
                    //处理ASN主单状态
                    CollectHandle handle = new CollectHandle();
                    // Every ASN's handle receives the full requested detail ID list, not only the
                    // IDs belonging to that ASN.
                    AsnCollectedMessage msg = handle.Execute(asn, asnDetailIdList);
                    mqMessages.Add(msg);
                });
                //更新ASN主单状态 每次修改ASN都会有MQ消息对外发布，发布两个消息，ASN主单修改完成时，将相应的MQ消息交给统一MQ服务处理
                //需要先统一将vm收集,以免其中发生更新jss的动作,导致死锁
                tran.Complete();
            }

            // Publishing follows the commit. Any publish exception is replaced with a validation
            // message about MQ configuration, and the original exception is dropped.
            foreach (var msg in mqMessages)
            {
                try
                {
                    AppRuntime.Service.Resolve<CommonCollectServcie>().PublishCollectedMQ(msg);
                }
                catch (Exception)
                {
                    throw new ValidationException("检查是否没有配置MQ链接".L10N());
                }
            }

            // No ERP upload happens on this path. The result is the cross-allocation message, or
            // an empty string when isAutoCross is false.
            string message;

            //自动交叉配库
            if (isAutoCross) message = AppRuntime.Service.Resolve<CommonCollectServcie>().AsnCross(allAsn, asnDetailIdList);
            else message = string.Empty;
            return message;
        }

        /// <summary>
        /// 退料按明细收货
        /// </summary>
        /// <param name="snDatas">snDatas</param>
        /// <param name="asnDetailIdList">asnDetailIdList</param>
        /// <param name="locationStr">locationStr</param>
        /// <param name="warehouseId">warehouseId</param>
        /// <param name="isAutoCross">isAutoCross </param>
        /// <returns>string</returns>
        public virtual string CollectReturnMaterialAsnDetail(List<ReturnMaterialSnData> snDatas, List<double> asnDetailIdList, string locationStr, double warehouseId, bool isAutoCross = true)
        {
            EntityList<Asn> allAsn;
            List<AsnCollectedMessage> mqMessages = new List<AsnCollectedMessage>();
            List<AsnDetail> allAsnDtl;
            using (var tran = DbAccesserFactory.TransactionScope("WMS"))
            {
                // Loads only the requested details. Quantities are added to these rows before the
                // row-touching update and the state checks run.
                var dtls = this.Query<AsnDetail>().Where(w => asnDetailIdList.Contains(w.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                // The location must match the given warehouse and code, and must be enabled.
                // Otherwise the request stops before any quantity is booked.
                var location =
                    this.Query<StorageLocation>().Where(
                            p => p.WarehouseId == warehouseId && p.Code == locationStr && p.State == CYVIVO.Domain.State.Enable)
                        .FirstOrDefault();
                if (location == null)
                    throw new ValidationException("库位[{0}]不存在或者未启用".L10nFormat(locationStr));
                foreach (var dtl in dtls)
                {
                    var lstSnData = snDatas.Where(w => w.DtlId == dtl.Id).ToList();
                    // Treats a missing ActualQty as zero so that the scanned quantities can be
                    // summed onto it.
                    if (!dtl.ActualQty.HasValue)
                        dtl.ActualQty = 0;
                    // Adds each scanned quantity that belongs to this detail. For example, a null
                    // ActualQty with scans of 2 and 3 ends at 5. The receive location is set only
                    // when at least one scan matches.
                    lstSnData.ForEach(s =>
                    {
                        dtl.ActualQty = dtl.ActualQty + s.Qty;
                        dtl.ReceiveStorageLocationId = location.Id;
                    });
                }
                // This save sits inside the same transaction scope. It is committed only if every
                // check below passes and Complete is reached.
                RepositoryFactory.Save(dtls);
                //采购加锁.虽然是根据ID查的记录，但只能追加，不能删除或查询出来。所以不存在死锁现象
                DataProcessEx.SplitDataExecute(asnDetailIdList, sons => { DB.Update<AsnDetail>().Where(l => sons.Contains(l.Id)).Execute(); }, 1000);
                // Reloads through the service after the save and the update, so the checks see the
                // quantities booked above.
                allAsn = AppRuntime.Service.Resolve<AsnService>().GetAsnListByDetailId(asnDetailIdList);
                allAsnDtl = allAsn.SelectMany(p => p.AsnDetailList).Where(p => asnDetailIdList.Contains(p.Id)).ToList();
                // Applies the same already-collected, release and line-state rules as
                // CollectAsnDetail.
                List<string> notState = allAsn.Where(p => p.AsnSource != AsnSource.APP && !p.IsBlind && p.AsnState == AsnState.Collect).Select(p => p.No).ToList();
                if (notState.Count > 0)
                {
                    throw new ValidationException("ASN[{0}]已经有收货,不能再次收货!".L10nFormat(string.Join(",", notState)));
                }

                notState = allAsn.Where(p => !p.IsRelease).Select(p => p.No).Distinct().ToList();
                if (notState.Count > 0)
                {
                    throw new ValidationException("ASN[{0}]未释放，不能收货！".L10nFormat(string.Join(",", notState)));
                }

                notState = allAsnDtl.Where(p => p.AsnState != AsnState.Audit && p.AsnState != AsnState.PartCollect).Select(p => p.LineNo).ToList();
                if (notState.Count > 0)
                {
                    throw new ValidationException("行号[{0}]的明细不是审核、部分收货状态，不能收货！".L10nFormat(string.Join(",", notState)));
                }

                foreach (var dtl in allAsnDtl)
                {
                    // Here the forced-receive check compares against the scanned location's ERP
                    // warehouse, not the detail's grounding location.
                    if (dtl.ToErpWarehouseId != null && dtl.ToErpWarehouse.ForcedReceive == ForcedReceive.Yes
                        && dtl.ToErpWarehouseId != location.ErpWarehouseId)
                    {
                        throw new ValidationException("扫描库位维护的ERP子库和明细的ERP子库不一致".L10N());
                    }

                    // 记录首次收货日期
                    AppRuntime.Service.Resolve<IDataTraceRetAsnService>().UpdateReciveDate(dtl.AsnId, dtl.CollectDate ?? DateTime.Now);
                }
                // Mixed-package validation runs after the state checks and before any
                // CollectHandle changes state.
                AppRuntime.Service.Resolve<AsnService>().ValidIsMixPackAsnSn(asnDetailIdList, "存在混包，请整单收货".L10N());
                allAsn.ForEach(asn =>
                {
                    //处理ASN主单状态
                    CollectHandle handle = new CollectHandle();
                    // As in CollectAsnDetail, every ASN's handle receives the full requested
                    // detail ID list.
                    AsnCollectedMessage msg = handle.Execute(asn, asnDetailIdList);
                    mqMessages.Add(msg);
                });
                //更新ASN主单状态 每次修改ASN都会有MQ消息对外发布，发布两个消息，ASN主单修改完成时，将相应的MQ消息交给统一MQ服务处理
                //需要先统一将vm收集,以免其中发生更新jss的动作,导致死锁
                tran.Complete();
            }

            // A publish failure is rethrown as the MQ configuration message. The receipt and the
            // booked quantities are already committed by then.
            foreach (var msg in mqMessages)
            {
                try
                {
                    AppRuntime.Service.Resolve<CommonCollectServcie>().PublishCollectedMQ(msg);
                }
                catch (Exception)
                {
                    throw new ValidationException("检查是否没有配置MQ链接".L10N());
                }
            }
            // On this path the ERP upload runs unconditionally and before cross allocation. It
            // covers each ASN that the requested details belong to.
            AppRuntime.Service.Resolve<AsnController>().UploadAsnToErp(allAsn.Select(p=>p.Id).ToList());

            string message;
            //自动交叉配库
            if (isAutoCross) message = AppRuntime.Service.Resolve<CommonCollectServcie>().AsnCross(allAsn, asnDetailIdList);
            else message = string.Empty;

            return message;
        }
        #endregion

        #region 收货单行明细二维码信息

        /// <summary>
        /// 通过ASN单号和交货单行行号获取收货单行明细二维码信息
        /// </summary>
        /// <param name="asnNo">ASN单号</param>
        /// <param name="lineNo">交货单行号</param>
        /// <returns></returns>
        public virtual string GetDeliveryDtlProductBatchCode(string asnNo, string lineNo)
        {
            // Loads the ASN with view properties so that its delivery-detail list can be searched
            // in memory.
            var asn = this.Query<Asn>().Where(p => p.No == asnNo).FirstOrDefault(null, new EagerLoadOptions().LoadWithViewProperty());
            if (asn != null)
            {
                // Returns the Remark of the first delivery line with that line number. An unknown
                // ASN number or line number gives an empty string rather than null.
                var detail = asn.AsnDeliveryDetailList.FirstOrDefault(w => w.LineNo == lineNo); 
                return detail != null ? detail.Remark : "";
            }
            else return "";
        }

        #endregion

        #region Common

        /// <summary>
        ///     更新采购订单状态
        /// </summary>
        /// <param name="purchaseOrderDetailIdList">采购订单明细ID集</param>
        /// <param name="delAsnDetailIdList">取消的ASN明细ID集</param>
        /// <param name="type">1:交叉配库2:不交叉配库</param>
        /// <param name="asnDtlId">ASN明细ID</param>
        public virtual void UpdatePurchaseOrderState(
            List<double> purchaseOrderDetailIdList,
            List<double> delAsnDetailIdList = null,
            int? type = null,
            double? asnDtlId = null)
        {

            //判断物料数量大于配置磁盘设备总数不处理
            if (asnDtlId != null)
            {
                // When this disk check returns true for the given ASN detail, the method returns
                // early and no purchase-order state changes. The check runs only when asnDtlId is
                // supplied.
                var isMoreOut = AppRuntime.Service.Resolve<AsnService>().CheckDiskNotReceive("", asnDtlId.Value);
                if (isMoreOut)
                {
                    return;
                }
            }
            // Purchase orders are loaded together with their detail lists, ready for the state
            // update.
            var eagerLoadOptionsPurchaseOrderdetailList = new EagerLoadOptions();
            eagerLoadOptionsPurchaseOrderdetailList.LoadWith(PurchaseOrder.PurchaseOrderDetailListProperty);
            var purchaseOrderList = AppRuntime.Service.Resolve<PurchaseOrderController>().GetPurchaseOrderByDetailId(purchaseOrderDetailIdList, eagerLoadOptionsPurchaseOrderdetailList);

            // The delete list and type are passed through as given. Per the documented meaning,
            // type 1 means with cross allocation and type 2 means without.
            AppRuntime.Service.Resolve<AsnService>().UpdatePurchaseOrderState(purchaseOrderList, delAsnDetailIdList, type);
        }

        /// <summary>
        ///     获取供应商
        /// </summary>
        /// <param name="pagingInfo">分页</param>
        /// <param name="keyword">编码、名称、简称</param>
        /// <returns></returns>
        public virtual EntityList<Enterprise> GetDepartment(PagingInfo pagingInfo, string keyword)
        {
            // Reads the department setting scoped to Asn. Without a configured enterprise type, an
            // empty list is returned instead of null.
            var configValue = ConfigService.GetConfig(new DepartmentConfig(), typeof(Asn));
            if (configValue != null && configValue.EnterpriseType.HasValue)
            {
                return AppRuntime.Service.Resolve<EnterpriseController>()
                    .GetEnterprises(configValue.EnterpriseType.Value, pagingInfo, keyword);
            }
            return new EntityList<Enterprise>();
        }

        /// <summary>
        ///     获取供应商
        /// </summary>
        /// <param name="pagingInfo">分页</param>
        /// <param name="keyword">编码、名称、简称</param>
        /// <returns></returns>
        public virtual EntityList<Enterprise> GetDepartmentWh(PagingInfo pagingInfo, string keyword)
        {
            // Same lookup as GetDepartment, except the setting is scoped to VirtualWhAsn.
            var configValue = ConfigService.GetConfig(new DepartmentConfig(), typeof(VirtualWhAsn));
            if (configValue != null && configValue.EnterpriseType.HasValue)
            {
                return AppRuntime.Service.Resolve<EnterpriseController>()
                    .GetEnterprises(configValue.EnterpriseType.Value, pagingInfo, keyword);
            }
            return new EntityList<Enterprise>();
        }

        /// <summary>
        /// 获取供应商批次
        /// </summary>
        /// <param name="no">asn</param>
        /// <param name="deliveryLineNo">deliveryLineNo</param>
        /// <returns>AsnDeliveryDetail</returns>
        public virtual AsnDeliveryDetail GetAsnDeliveryDetail(string no, string deliveryLineNo)
        {
            // Matches on the parent ASN number and the delivery line number. It returns null when
            // nothing matches.
            return this.Query<AsnDeliveryDetail>().Where(p => p.Asn.No == no && p.LineNo == deliveryLineNo).FirstOrDefault();
        }

        /// <summary>
        /// 获取供应商批次
        /// </summary>
        /// <param name="asnNo">asnDtl</param>
        /// <param name="lineNo">lineNo</param>
        /// <returns>AsnDeliverySupplierProdModel</returns>
        public virtual AsnDeliverySupplierProdModel GetAsnDeliverySupplierProdBatch(string asnNo, string lineNo)
        {
            // Projects only the supplier production batch and time of the matching delivery line
            // into an AsnDeliverySupplierProdModel.
            var result = this.Query<AsnDeliveryDetail>()
                .Where(t => t.Asn.No == asnNo && t.LineNo == lineNo)
                .Select(a => new
                {
                    a.SupplierProdBatch,
                    a.SupplierProdTime
                })
                .FirstOrDefault<AsnDeliverySupplierProdModel>();
            return result;
        }

        #endregion
    }
}
