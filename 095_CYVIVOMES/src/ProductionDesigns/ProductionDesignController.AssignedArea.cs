/*
 * Saves work-order detail rows that split one production volume's width among work orders, and
 * updates the areas assigned to those work orders. Rows on a volume that already has a production
 * note are rejected before the "MES" transaction scope opens. Inside the scope, row widths must be
 * positive and add up exactly to the volume width. The lawn work orders are then pointed at the
 * volume's design and the rows are saved. Every detail row of each affected work order is then
 * re-read to total its area, to check it against the order quantity, to write the rounded total
 * and to set or clear the tail flag, before UpdateProductionVolume runs.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Services;
using CYVIVO.Utils;

using CYVIVO.MES.ProductionVolumes;
using CYVIVO.Items.Items;
using CYVIVO.Items.Items.Enums;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MES.LawnWorkOrders;
using CYVIVO.Warehouses.Warehouses;
using CYVIVO.SO.SaleOrders;


namespace CYVIVO.MES.ProductionDesigns
{

	public partial class ProductionDesignController : DomainController
	{
        public virtual void UpdateWorkerAssignedArea(EntityList<ProductionWorkOrderDtl> dtls)
        {
            // Returning on an empty list also keeps FirstOrDefault below from yielding null.
            if (dtls.Count <= 0)
            {
                return;
            }
            // Only Modified rows are checked against the production note; new and deleted rows
            // skip this check.
            List<ProductionWorkOrderDtl> modifiedDtls = dtls.Where(p => p.PersistenceStatus == PersistenceStatus.Modified).ToList();
            if (modifiedDtls.Count > 0)
            {
                List<double> productionVolumeIdList = modifiedDtls.Select(p => p.ProductionVolumeId).ToList();
                EntityList<ProductionVolume> productionVolumeList = this.Query<ProductionVolume>().Where(p => productionVolumeIdList.Contains(p.Id)).ToList();
                foreach (var productionVolume in productionVolumeList)
                {
                    // One volume with a positive ProductionNoteId is enough to stop the whole
                    // save.
                    if (productionVolume.ProductionNoteId > 0)
                    {
                        throw new Domain.Validation.ValidationException("卷号段[{0}]已创建生产通知单，不允许修改[工单信息]".L10nFormat(productionVolume.VolumeNo));
                    }
                }
            }

            List<double> unchangedDtlIds = new List<double>();
            // These Unchanged or Deleted ids are left out of the write-back pass below but still
            // go through the first over-allocation check.
            unchangedDtlIds = dtls.Where(p => p.PersistenceStatus == PersistenceStatus.Unchanged || p.PersistenceStatus == PersistenceStatus.Deleted).ToList().Select(p => p.Id).Distinct().ToList();
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                // The volume and its design are taken from the first row only, and every row's
                // width is summed against this one volume.
                ProductionVolume productionVolume = dtls.FirstOrDefault().ProductionVolume;

                ProductionDesign productionDesign = productionVolume.ProductionDesign;
                if (productionDesign == null)
                    throw new Domain.Validation.ValidationException("数据异常，卷号段【{0}】的生产设计为空。".L10nFormat(productionVolume.VolumeNo));
                //先验证卷号段的面积与工单的总面积
                if (productionVolume.Width <= 0)//校验卷号段的幅宽
                    throw new Domain.Validation.ValidationException("卷号段【{0}】的幅宽应该大于零".L10nFormat(productionVolume.VolumeNo));
                decimal a1 = productionVolume.Width;
                if (dtls.Any(p => p.Width <= 0))
                    throw new Domain.Validation.ValidationException("工单信息的幅宽应该大于零".L10N());
                // Widths must match exactly: a volume width of 4 with rows of 1.5 and 2.5 passes,
                // while 1.5 and 2 throws.
                decimal a2 = dtls.Sum(m => m.Width);
                if (a1 != a2)
                    throw new Domain.Validation.ValidationException("工单幅宽总和与卷号段幅宽不相等".L10N());

                List<double> workOrderIds = dtls.Select(m => m.WorkOrderId).Distinct().ToList();
                var workOrders = workOrderIds.SplitContains(splitWoIds =>
                {
                    return this.Query<LawnWorkOrder>()
                    .Where(m => splitWoIds.Contains(m.Id)).ToList();
                });
                // Each loaded lawn work order gets the volume's ProductionDesignId through a
                // direct update before the rows are saved.
                workOrders.ForEach(m => {
                    DB.Update<LawnWorkOrder>().Where(p => p.Id == m.Id).Set(p => p.ProductionDesignId, productionVolume.ProductionDesignId).Execute();
                });
                // Saving happens before the queries below, so they read these rows' stored areas
                // together with the other rows of the same work orders.
                RepositoryFactory.Save(dtls);
                //更新工单已分配的面积
                List<double> dtlIds = dtls.Select(p => p.Id).ToList();
                #region 计算工单的已分配面积
                //更新被操作的工单
                List<double> updateProductionWorkOrderDtls = new List<double>();
                // The second list keeps every id, while the first keeps only rows that are neither
                // Unchanged nor Deleted.
                List<double> updateProductionWorkOrderDtls2 = new List<double>();
                foreach (var dtlId in dtlIds)
                {
                    if (!unchangedDtlIds.Contains(dtlId))
                        updateProductionWorkOrderDtls.Add(dtlId);
                    updateProductionWorkOrderDtls2.Add(dtlId);
                }

                //再判断工单的完成量 <= 订单量
                var prodDtls = Query<ProductionWorkOrderDtl>().Where(p => updateProductionWorkOrderDtls2.Contains(p.Id))
                    .ToList(null, new EagerLoadOptions().LoadWithViewProperty().LoadWith(ProductionWorkOrderDtl.WorkOrderProperty));
                List<double> workOrderIds2 = prodDtls.Select(p => p.WorkOrderId).Distinct().ToList();
                // All detail rows of each work order are loaded, not only those passed in, so the
                // total covers the whole work order.
                var allProdDtls = Query<ProductionWorkOrderDtl>().Where(p => workOrderIds2.Contains(p.WorkOrderId))
                    .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                foreach (var dtl in prodDtls)
                {
                    double workId = dtl.WorkOrderId;
                    var d = allProdDtls.Where(p => p.WorkOrderId == workId).ToList();
                    decimal totArea = 0;
                    if (d.Count > 0)
                        totArea = d.Sum(p => p.Area);
                    decimal total = dtl.OrderArea;
                    // The reference quantity is the row's OrderArea, unless the design is not a
                    // reproduction and the volume type is not 建筑垃圾再生使用; then the sale order line
                    // quantity is used.
                    if (productionDesign.IsReproduction == IBoolean.False && !(productionVolume.GrassVolumeType == GrassVolumeType.建筑垃圾再生使用))
                    {
                        total = AppRuntime.Service.Resolve<SaleOrderController>().GetSaleOrderDetialQty(dtl.WorkOrder.SaleOrderNo, dtl.WorkOrder.SaleOrderLineNo);
                    }
                    if (total == 0)
                        throw new Domain.Validation.ValidationException("销售订单[{0}]行号[{1}]的订单数量为0，请确认。".L10nFormat(dtl.WorkOrder.SaleOrderNo, dtl.WorkOrder.SaleOrderLineNo));
                    decimal q = totArea - total;
                    // Up to 1 of over-allocation is allowed: against a quantity of 100, a total of
                    // 100.8 passes and 101.2 throws.
                    if (q > 1)
                        throw new Domain.Validation.ValidationException("工单[{0}]的【已分配面积】-【订单面积】不能大于1".L10nFormat(dtl.WorkOrderNo));
                }

                // The second pass repeats the check for changed rows only and is the only pass
                // that writes AssignedArea and IsTail.
                var newProdDtls = Query<ProductionWorkOrderDtl>().Where(p => updateProductionWorkOrderDtls.Contains(p.Id))
                    .ToList(null, new EagerLoadOptions().LoadWithViewProperty().LoadWith(ProductionWorkOrderDtl.WorkOrderProperty));
                workOrderIds2 = newProdDtls.Select(p => p.WorkOrderId).Distinct().ToList();
                var allProdDtls2 = Query<ProductionWorkOrderDtl>().Where(p => workOrderIds2.Contains(p.WorkOrderId))
                    .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                foreach (var dtl in newProdDtls)
                {
                    double workOrderId = dtl.WorkOrderId;
                    var dtls2 = allProdDtls2.Where(p => p.WorkOrderId == workOrderId).ToList();
                    decimal totArea = 0;
                    if (dtls2.Count > 0)
                        totArea = dtls2.Sum(p => p.Area);
                    decimal t = dtl.OrderArea;
                    if (productionDesign.IsReproduction == IBoolean.False && !(productionVolume.GrassVolumeType == GrassVolumeType.建筑垃圾再生使用))
                    {
                        t = AppRuntime.Service.Resolve<SaleOrderController>().GetSaleOrderDetialQty(dtl.WorkOrder.SaleOrderNo, dtl.WorkOrder.SaleOrderLineNo);
                    }
                    if (t == 0)
                        throw new Domain.Validation.ValidationException("销售订单[{0}]行号[{1}]的订单数量为0，请确认。".L10nFormat(dtl.WorkOrder.SaleOrderNo, dtl.WorkOrder.SaleOrderLineNo));
                    decimal q = totArea - t;
                    if (q > 1)
                        throw new Domain.Validation.ValidationException("工单[{0}]的【已分配面积】-【订单面积】不能大于1".L10nFormat(dtl.WorkOrderNo));
                    //判断是否足尾
                    bool moveFoot = false;
                    decimal mf = Math.Abs(t - totArea);
                    // Above a quantity of 1, the row becomes a tail candidate when the total is
                    // within 1 of it. For example, 100 against 99.4 differs by 0.6.
                    if (mf < 1 && t > 1)
                        moveFoot = true;

                    //判断订单数是否小于1，则当分配面积超过订单数减0.001时就是足尾
                    if (t < 1)
                    {
                        // Below 1 the margin shrinks to 0.001. With 0.5 ordered and 0.499
                        // assigned, 0.5 - 0.499 - 0.001 = 0, so the row counts as a tail.
                        decimal v = t - totArea;
                        v -= 0.001m;
                        if (v <= 0)
                        {
                            moveFoot = true;
                        }
                    }
                    //写入工单完成量
                    totArea = Math.Round(totArea, 3);
                    DB.Update<WorkOrder>().Set(p => p.AssignedArea, totArea).Where(p => p.Id == workOrderId).Execute();
                    // A row is flagged as the tail only when no other detail row of the same work order
                    // already has IsTail. Otherwise this row's flag is cleared.
                    var prodWorkOrderDtl = dtls2.Where(p => p.IsTail && p.Id != dtl.Id).FirstOrDefault();
                    // The flag is written in both branches, so a row that no longer qualifies is
                    // reset to false.
                    if (moveFoot && prodWorkOrderDtl == null)
                    {
                        DB.Update<ProductionWorkOrderDtl>().Set(p => p.IsTail, true).Where(p => p.Id == dtl.Id).Execute();
                    }
                    else
                    {
                        DB.Update<ProductionWorkOrderDtl>().Set(p => p.IsTail, false).Where(p => p.Id == dtl.Id).Execute();
                    }
                }

                #endregion

                // This runs after all detail and work-order writes, still inside the scope.
                UpdateProductionVolume(productionVolume.Id);
                // This line is reached only when no check above has thrown.
                scope.Complete();
            }
        }
    }
}
