/*
 * Builds the list of work-order detail rows for one production volume. It starts from the volume's
 * production design, picks the SAP order types allowed by its production type, and queries
 * matching non-cancelled lawn work orders by contract number and line numbers. Each order is
 * paired with an existing detail row for the volume, or with a new one. Product, area, quantity
 * and deposit-paid scheduling values are copied onto the row. The rows are returned without being
 * saved.
 */
using LawnWorkOrderState = CYVIVO.Core.WorkOrders.WorkOrderState;
using System;
using System.Linq;
using CYVIVO.Domain;
using System.Collections.Generic;
using CYVIVO.MES.ProductionSchedulings;
using CYVIVO.MES.ProductionVolumes;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MES.LawnWorkOrders;
using CYVIVO.Core.Items;
using CYVIVO.LogData;
using CYVIVO.Core.Lib;
using CYVIVO.Domain.Validation;
using Newtonsoft.Json;

namespace CYVIVO.MES.ProductionDesigns
{
    public partial class ProductionDesignController : DomainController
    {
        /// <summary>
        /// Throws a validation error if the volume id is not found or no work order matches. The
        /// result has exactly one row per matched work order.
        /// </summary>
        public virtual EntityList<ProductionWorkOrderDtl> GetProductionWorkOrderDtl(double id)
        {
            var productionVolume = RF.GetById<ProductionVolume>(id);
            if (productionVolume == null)
                throw new ValidationException("数据异常，找不到卷号段".L10N());
            // Only the design's production type decides which SAP order types are accepted: one
            // type each for reproduction and rework, three for any other value.
            List<string> sapOrderTypes;
            //复产
            if (productionVolume.ProductionDesign.IsReproduction == ProductionType.Reproduction)
            {
                sapOrderTypes = new List<string> { "ZP07" };
            }
            //返工
            else if (productionVolume.ProductionDesign.IsReproduction == ProductionType.Rework)
            {
                sapOrderTypes = new List<string> { "ZP09" };
            }
            else
            {
                sapOrderTypes = new List<string> { "ZP01", "ZP02", "ZP04" };
            }
            // A value such as "10/20" gives the lines "10" and "20", and each is compared exactly
            // with SaleOrderLineNo.
            var lines = productionVolume.ContractLineNo.Split('/');
            // Eager-loads the product so the loop can read code, name, color and model without
            // lazy loads.
            var workOrderLoadOptions = new EagerLoadOptions().LoadWithViewProperty();
            workOrderLoadOptions.LoadWith(WorkOrder.ProductProperty);
            var lawnWorkOrders = Query<LawnWorkOrder>().Where(m => m.Product.MrpPerson == "A02").Where(p => p.SaleOrderNo == productionVolume.ProductionDesign.ContractNo && lines.Contains(p.SaleOrderLineNo))
            .Where(p => sapOrderTypes.Contains(p.SapOrderType))
            .Where(p => p.State != LawnWorkOrderState.Cancel)
            .ToList(null, workOrderLoadOptions);
            if (!lawnWorkOrders.Any())
                throw new ValidationException("卷号段{0}获取工单失败".L10nFormat(productionVolume.VolumeNo));

            // Existing rows for this volume are reused by WorkOrderId. Stored rows whose work
            // order no longer matches are left out of the result but are not deleted.
            var oldWorkOrderDtls = Query<ProductionWorkOrderDtl>().Where(p => p.ProductionVolumeId == productionVolume.Id).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            var list = new EntityList<ProductionWorkOrderDtl>();
            foreach (var wo in lawnWorkOrders)
            {
                // If several stored rows share a work order, only the first is updated and
                // returned.
                var dtl = oldWorkOrderDtls.Where(p => p.WorkOrderId == wo.Id).FirstOrDefault();
                if (dtl == null)
                {
                    dtl = new ProductionWorkOrderDtl();
                    dtl.PersistenceStatus = PersistenceStatus.New;
                }
                dtl.WorkOrderId = wo.Id;
                dtl.WorkOrder = wo;
                dtl.LoadProperty(ProductionWorkOrderDtl.WorkOrderNoProperty, wo.No);
                dtl.LoadProperty(ProductionWorkOrderDtl.ColorProperty, wo.Product.Color);
                dtl.LoadProperty(ProductionWorkOrderDtl.ProductCodeViewProperty, wo.Product.Code);
                dtl.LoadProperty(ProductionWorkOrderDtl.ProductNameViewProperty, wo.Product.Name);
                dtl.LoadProperty(ProductionWorkOrderDtl.ProductionVolumeProperty, productionVolume);
                dtl.LoadProperty(ProductionWorkOrderDtl.ProductTypeProperty, wo.Product.ProductType);
                dtl.LoadProperty(ProductionWorkOrderDtl.LawnModelProperty, wo.Product.SpecificationModel);
                dtl.LoadProperty(ProductionWorkOrderDtl.AssignedAreaProperty, wo.AssignedArea);
                // Both dates are set to now on every call, on reused rows as well as new ones.
                dtl.LoadProperty(ProductionWorkOrderDtl.CreateDateProperty, DateTime.Now);
                dtl.LoadProperty(ProductionWorkOrderDtl.UpdateDateProperty, DateTime.Now);
                dtl.LoadProperty(ProductionWorkOrderDtl.PlanQtyProperty, wo.PlanQty);

                dtl.LoadProperty(ProductionWorkOrderDtl.OrderAreaProperty, wo.PlanQty);
                // The volume width goes to the row only when a single work order matches. With two
                // or more orders each row gets 0.
                dtl.Width = lawnWorkOrders.Count() == 1 ? productionVolume.Width : 0;
                // One query runs per work order. If no deposit-paid schedule exists, the plan
                // dates, overproduction number and sort index stay as stored, or stay at their
                // defaults on a new row.
                var scheduling = Query<Scheduling>().Where(p => p.OrderNo == wo.No && p.BillState == BillState.DepositPaid).FirstOrDefault();
                if (scheduling != null)
                {
                    dtl.LoadProperty(ProductionWorkOrderDtl.StartPlanDateProperty, scheduling.StartPlanDate);
                    dtl.LoadProperty(ProductionWorkOrderDtl.EndPlanDateProperty, scheduling.EndPlanDate);
                    dtl.LoadProperty(ProductionWorkOrderDtl.OverProductionNoProperty, scheduling.OverProductionNo);
                    dtl.LoadProperty(ProductionWorkOrderDtl.SortIndexProperty, scheduling.SortIndex);
                }
                dtl.ProductionVolume = productionVolume;
                dtl.ProductionVolumeId = productionVolume.Id;
                // After the assignments above, reused rows are set to Original while new rows stay
                // New.
                if (dtl.PersistenceStatus != PersistenceStatus.New && dtl.PersistenceStatus != PersistenceStatus.Deleted)
                {
                    dtl.PersistenceStatus = PersistenceStatus.Original;
                }
                list.Add(dtl);
            }
            return list;
        }
      }
    }
