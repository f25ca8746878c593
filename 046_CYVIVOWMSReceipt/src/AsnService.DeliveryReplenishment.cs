/*
 * Adds, edits and lists delivery-detail rows (AsnDeliveryDetail) that belong to arrival notices
 * (AsnDetail). ReplenishmentAsnDeliveryDetail numbers the incoming rows, renumbers the notice's
 * existing rows, recomputes the open quantities of the linked purchase order lines and saves
 * everything in one transaction. ModifyAsnDeliveryDetail changes only the package rule of one row.
 * QueryAsnNoBillDetailsByCriteria builds view rows either from item master data or from delivery
 * rows grouped by order line. ReplenishmentAsnDeliveryDetailAsync links rows to notices through
 * their delivery line number, flags attached BOM materials and saves through add-or-update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Transactions;
using CYVIVO.IQC;
using CYVIVO.Items;
using CYVIVO.LES;
using CYVIVO.MES.TaskManagement;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.QMS;
using CYVIVO.Resources;
using CYVIVO.WMS.Shipment;
using CYVIVO.WMS.Warehouses;
using CYVIVO.Packages;
using CYVIVO.Common;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 到货通知相关服务
    /// </summary>
    public partial class AsnService : DomainService
    {
        /// <summary>
        /// 发货通知备货信息
        /// </summary>
        /// <param name="models"></param>
        /// <param name="moduleCode"></param>
        /// <exception cref="BusinessLogicException"></exception>
        public void ReplenishmentAsnDeliveryDetail(List<AsnDeliveryDetailViewModel> models, string moduleCode)
        {
            var asnNos = models.Select(p => p.AsnNo).Distinct().ToList();
            var lineNos = models.Select(p => p.LineNo).Distinct().ToList();
            double asnId;
            AsnDetail asnDetail;
            Expression<Func<AsnDetail, bool>> where = p => asnNos.Contains(p.AsnNo);
            double[] poDetailIds = new double[] { };
            // The delivery line numbers narrow the notice lookup only when the module code is not
            // "SQMSDQC" and at least one line number was sent. The single AsnDetail returned
            // supplies the ASN number, the close check and the work-order ids used for every row.
            if (moduleCode != "SQMSDQC" && !lineNos.IsEmpty())
            {
                where = where.And(p => lineNos.Contains(p.DeliveryLineNo));
                asnDetail = DbContext.QueryFacade.QueryDomainByWhere(where);
            }
            else
            {
                asnDetail = DbContext.QueryFacade.QueryDomainByWhere(where);
            }
            string asnNo = asnDetail.AsnNo;
            if (asnDetail.AsnState == AsnState.Close)
                throw new BusinessLogicException(Resources.TransText("CYVIVO.WMS.Receipt.Services.AsnService.ReplenishmentAsnDeliveryDetail.P001", "到货通知{0}已关闭，无法新增", asnNo));
            asnId = asnDetail.Id;
            if (moduleCode != "SQMSDQC")
            {
                // Purchase order detail ids are collected from the incoming models only for module
                // codes other than "SQMSDQC". Null ids are dropped before their values are read.
                var poDetailIdsQuery = models.Select(p => p.PurchaseOrderDetailId).Distinct().Where(p => p.HasValue).ToList();
                if (!poDetailIdsQuery.IsEmpty()) poDetailIds = poDetailIdsQuery.Select(p => p.Value).ToArray();
            }
            // Existing rows are sorted by LineNo so that the renumbering below keeps their current
            // relative order.
            var deliveryDtls = QueryDomainListByWhere<AsnDeliveryDetail>(p => p.AsnId == asnId).OrderBy(p => p.LineNo).ToList();
            var podtlIds = deliveryDtls.Where(p => p.PurchaseOrderDetailId.HasValue).Select(p => p.PurchaseOrderDetailId.Value).ToList();
            var podtls = Facade.Domain.QueryDomainListByWhere<CYVIVO.PO.PurchaseOrders.PurchaseOrderDetail>(p => podtlIds.Contains(p.Id)).ToList();
            var items = Facade.Domain.QueryDomainListByWhere<CYVIVO.Items.Item>(p => models.Select(s => s.ItemId).Distinct().Contains(p.Id));
            double lineNo = 0;
            var addModels = models.Select(AsnDeliveryDetailViewModel.CreateModel).ToEntityList<AsnDeliveryDetail, AsnDeliveryDetailViewModel>();
            addModels.ForEach(p =>
            {
                lineNo++;
                // First throws if an incoming ItemId was not returned by the item query above, so
                // each model must reference an existing item.
                var item = items.First(i => i.Id == p.ItemId);
                p.AsnId = asnId;
                p.AsnNo = asnNo;
                // New rows are numbered from 001 in input order as three-digit strings. For
                // example, the third model becomes "003", and the counter is left at 3 for the
                // existing rows.
                p.LineNo = lineNo.ToString("000");
                // Items flagged EnableExempt start in Disposition inspect status, and all others
                // start in Normal.
                p.InspectStatus = item.EnableExempt ? InspectStatus.Disposition : InspectStatus.Normal;
                p.ActualQty = p.ExpectQty;
                // A row is left open for picking (PickStatus 0) and carries the notice's work
                // order and station only when both ids exist and the shared pick quantity is
                // positive. Otherwise it is marked 1.
                if (asnDetail.WorkOrderId.HasValue && asnDetail.WorkOrderStationId.HasValue && p.SharePickQty > decimal.Zero)
                {
                    p.PickStatus = 0;
                    p.WorkOrderId = asnDetail.WorkOrderId;
                    p.WorkOrderStationId = asnDetail.WorkOrderStationId;
                }
                else
                    p.PickStatus = 1;
            });
            // Existing rows are renumbered in their sorted order, starting from the value the
            // new-row counter reached.
            var maxLineNo = lineNo;
            deliveryDtls.ForEach(p =>
            {
                p.LineNo = maxLineNo.ToString("000");
                maxLineNo++;
            });

            foreach (var podtl in podtls)
            {
                // Worked example: Quantity 100, ReceiveQty 60, RejectedQty 10 and RefundDeductQty
                // 5 give NotReceiveQty 45. DeliveredQty 20 then gives UnDeliveredQty 25, and
                // UnCreateReturnQty is 60 − 10 = 50.
                podtl.NotReceiveQty = podtl.Quantity - podtl.ReceiveQty + podtl.RejectedQty - podtl.RefundDeductQty;
                podtl.UnDeliveredQty = podtl.NotReceiveQty - podtl.DeliveredQty;
                podtl.UnCreateReturnQty = podtl.ReceiveQty - podtl.RejectedQty;
            }
            // The transaction is opened only when something will be written. The updates and the
            // insert below then commit together.
            if (deliveryDtls.IsNotEmpty() || addModels.IsNotEmpty() || podtls.IsNotEmpty())
            {
                DbContext.BeginTransaction();
                if (deliveryDtls.IsNotEmpty())
                {
                    var isDirtyFilter = true;
                    // For "SQMSDQC", existing rows are kept only when their purchase order detail
                    // id is among poDetailIds. If none remain, the notice's rows without a
                    // purchase order link are used instead, together with new models whose line
                    // number is not already among them.
                    if (moduleCode == "SQMSDQC")
                    {
                        deliveryDtls = deliveryDtls.Where(p => p.PurchaseOrderDetailId.HasValue && poDetailIds.Contains(p.PurchaseOrderDetailId.Value)).ToList();

                        if (deliveryDtls.IsEmpty())
                        {
                            deliveryDtls = QueryDomainListByWhere<AsnDeliveryDetail>(p => p.AsnId == asnId && p.PurchaseOrderDetailId == null).ToList();
                            podtlIds = deliveryDtls.Where(p => p.PurchaseOrderDetailId.HasValue).Select(p => p.PurchaseOrderDetailId.Value).ToList();
                            podtls = Facade.Domain.QueryDomainListByWhere<CYVIVO.PO.PurchaseOrders.PurchaseOrderDetail>(p => podtlIds.Contains(p.Id)).ToList();
                            var existLineNo = deliveryDtls.Select(p => p.LineNo).ToList();
                            var addModel = addModels.Where(p => !existLineNo.Contains(p.LineNo));
                            if (addModel.IsNotEmpty()) deliveryDtls.AddRange(addModel);
                            // Clearing this flag means the purchase order details are filtered
                            // below by the rows being saved, instead of by change tracking.
                            isDirtyFilter = false;
                        };
                    }
                    UpdateDomainList(deliveryDtls);
                    if (isDirtyFilter)
                    {
                        // Only purchase order details whose recomputed quantities changed
                        // (IsDirty) are written back.
                        podtls = podtls.Where(p => p.IsDirty).ToList();
                        if (podtls.IsNotEmpty()) UpdateDomainList(podtls);
                    }
                    else
                    {
                        // Keeps only the purchase order details referenced by the rows that were
                        // just saved.
                        var ids = deliveryDtls.Select(p => p.PurchaseOrderDetailId).ToList();
                        podtls = podtls.Where(p => ids.Contains(p.Id)).ToList();
                        if (podtls.IsNotEmpty()) UpdateDomainList(podtls);
                    }
                }
                if (addModels.IsNotEmpty()) InsertDomainList(addModels);
                DbContext.CommitTransaction();
            }
        }
        /// <summary>
        /// 修改发货通知明细的包装规则
        /// </summary>
        /// <param name="model"></param>
        /// <exception cref="BusinessLogicException"></exception>
        public void ModifyAsnDeliveryDetail(AsnDeliveryDetailViewModel model)
        {
            // The row is located by ASN number plus line number. The model supplies the new rule
            // id and, optionally, the detail id.
            var existModel = DbContext.QueryFacade.QueryDomainByWhere<AsnDeliveryDetail>(p => p.AsnNo == model.AsnNo && p.LineNo == model.LineNo);
            var oriPackRule = model.ItemPackageRuleId; 
            // A non-zero rule id selects that rule's default detail, or else its first detail. If
            // the rule has no details, the detail id already on the model is kept.
            if (oriPackRule != 0)
            {
                var pDetail = QueryDomainListByWhere<ItemPackageRuleDetail>(p => p.ItemPackageRuleId == oriPackRule && p.IsDefault == true).FirstOrDefault();
                if (pDetail == default) pDetail = QueryDomainListByWhere<ItemPackageRuleDetail>(p => p.ItemPackageRuleId == oriPackRule).FirstOrDefault();
                if (pDetail != default) model.ItemPackageRuleDetailId = pDetail.Id;
            }
            existModel.ItemPackageRuleDetailId = model.ItemPackageRuleDetailId;
            existModel.ItemPackageRuleId = model.ItemPackageRuleId;
            DbContext.BeginTransaction();
            UpdateDomain(existModel);
            DbContext.CommitTransaction();
        }
        /// <summary>
        /// 根据条件查询发货通知单明细
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public EntityList<AsnDeliveryDetailNoBillViewModel> QueryAsnNoBillDetailsByCriteria(AsnDeliveryDetailNoBillCriteria criteria)
        {
            var rst = new EntityList<AsnDeliveryDetailNoBillViewModel>();
            // Item mode: when item ids or codes are given, one row is returned per matching item
            // and the criteria's other filters are ignored. Ids and codes combine with AND when
            // both are present.
            if (!criteria.ItemIds.IsEmpty() || !criteria.ItemCodes.IsEmpty())
            {
                Expression<Func<CYVIVO.Items.Item, bool>> itemWhere = p => true;
                if (!criteria.ItemCodes.IsEmpty()) itemWhere = itemWhere.And(p => criteria.ItemCodes.Contains(p.Code));
                if (!criteria.ItemIds.IsEmpty()) itemWhere = itemWhere.And(p => criteria.ItemIds.Contains(p.Id));
                var items = Facade.Domain.QueryDomainListEntityByWhere(itemWhere);
                // Only system package rules (IsSys) are used, keyed by item. ToDictionary throws
                // if two such rules share an ItemId.
                var packDic = Facade.Domain.QueryDomainList<ItemPackageRule>().Where(p => p.IsSys == true).ToDictionary(p => p.ItemId);
                var masterDtls = Facade.Domain.QueryDomainList<ItemPackageRuleDetail>();
                if (items.IsNotEmpty())
                {
                    items.ForEach(p =>
                    {
                        var model = new AsnDeliveryDetailNoBillViewModel();
                        SetItemModel(p, model);
                        if (packDic.ContainsKey(p.Id))
                        {
                            model.ItemPackageRuleId = packDic[p.Id].Id;
                            model.ItemPackageRuleName = packDic[p.Id].Name;
                            // The first detail of the item's system rule supplies the package unit
                            // and quantity. A missing detail or a non-positive quantity yields
                            // detail id 0 and pack quantity 0.
                            var packdtl = masterDtls.FirstOrDefault(a => a.ItemPackageRuleId == model.ItemPackageRuleId);
                            model.ItemPackageRuleDetailId = packdtl?.Id ?? 0;
                            model.PackageUnitName = packdtl?.PackageUnitName;
                            model.ItemPackQty = (packdtl?.Qty ?? 0) <= 0 ? decimal.Zero : packdtl.Qty;
                        }
                        rst.Add(model);
                    });
                }
                return rst;
            }

            // Outside item mode, only the "SO" document type returns data. Purchase order lines
            // are chosen by order number and, when AsnLineNos is given, by matching their LineNo.
            if (criteria.DocType != "SO") return rst;
            var poDtls = Facade.Domain.QueryDomainListByWhere<PurchaseOrderDetail>(p => criteria.PoNos.Contains(p.OrderNo));
            if (poDtls.IsEmpty()) return rst;
            if (criteria.AsnLineNos.IsNotEmpty())
            {
                poDtls = poDtls.Where(p => criteria.AsnLineNos.Contains(p.LineNo)).ToList();
                if (poDtls.IsEmpty()) return rst;
            }

            var poDtlIds = poDtls.Select(p => p.Id).ToList();
            // This loads all delivery rows and filters them in memory to those linked to the
            // chosen purchase order lines.
            var deliveryDtls = DbContext.QueryFacade.QueryDomainList<AsnDeliveryDetail>().Where(p => p.PurchaseOrderDetailId.HasValue && poDtlIds.Contains(p.PurchaseOrderDetailId.Value)).ToList();
            var asnIds = deliveryDtls.Select(p => p.AsnId).ToList();
            var asnDtls = QueryDomainList<AsnDetail>().Where(p => asnIds.Contains(p.Id)).ToList();
            var existAsnNos = asnDtls.Select(p => p.AsnNo).ToList();
            // Rows count only if their AsnNo belongs to a notice found through their AsnId. They
            // are grouped by order number, order line and extended-property name, with ExpectQty
            // summed and other fields taken from the first row. For example, two rows of 5 and 7
            // on one order line give 12.
            deliveryDtls.Where(p => existAsnNos.Contains(p.AsnNo))
                .GroupBy(p => new { p.OrderNo, p.OrderLineNo, p.ItemExtPropName })
                .ToList()
                .ForEach(a =>
                {
                    var first = a.First();
                    var model = new AsnDeliveryDetailNoBillViewModel()
                    {
                        ItemCode = first.ItemCode,
                        ItemName = first.ItemName,
                        ItemId = first.ItemId,
                        ItemManagerName = first.ItemManagerName,
                        ItemSpec = first.ItemSpecificationModel,
                        UnitName = first.ItemUnitName,
                        Type = first.ItemType,
                        CreateDate = first.CreateDate,
                        CreateByName = first.CreateByName,
                        UpdateDate = first.UpdateDate,
                        UpdateByName = first.UpdateByName,
                        ExpectQty = a.Sum(f => f.ExpectQty),
                        ItemEnableExtendProperty = first.ItemEnableExtendProperty,
                        ItemExtPropName = a.Key.ItemExtPropName,
                        ItemExtProp = first.ItemExtProp,
                        OrderNo = a.Key.OrderNo,
                        OrderLineNo = a.Key.OrderLineNo,
                        ItemPackQty = first.ItemPackQty,
                        ItemPackageRuleId = first.ItemPackageRuleId,
                        ItemPackageRuleDetailId = first.ItemPackageRuleDetailId,
                        ItemPackageRuleName = first.ItemPackRuleName,
                        PackageUnitName = first.PackageUnitName,
                        LotAtt08 = first.LotAtt08,
                        Remark = first.Remark
                    };
                    rst.Add(model);
                });
            return rst;
        }

        /// <summary>
        /// 新增发货通知明细（要货）
        /// </summary>
        /// <param name="models"></param>
        public async Task ReplenishmentAsnDeliveryDetailAsync(List<AsnDeliveryDetailViewModel> models)
        {
            //对前端的修改字段进行保存
            var asnNos = models.Select(p => p.AsnNo).Distinct().ToList();
            var asnDetails = QueryDomainListByWhere<AsnDetail>(p => asnNos.Contains(p.AsnNo));
            // The work order is found by the first model's OrderNo, or failing that by the first
            // matched notice's OrderNo. Its BOM supplies the attached-material item ids.
            var workOrder = QueryDomainByWhere<CYVIVO.MES.WorkOrders.WorkOrder>(p => p.WorkOrderNo == models.FirstOrDefault().OrderNo)
                ?? QueryDomainByWhere<CYVIVO.MES.WorkOrders.WorkOrder>(p => p.WorkOrderNo == asnDetails.FirstOrDefault().OrderNo);
            var workOrderBoms = QueryDomainListByWhere<CYVIVO.MES.WorkOrders.WorkOrderBom>(p => p.WorkOrderId == workOrder.Id);
            var attachedItemIds = workOrderBoms.Where(t => t.FmaterialType == CYVIVO.MES.WorkOrders.FMaterialTypeEnum.AttachedMat).Select(t => t.ItemId).ToList();

            int lineNo = 0;
            foreach (var p in models)
            {
                lineNo++;
                // The notice is matched through the model's incoming LineNo, read as a delivery
                // line number. This must happen before LineNo is overwritten with the new sequence
                // below.
                var asnDetail = asnDetails.Where(a => a.DeliveryLineNo == p.LineNo).FirstOrDefault();
                p.AsnId = asnDetail.Id;
                p.LineNo = lineNo.ToString("000");
                p.ActualQty = p.ExpectQty;
                // Items that are attached materials in the work order BOM get Factor 2. Other
                // models keep the factor they arrived with.
                if (attachedItemIds.Contains(p.ItemId))
                    p.Factor = 2m;
            };
            // Models are saved with add-or-update rather than insert, so existing rows may be
            // overwritten. An empty list skips the call.
            if (models.IsNotEmpty()) await AddOrUpdateDomainListAsync(models);
        }
    }
}
