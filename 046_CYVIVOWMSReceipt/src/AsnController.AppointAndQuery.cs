/*
 * Validates, cancels, books and queries ASN delivery notes. Serial-number checks compare each
 * detail line's imported serials against its expected quantity and item, the lot on the matching
 * labels, and either a disk check or the total of the top-level package labels. Cancelling
 * delivery and booking an appointment each reject bad input first, then change the ASN's prepare
 * state and save inside a "WMS" transaction scope; booking also creates a dock appointment and may
 * confirm it at once. The typed query methods share one criteria builder that can narrow headers
 * through a detail subquery, and the purchase-order helper collects audited detail quantities per
 * purchase-order detail for validation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Data;
using CYVIVO.Dock.DockAppoints;
using CYVIVO.Dock.DockAppoints.Service;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.WMS.Receipt;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;

namespace CYVIVO.WMS.Receipt
{
    public partial class AsnController : DomainController, IAsnService
    {

        ///<summary>
        /// 验证平台送货单物料序列号
        /// </summary>
        /// <param name="asnDetailList"></param>
        /// <param name="itemStockDataDict"></param>
        private void ValidatePtAsnSnData(EntityList<AsnDetail> asnDetailList, Dictionary<double, ItemStockData> itemStockDataDict)
        {
            // 查询送货单明细行对应的送货单序列号
            var asnSnLists = this.Service<AsnService>().GetAsnSn(asnDetailList.Select(a => a.Id).ToList());

            // 校验
            asnDetailList.ForEach(p =>
            {
                // All serials were fetched in one call for every detail id, so each line's set is
                // filtered in memory; a line with no imported serials skips every check below.
                var asnSnList = asnSnLists.Where(a => a.AsnDetailId == p.Id).ToList();
                // 序列号是否存在
                if (asnSnList.Any())
                {
                    // 序列号数量之和 == 送货数量
                    decimal sumQty = asnSnList.Sum(c => c.Qty);
                    // The match must be exact: ExpectQty 10 against serials summing to 9.5 throws,
                    // naming the line number and both quantities.
                    if (p.ExpectQty != sumQty)
                    {
                        throw new ValidationException("ASN明细行【{0}】送货数量【{1}】与导入的序列号数量【{2}】不相等,不能进行发货操作!".L10nFormat(p.LineNo, p.ExpectQty, sumQty));
                    }
                    // 物料 == 前台物料
                    if (asnSnList.Any(q => !(q.ItemId == p.ItemId)))
                        throw new ValidationException("ASN明细行【{0}】的物料编码与导入的序列号物料编码不一致".L10nFormat(p.LineNo));

                    // 查询标签跟序列号属性关系表数据
                    var snList = asnSnList.Select(c => c.SN).ToList();
                    // Labels are looked up by the serial numbers themselves. When none are found,
                    // the lot comparison below is skipped rather than failed.
                    var labels = this.Service<PackingLabelExService>().GetLabelBaseDataExts(snList, false);
                    // 批次 == 标签批次
                    if (labels.Count > 0 && labels.Any(q => !(q.Lot == p.Lot)))
                        throw new ValidationException("ASN明细行【{0}】的批次与序列号在标签表中的批次不一致".L10nFormat(p.LineNo));
                    // 判断是否为要分LPN的情况
                    if (p.IsEncodingDisk)
                    {
                        // 需要分盘的情况，需要取出分盘
                        ValidatePtAsnSnDataDisk(p);
                    }
                    else
                    {
                        // 不需要分LPN时，只取标签
                        ValidatePtAsnSnDataNoDisk(labels.ToList(), sumQty);
                    }
                }
            });
        }

        ///<summary>
        ///验证平台送货单物料序列号没有LPN时,SN数量与标签数量是否一致
        /// </summary>
        /// <param name="labels">标签</param>
        /// <param name="qty">序列号的数量</param>
        private void ValidatePtAsnSnDataNoDisk(List<LabelBaseDataExt> labels, decimal qty)
        {
            // ASN明细行的包装No列表
            List<string> packageNoList = new List<string>();
            // Each label contributes its PackageNo when set, otherwise its own No, so labels
            // sharing a package add that PackageNo more than once. The total check afterwards runs
            // only when top-level labels come back: serials summing to 100 against top labels of
            // 60 and 40 pass, 60 and 30 throw.
            labels.ForEach(q =>
            {
                // 如果最上级的包装No不为空，取最上级的，否则取标签单号
                if (q.PackageNo.IsNotEmpty()) packageNoList.Add(q.PackageNo);
                else packageNoList.Add(q.No);
            });
            // 获取包装最上级标签
            var labels1 = this.Service<PackingLabelExService>().GetHighestLabelBaseDatas(packageNoList);
            // 所有标签数量之和
            decimal sumQty = qty;
            // 包装最上级标签数量之和
            decimal sumQty1 = labels1.Sum(c => c.Qty);
            // 所有标签数量之和 == 包装最上级标签数量之和
            if (labels1.Count > 0 && sumQty1 != sumQty)
                throw new ValidationException("序列号汇总数量:[{0}]与最上级包装数量:[{1}]不相等".L10nFormat(sumQty, sumQty1));
        }

        /// <summary>
        /// ASN  取消发货处理
        /// </summary>
        /// <param name="asnIdList"></param>
        public virtual void UnDeliveryPtAsn(List<double> asnIdList)
        {
            // The second argument is passed as null.
            var asnList = this.Service<AsnService>().GetAsnList(asnIdList, null);
            // If fewer ASNs come back than ids were requested, the whole batch is rejected before
            // any state changes.
            if (asnList.Count < asnIdList.Count)
            {
                throw new ValidationException("您想取消发货的ASN单不存在于系统！".L10N());
            }
            else
            {
                // 判断ASN单不是发货状态，不能做取消发货操作
                var error = asnList.Where(p => p.PrepareState != GoodsPrepareState.Delivery).Select(p => p.No).ToList();
                // Every ASN not in Delivery state is collected, so one message lists all offending
                // numbers joined by commas.
                if (error.Count > 0)
                {
                    throw new ValidationException("ASN单号为:{0}不是发货状态，不能进行取消发货操作！".L10nFormat(string.Join(",", error)));
                }
            }
            // The state changes and the single Save below run in one scope, and Complete is
            // reached only if Save does not throw.
            using (var transactions = DbAccesserFactory.TransactionScope("WMS"))
            {
                // 更新ASN的发货信息
                asnList.ForEach(p =>
                {
                    // ASN预约确认信息
                    var asnSchedule = this.Service<AsnService>().GetAsnSchedule(p.Id);
                    // A schedule with a confirmation result means the appointment was already
                    // confirmed, so the ASN goes back to Prepared; with no schedule or no result
                    // it returns to Audit.
                    if (asnSchedule != null && asnSchedule.AppointConfirmResult != null)
                    {
                        p.PrepareState = GoodsPrepareState.Prepared;
                    }
                    else
                    {
                        p.PrepareState = GoodsPrepareState.Audit;
                    }
                    // The shipper, shipper id and shipment date set at delivery are all cleared so
                    // the ASN carries no delivery record.
                    p.Shipmenter = null;
                    p.ShipmenterId = null;
                    p.ShipmentDate = null;
                });
                // All ASNs are saved together after every state has been reset.
                this.Save<Asn>(asnList);
                transactions.Complete();
            }
        }

        /// <summary>
        /// 预约保存方法
        /// </summary>
        /// <param name="asnSchedule"></param>
        /// <param name="isWebLogin">是否web登录</param>
        public virtual void AppointAsnSchedule(AsnSchedule asnSchedule, bool isWebLogin)
        {
            // A null schedule makes the call a silent no-op.
            if (asnSchedule != null)
            {
                // The ASN is loaded by the schedule's AsnId, and validation runs before any
                // transaction is opened.
                var asn = CYVIVO.Domain.RF.GetById<Asn>(asnSchedule.AsnId);
                // 有效性验证
                this.ValidAsnSchedule(asnSchedule, asn, isWebLogin);
                // The dock appointment, the schedule, the ASN state and any auto-confirmation are
                // all written in this one scope.
                using (var transactions = DbAccesserFactory.TransactionScope("WMS"))
                {
                    // 预约单流水号生成方法
                    string number = this.Service<DockAppointService>().GetDockAppointNo();
                    // YardZoneId and UseHours were checked for values by ValidAsnSchedule, so
                    // their cast and GetValueOrDefault get real values; BillNo links the
                    // appointment to the ASN number.
                    var dockAppintment = new DockAppoint
                    {
                        No = number,
                        AppointDate = (DateTime)asnSchedule.AppointDate,
                        AppointStartDate = (DateTime)asnSchedule.AppointStartDate,
                        AppointEndDate = (DateTime)asnSchedule.AppointEndDate,
                        AppointType = AppointType.DELIVERY,
                        YardZoneId = (double)asnSchedule.YardZoneId,
                        IDNumber = asnSchedule.IDNumber,
                        CarNum = asnSchedule.CarNo,
                        ContactNum = asnSchedule.ContactNumber,
                        CompanyName = asnSchedule.DeliveryCompany,
                        Contacts = asnSchedule.DeliveryBy,
                        BillNo = asn.No,
                        UseHours = asnSchedule.UseHours.GetValueOrDefault(),
                        DockSourceType = DockSourceType.ASN,
                    };
                    // The dock appointment is saved first so its generated number can be copied
                    // onto the schedule as SerialNumber.
                    this.Service<DockAppointService>().SaveDockAppointDatas(dockAppintment);

                    // 进行预约操作（保存预约信息到送货单预约信息表）
                    asnSchedule.SerialNumber = dockAppintment.No;
                    // Records the current runtime identity as the person who booked, with the
                    // current local time.
                    asnSchedule.AppointmentsId = AppRuntime.IdentityId;
                    asnSchedule.AppointmentDate = DateTime.Now;
                    // Booking again resets any earlier confirmation, so a rebooked schedule is
                    // unconfirmed until confirmed again.
                    asnSchedule.AppointConfirmResult = null;
                    // 预约的情况下，确认标志设置为null
                    asnSchedule.ComfirmById = null;
                    asnSchedule.ComfirmDate = null;
                    // Any cancel reason from an earlier cancellation is cleared as well.
                    asnSchedule.CancelReason = null;

                    // The schedule is saved before the ASN's state moves to Preparing.
                    Save(asnSchedule);

                    // 修改ASN的备货进度为预约中
                    asn.PrepareState = GoodsPrepareState.Preparing;
                    // Preparing marks the ASN as waiting for confirmation; confirmation later
                    // moves it on.
                    Save(asn);

                    // 如果供应商勾选自动确认预约（供应商管理界面）、则自动确认预约，不需要采购员确认
                    AutoComfirmAsnSchedule(asnSchedule, asn);
                    // Complete comes after auto-confirmation, so a confirm step that throws skips
                    // it together with the booking.
                    transactions.Complete();
                }
            }
        }

        /// <summary>
        /// ASN预约有效性验证
        /// </summary>
        /// <param name="asnSchedule">（预约界面的）送货单预约数据</param>
        /// <param name="asn">送货单</param>
        /// <param name="isWebLogin">是否时web登录</param>
        private void ValidAsnSchedule(AsnSchedule asnSchedule, Asn asn, bool isWebLogin)
        {
            #region 送货单预约有效性验证

            // The supplier check runs only when the ASN has a supplier. A missing requirement
            // record or IsEnableAppoint set to false both reject; an IsEnableAppoint of null is
            // treated as enabled.
            if (asn != null && asn.SupplierId != null)
            {
                //根据送货单的供应商ID查询供应商上的预约信息是否有设置
                var supplierRequire = this.Service<SupplierExtController>().GetSupplierRequire(asn.SupplierId.Value);
                // 如果供应商信息没有设置，则返回提示信息[供应商【{0】没有启用预约功能，不需要进行预约，可直接发货]
                if (supplierRequire == null)
                    throw new ValidationException("供应商【{0}】没有启用预约功能，不需要进行预约，可直接发货！".L10nFormat(asn.Supplier.Name));
                // 如果供应商预约信息有设置，但是没有启用预约功能，则返回提示信息[供应商【{0】没有启用预约功能，不需要进行预约，可直接发货]
                else if (supplierRequire.IsEnableAppoint != null && !(bool)supplierRequire.IsEnableAppoint)
                    throw new ValidationException("供应商【{0}】没有启用预约功能，不需要进行预约，可直接发货！".L10nFormat(asn.Supplier.Name));
            }

            //web登录时，ASN单状态不为"保存"或备货进度不为"审核"时不能预约
            if (asn != null && (asn.AsnState != AsnState.Save || asn.PrepareState != GoodsPrepareState.Audit) && isWebLogin)
            {
                // This state check applies only to web logins; other callers may book in any ASN
                // or prepare state.
                throw new ValidationException("ASN单【{0}】的状态不是[保存]状态且备货进度状态不是[审核],不能进行预约操作!".L10nFormat(asn.No));
            }

            //预约地点
            if (!asnSchedule.YardZoneId.HasValue)
            {
                // Checked because the booking casts YardZoneId to a non-null double.
                throw new ValidationException("预约地点不能为空".L10N());
            }

            //预约时段
            if (string.IsNullOrEmpty(asnSchedule.AppointDock))
            {
                // AppointDock is required here even though the dock appointment built during
                // booking does not copy it.
                throw new ValidationException("预约时段不能为空".L10N());
            }

            //预计占用时间
            if (!asnSchedule.UseHours.HasValue)
            {
                // UseHours must be present; the booking later reads it with GetValueOrDefault.
                throw new ValidationException("预计占用时间不能为空".L10N());
            }

            #endregion
        }

        /// <summary>
        /// 如果供应商勾选自动确认预约（供应商管理界面）、则自动确认预约，不需要采购员确认
        /// </summary>
        /// <param name="asnSchedule"></param>
        /// <param name="asn"></param>
        private void AutoComfirmAsnSchedule(AsnSchedule asnSchedule, Asn asn)
        {

            // The supplier requirement is fetched again here rather than reused from validation.
            if (asn != null && asn.SupplierId != null)
            {
                var supplierRequire = this.Service<SupplierExtController>().GetSupplierRequire(asn.SupplierId.Value);
                // Comparing with true treats a null IsAutoAppoint the same as false, so only an
                // explicit true skips buyer confirmation.
                if (supplierRequire != null && supplierRequire.IsAutoAppoint == true)
                {
                    // Confirmation runs inside the booking's transaction scope.
                    ConfirmAsnSchedule(asnSchedule, asn);
                }
            }
        }

        /// <summary>
        /// 按送货单查询条件（表头与明细条件）构造查询
        /// </summary>
        private IEntityQueryer<T> QueryAsnByCriteria<T>(AsnCriteria criteria) where T : BaseAsn
        {
            // Each Where call is made on q and its return value is not used, so every set
            // criterion adds another filter and all of them must hold.
            var q = Query<T>();
            if (criteria.No.IsNotEmpty()) q.Where(p => p.No.Contains(criteria.No));
            if (criteria.ErpNo.IsNotEmpty()) q.Where(p => p.ErpNo.Contains(criteria.ErpNo));
            if (criteria.SourceNo.IsNotEmpty()) q.Where(p => p.SourceNo.Contains(criteria.SourceNo));
            // Supplier, customer and work order filters match on text inside the referenced
            // entity's code or name.
            if (criteria.SupplierCode.IsNotEmpty()) q.Where(p => p.Supplier.Code.Contains(criteria.SupplierCode));
            if (criteria.SupplierName.IsNotEmpty()) q.Where(p => p.Supplier.Name.Contains(criteria.SupplierName));
            if (criteria.CustomerName.IsNotEmpty()) q.Where(p => p.Customer.Name.Contains(criteria.CustomerName));
            if (criteria.WorkOrderNo.IsNotEmpty()) q.Where(p => p.WorkOrder.No.Contains(criteria.WorkOrderNo));
            if (criteria.OrderType.HasValue) q.Where(p => p.OrderType == criteria.OrderType.Value);
            if (criteria.AsnState.HasValue) q.Where(p => p.AsnState == criteria.AsnState.Value);
            if (criteria.States != null && criteria.States.Count > 0)
            {
                // Each state is cast to object and converted through Convert.ToInt32, so boxed
                // ints and boxed enum values both map to AsnState; States of 1 and 3 become
                // AsnState values 1 and 3.
                var states = criteria.States.Cast<object>().Select(x => (AsnState)Convert.ToInt32(x)).ToList();
                q.Where(p => states.Contains(p.AsnState));
            }
            // PrepareState is compared as a nullable value rather than through .Value.
            if (criteria.PrepareState.HasValue) q.Where(p => p.PrepareState == criteria.PrepareState);
            if (criteria.WarehouseId.HasValue) q.Where(p => p.WarehouseId == criteria.WarehouseId.Value);
            // WorkShopId filters the EnterpriseId column.
            if (criteria.WorkShopId.HasValue) q.Where(p => p.EnterpriseId == criteria.WorkShopId);
            if (criteria.TransactionId.HasValue) q.Where(p => p.TransactionId == criteria.TransactionId.Value);
            if (criteria.CreateById.HasValue) q.Where(p => p.CreateBy == criteria.CreateById.Value);
            // Both date bounds are inclusive and each may be set alone, giving an open-ended
            // range.
            if (criteria.ReleaseDate != null)
            {
                if (criteria.ReleaseDate.BeginValue.HasValue) q.Where(p => p.ReleaseDate >= criteria.ReleaseDate.BeginValue);
                if (criteria.ReleaseDate.EndValue.HasValue) q.Where(p => p.ReleaseDate <= criteria.ReleaseDate.EndValue);
            }
            if (criteria.CreateDate != null)
            {
                if (criteria.CreateDate.BeginValue.HasValue) q.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue);
                if (criteria.CreateDate.EndValue.HasValue) q.Where(p => p.CreateDate <= criteria.CreateDate.EndValue);
            }
            // 明细条件：存在满足条件的收货明细
            var collectBegin = criteria.CollectDate?.BeginValue;
            // The null-conditional reads leave both bounds null when no CollectDate range is
            // given.
            var collectEnd = criteria.CollectDate?.EndValue;
            // The detail subquery is built only when at least one line-level criterion is set, so
            // header-only searches skip it.
            if (criteria.ItemCode.IsNotEmpty() || criteria.ItemName.IsNotEmpty() || criteria.ItemSpecificationModel.IsNotEmpty()
                || criteria.OrderNo.IsNotEmpty() || criteria.PoNo.IsNotEmpty() || criteria.LotCode.IsNotEmpty() || criteria.LineNo.IsNotEmpty()
                || criteria.InspectionResult.HasValue || criteria.ToErpWarehouseId.HasValue
                || criteria.SourceErpWarehouseId.HasValue || collectBegin.HasValue || collectEnd.HasValue)
            {
                // The detail query is over AsnDetail and does not depend on T.
                var dq = Query<AsnDetail>();
                if (criteria.ItemCode.IsNotEmpty()) dq.Where(d => d.Item.Code.Contains(criteria.ItemCode));
                if (criteria.ItemName.IsNotEmpty()) dq.Where(d => d.Item.Name.Contains(criteria.ItemName));
                if (criteria.ItemSpecificationModel.IsNotEmpty()) dq.Where(d => d.Item.SpecificationModel.Contains(criteria.ItemSpecificationModel));
                if (criteria.OrderNo.IsNotEmpty()) dq.Where(d => d.OrderNo.Contains(criteria.OrderNo));
                if (criteria.PoNo.IsNotEmpty()) dq.Where(d => d.PurchaseOrder.No.Contains(criteria.PoNo));
                if (criteria.LotCode.IsNotEmpty()) dq.Where(d => d.Lot.Contains(criteria.LotCode));
                // LineNo is an exact match, unlike the other text criteria, which use Contains.
                if (criteria.LineNo.IsNotEmpty()) dq.Where(d => d.LineNo == criteria.LineNo);
                if (criteria.InspectionResult.HasValue) dq.Where(d => d.InspectionResult == criteria.InspectionResult);
                if (criteria.ToErpWarehouseId.HasValue) dq.Where(d => d.ToErpWarehouseId == criteria.ToErpWarehouseId);
                if (criteria.SourceErpWarehouseId.HasValue) dq.Where(d => d.SourceErpWarehouseId == criteria.SourceErpWarehouseId);
                if (collectBegin.HasValue) dq.Where(d => d.CollectDate >= collectBegin);
                if (collectEnd.HasValue) dq.Where(d => d.CollectDate <= collectEnd);
                // Matching details are loaded into memory and reduced to distinct AsnIds; if none
                // match, the list is empty and no header passes the filter below.
                var asnIds = dq.ToList().Select(d => d.AsnId).Distinct().ToList();
                q.Where(p => asnIds.Contains(p.Id));
            }
            // Ordering is applied last, after all filters.
            q.OrderBy(criteria.OrderInfoList);
            return q;
        }

        /// <summary>
        /// 按查询条件查询送货单，分页并加载视图属性
        /// </summary>
        private EntityList<T> GetAsnsByCriteria<T>(AsnCriteria criteria) where T : BaseAsn
        {
            // The shared criteria query is paged by PagingInfo and loads view properties for
            // display.
            return QueryAsnByCriteria<T>(criteria).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 送货单（ASN）查询
        /// </summary>
        public virtual EntityList<Asn> GetAsnsByCriteria(AsnCriteria criteria) => GetAsnsByCriteria<Asn>(criteria);

        /// <summary>
        /// 成本中心入库查询
        /// </summary>
        public virtual EntityList<CostCenterAsn> GetCostCenterAsn(CostCenterAsnCriteria criteria) => GetAsnsByCriteria<CostCenterAsn>(criteria);

        /// <summary>
        /// 客供入库查询
        /// </summary>
        public virtual EntityList<CustAsn> GetCustAsn(CustAsnCriteria criteria) => GetAsnsByCriteria<CustAsn>(criteria);

        /// <summary>
        /// VMI入库查询
        /// </summary>
        public virtual EntityList<VmiAsn> GetVmiAsn(VmiAsnCriteria criteria) => GetAsnsByCriteria<VmiAsn>(criteria);

        /// <summary>
        /// 成品入库查询
        /// </summary>
        public virtual EntityList<FinAsn> GetFinAsn(FinAsnCriteria criteria) => GetAsnsByCriteria<FinAsn>(criteria);

        /// <summary>
        /// 半成品入库查询
        /// </summary>
        public virtual EntityList<PartAsn> GetPartAsn(PartAsnCriteria criteria) => GetAsnsByCriteria<PartAsn>(criteria);

        /// <summary>
        /// 采购入库查询
        /// </summary>
        public virtual EntityList<PurAsn> GetPurAsn(PurAsnCriteria criteria) => GetAsnsByCriteria<PurAsn>(criteria);

        /// <summary>
        /// 退料入库查询
        /// </summary>
        public virtual EntityList<RetAsn> GetRetAsn(RetAsnCriteria criteria) => GetAsnsByCriteria<RetAsn>(criteria);

        /// <summary>
        /// 调拨入库查询
        /// </summary>
        public virtual EntityList<AllocateAsn> GetAllocateAsn(AllocateAsnCriteria criteria) => GetAsnsByCriteria<AllocateAsn>(criteria);

        /// <summary>
        /// 其它入库查询
        /// </summary>
        public virtual EntityList<OtherAsn> GetOtherAsn(OtherAsnCriteria criteria) => GetAsnsByCriteria<OtherAsn>(criteria);

        /// <summary>
        /// 委外退料入库查询
        /// </summary>
        public virtual EntityList<OutRetAsn> GetOutRetAsn(OutRetAsnCriteria criteria) => GetAsnsByCriteria<OutRetAsn>(criteria);

        /// <summary>
        /// 销售退货入库查询
        /// </summary>
        public virtual EntityList<SaleRetAsn> GetSaleRetAsn(SaleRetAsnCriteria criteria) => GetAsnsByCriteria<SaleRetAsn>(criteria);

        /// <summary>
        /// 虚拟仓送货单查询
        /// </summary>
        public virtual EntityList<VirtualWhAsn> GetVirtualWhAsns(VirtualWhAsnCriteria criteria)
        {
            // Virtual-warehouse ASNs use their own filter builder and have no detail-level
            // criteria.
            var query = Query<VirtualWhAsn>();
            GetVirtualWhAsnPre(query, criteria);
            query.OrderBy(criteria.OrderInfoList);
            // Paging and view-property loading match the shared typed queries.
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 虚拟仓送货单查询（w）
        /// </summary>
        /// <param name="query"></param>
        /// <param name="criteria"></param>
        private void GetVirtualWhAsnPre(IEntityQueryer<VirtualWhAsn> query, VirtualWhAsnCriteria criteria)
        {
            // The ASN number filter matches any substring of No.
            if (!string.IsNullOrEmpty(criteria.No))
            {
                query.Where(p => p.No.Contains(criteria.No));
            }
            //供应商编码
            if (!string.IsNullOrEmpty(criteria.SupplierCode) && !string.IsNullOrEmpty(criteria.SupplierName))
            {
                // The three supplier branches are mutually exclusive, so at most one Supplier join
                // is added. With code and name both set, both must match.
                query.Join<Supplier>((a, s) => a.SupplierId == s.Id && s.Code.Contains(criteria.SupplierCode) && s.Name.Contains(criteria.SupplierName));
            }
            //供应商名称
            if (string.IsNullOrEmpty(criteria.SupplierCode) && !string.IsNullOrEmpty(criteria.SupplierName))
            {
                // With only a name given, the join filters on supplier name alone.
                query.Join<Supplier>((a, s) => a.SupplierId == s.Id && s.Name.Contains(criteria.SupplierName));
            }
            //供应商编码
            if (!string.IsNullOrEmpty(criteria.SupplierCode) && string.IsNullOrEmpty(criteria.SupplierName))
            {
                // With only a code given, such as "S01" with an empty name, this branch joins on
                // code alone.
                query.Join<Supplier>((a, s) => a.SupplierId == s.Id && s.Code.Contains(criteria.SupplierCode));
            }
            //送货单类型
            if (criteria.OrderType != null)
            {
                // OrderType is compared by its value and WarehouseId by exact id.
                query.Where(p => p.OrderType == criteria.OrderType.Value);
            }
            //仓库
            if (criteria.WarehouseId.HasValue)
                query.Where(p => p.WarehouseId == criteria.WarehouseId.Value);

            //ASN单状态
            if (criteria.AsnState.HasValue)
            {
                // AsnState is compared as a nullable value against the header state.
                query.Where(p => p.AsnState == criteria.AsnState);
            }
        }

        /// <summary>
        /// 关联采购明细所有未入库数量及明细下的到货记录金额不大于采购单剩余未入库数量(预约时不必校验)
        /// </summary>
        /// <param name="asnList"></param>
        /// <param name="isAll">是否校验全部明细</param>
        /// <param name="lotCodeList">批次集合</param>
        /// <param name="detailIds">需校验的明细ID</param>
        private EntityList<PurchaseOrder> GetValidatedPos(EntityList<Asn> asnList, bool isAll, List<string> lotCodeList, List<double> detailIds = null)
        {
            // purchaseOrderDetailIdList:采购单明细ID集合
            // codeList:键为采购明细ID，值为相同明细下的到货记录ASN号(明细行号)
            // actualAmountList:键为采购明细ID，值为相同明细下的到货记录实收数金额
            List<double> purchaseOrderDetailIdList = new List<double>();
            // codeList and actualAmountList are keyed by purchase-order detail id and filled in
            // step, so index i in both lists refers to the same ASN line.
            Dictionary<double, List<string>> codeList = new Dictionary<double, List<string>>();
            Dictionary<double, List<decimal>> actualAmountList = new Dictionary<double, List<decimal>>();
            // Each ASN's detail lines are scanned to build the id list and both dictionaries.
            asnList.ForEach(p =>
            {
                // Only Audit-state details are used. When isAll is false, detailIds selects which
                // ones and must be non-null.
                p.AsnDetailList.Where(a => (isAll || detailIds.Contains(a.Id)) && a.AsnState == AsnState.Audit).ForEach(q =>
                {
                    // lotCodeList belongs to the caller and receives the lot of every selected
                    // detail, including lines with no purchase-order link; repeated lots are not
                    // removed.
                    lotCodeList.Add(q.Lot);
                    // Only positive purchase-order detail ids are collected; unlinked lines add
                    // nothing beyond their lot.
                    if (q.PurchaseOrderDetailId.HasValue && q.PurchaseOrderDetailId.Value > 0)
                    {
                        // Several ASN lines on the same purchase-order detail add that id more
                        // than once.
                        purchaseOrderDetailIdList.Add(q.PurchaseOrderDetailId.Value);

                        string asnNoAndLine = p.No + "(" + q.LineNo + ")";
                        if (codeList.ContainsKey(q.PurchaseOrderDetailId.Value))
                        {
                            codeList[q.PurchaseOrderDetailId.Value].Add(asnNoAndLine);
                            // A second line on the same purchase-order detail is appended; the
                            // values stored are actual received quantities.
                            actualAmountList[q.PurchaseOrderDetailId.Value].Add((decimal)q.ActualQty);
                        }
                        else
                        {
                            // The first line for a purchase-order detail creates both dictionary
                            // entries at once, keeping them aligned.
                            actualAmountList.Add(q.PurchaseOrderDetailId.Value, new List<decimal>() { (decimal)q.ActualQty });
                            codeList.Add(q.PurchaseOrderDetailId.Value, new List<string>() { asnNoAndLine });
                        }
                    }
                });
            });
            // Purchase orders are loaded with their detail lists so validation can read remaining
            // quantities per detail.
            var eagerLoadOption = new EagerLoadOptions().LoadWith(PurchaseOrder.PurchaseOrderDetailListProperty);

            // Stays null when no selected detail links to a purchase order.
            EntityList<PurchaseOrder> purchaseOrders = null;
            if (purchaseOrderDetailIdList != null && purchaseOrderDetailIdList.Count > 0)
            {
                // Purchase orders are fetched by the collected detail ids, duplicates included.
                purchaseOrders = this.Service<PurchaseOrderController>().GetPurchaseOrderByDetailId(purchaseOrderDetailIdList, eagerLoadOption);

                // The loaded purchase orders are checked against the per-detail line labels and
                // quantities gathered above.
                ValidatePONotReceiveQty(purchaseOrders, codeList, actualAmountList);
            }

            // Returns null rather than an empty list when nothing was linked, so callers must
            // check for null.
            return purchaseOrders;
        }

    }
}
