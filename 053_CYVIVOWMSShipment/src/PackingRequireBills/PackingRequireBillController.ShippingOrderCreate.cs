/*
 * Marks the chosen packing requirement bills as having shipping orders by finding their inner
 * packing plans, totalling planned quantities per shipping notice plan, and updating those plans
 * and their normal-product parent plans inside one WMS transaction. The prepared ids, including
 * parents, and the bill-number map are then passed to
 * ShippingNoticePlanController.CreateSoByShippingNoticePlans. Finally the bills are flagged
 * IsCreateSo. Nothing is saved before the loop ends, so a validation exception leaves the database
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO;
using CYVIVO.Core;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Rbac;
using CYVIVO.Rbac.Users.ViewModels;
using CYVIVO.Warehouses;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System.Data;
using System.IO;
using System.Web;
using CYVIVO.Domain.Serialization;
using CYVIVO.WMS.Shipment.InterPackingPlans;
using CYVIVO.WMS.Shipment.TailBoxs;
using CYVIVO.ShipPlan;
using CYVIVO.ShipPlan.DeliveryPlans;
using NPOI.SS.Util;
using CYVIVO.CSM;
using CYVIVO.Items;
using CYVIVO.Elec.EventMessages;
using CYVIVO.Packages;
using CYVIVO.WMS.Shipment.PackingRequireBills.ViewModels;
using NPOI.SS.Formula.Functions;


namespace CYVIVO.WMS.Shipment.PackingRequireBills
{
    public partial class PackingRequireBillController : DomainController
    {

        /// <summary>
        /// 创建发运单
        /// </summary>
        /// <param name="ids"></param>
        public virtual void CreateShippingOrder(List<double> ids)
        {
            // Each selected bill gives one inner packing plan number; ids that match no bill
            // simply give an empty list.
            var cartonPackInstructionNos = Query<PackingRequireBill>()
                              .Where(p => ids.Contains(p.Id))
                              .Select(p => p.InterPackingPlanNo).ToList<string>().ToList();
            //获取二层箱计划
            var shippingNoticePlanList = AppRuntime.Service.Resolve<InterPackingPlanController>().GetInterPackingPlanByNos(cartonPackInstructionNos);
            //获取需要创建发运单的下层发货通知单计划Id和数量
            Dictionary<double, decimal> dicShippingNoticePlanIds = shippingNoticePlanList.GroupBy(p => p.ShippingNoticePlanId)
                          .ToDictionary(p => p.Key, s => s.Sum(q => q.Qty));
            //下层发货通知单对应二层箱的装箱需求
            Dictionary<double, List<string>> dicCartonPackInstructionIds = shippingNoticePlanList.GroupBy(p => p.ShippingNoticePlanId)
                         .ToDictionary(p => p.Key, p => p.Select(s => s.PackingRequireBillNo).ToList());

            // A throw before Complete means the scope is disposed uncompleted, so the save, order
            // creation and flag update are all rolled back.
            using (var tran = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                var shippingNoticePlanIds = shippingNoticePlanList.Select(p => p.ShippingNoticePlanId).ToList();
                var checkList = Query<ShippingNoticePlan>().Where(p => shippingNoticePlanIds.Contains(p.Id)).ToList();
                // Only plans of type CartonPackLowLevel take part in the parent lookup below.
                var model = checkList.Where(p => p.ProductType == ProductType.CartonPackLowLevel).ToList();
                //销售发货通知单
                var shippingNoticePlanParentRowIds = model.Select(p => p.FParentRowId).Distinct().ToList();
                // Parents are matched by row id and must be NormalProduct plans.
                var shippingNoticePlanParentList = Query<ShippingNoticePlan>().Where(p => shippingNoticePlanParentRowIds.Contains(p.FRowId) && p.ProductType == ProductType.NormalProduct).ToList();
                // Keying by No plus FRowId means a parent is found only when it shares the child's
                // No; if keys repeat, the first plan is kept.
                var dicShippingNoticePlanParMap = shippingNoticePlanParentList.GroupBy(p => p.No + p.FRowId).ToDictionary(p => p.Key, p => p.First());
                //更改线边欠料计划状态，创建数和销售发货通知单的创建数
                Dictionary<double, ShippingNoticePlan> dicInsertShippingNoticePlanParMap = new Dictionary<double, ShippingNoticePlan>();
                EntityList<ShippingNoticePlan> needUpdateParSn = new EntityList<ShippingNoticePlan>();
                foreach (var shippingNoticePlan in checkList)
                {
                    // This check runs before any plan is saved, so one plan in this status stops
                    // the whole call.
                    if (shippingNoticePlan.ErpStatus == "审核中")
                    {
                        throw new ValidationException("发货计划【{0}】行号【{1}】的ERP状态为【审核中】，不能创建发运单!".L10nFormat(shippingNoticePlan.No, shippingNoticePlan.LineNo));
                    }

                    decimal qty = 0;
                    // CreateQty is the summed inner-plan Qty for this plan; a plan missing from
                    // the sum keeps its existing CreateQty.
                    if (dicShippingNoticePlanIds.TryGetValue(shippingNoticePlan.Id, out qty))
                    {
                      shippingNoticePlan.CreateQty = qty;
                    }

                    if (shippingNoticePlan.ProductType == ProductType.CartonPackLowLevel)
                    {
                      var key = shippingNoticePlan.No + shippingNoticePlan.FParentRowId;
                      ShippingNoticePlan parentData;
                      if (dicShippingNoticePlanParMap.TryGetValue(key, out parentData)) {
                        ShippingNoticePlan series;
                        // Only the first child of a parent sets the parent; later children sharing
                        // it are skipped.
                        if (!dicInsertShippingNoticePlanParMap.TryGetValue(parentData.Id, out series)) {
                          // Scales the parent by the child's ratio, e.g. parent RequireQty 100,
                          // child CreateQty 30 of RequireQty 60 gives 100 × 30 / 60 = 50.
                          parentData.CreateQty = parentData.RequireQty * shippingNoticePlan.CreateQty / shippingNoticePlan.RequireQty;
                          needUpdateParSn.Add(parentData);
                          // Adding the parent id makes the order creation below cover the parent
                          // as well as the child.
                          shippingNoticePlanIds.Add(parentData.Id);
                          dicInsertShippingNoticePlanParMap.Add(parentData.Id, parentData);

                          List<string> tmpPackingRequireBillNos;
                          List<string> parentPackingRequireBillNos;
                          // The parent takes the child's bill-number list only if it has none of
                          // its own.
                          if (dicCartonPackInstructionIds.TryGetValue(shippingNoticePlan.Id, out tmpPackingRequireBillNos) &&
                            !dicCartonPackInstructionIds.TryGetValue(parentData.Id, out parentPackingRequireBillNos))
                          {
                            dicCartonPackInstructionIds.Add(parentData.Id, tmpPackingRequireBillNos);
                          }
                        }
                      }
                    }

                    // Every checked plan is saved, whether or not it had a parent.
                    needUpdateParSn.Add(shippingNoticePlan);
                }

                //添加线边欠料计划
                RepositoryFactory.Save(needUpdateParSn);
                //创建销售发货通知单和发运通知单
                AppRuntime.Service.Resolve<CYVIVO.ShipPlan.ShippingNoticePlanController>().CreateSoByShippingNoticePlans(shippingNoticePlanIds, false, dicCartonPackInstructionIds);
                //更新销售出库单生成状态
                DB.Update<PackingRequireBill>().Set(p => p.IsCreateSo, true).Where(p => ids.Contains(p.Id)).Execute();
                //提交
                tran.Complete();
            }
        }
    }
}
