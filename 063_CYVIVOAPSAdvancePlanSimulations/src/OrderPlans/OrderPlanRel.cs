/*
 * Builds predecessor and successor links between order plans by filling each plan's PreOrderPlans
 * and PostOrderPlans dictionaries, which are keyed by ProductRelation. GenerateRel first clears
 * every plan's links, then chains PoTech plans to the plans whose OrderId matches their
 * NextProcessTechOrderId, and finally lifts those tech-level links to the PO plans. The PO pass
 * reads the tech links, so it must run after the tech pass. All links are written into the shared
 * plan objects, so later code sees them through the plans themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.AdvancePlan.Simulations.OrderPlans
{
    public class OrderPlanRel
    {

        /// <summary>
        /// The list is kept by reference, so GenerateRel changes the caller's plan objects rather
        /// than copies.
        /// </summary>
        protected List<CYVIVO.APS.Common.AdvancePlans.OrderPlan> OrderPlanList { get; set; }

        public OrderPlanRel(List<CYVIVO.APS.Common.AdvancePlans.OrderPlan> orderPlanList)
        {
            OrderPlanList = orderPlanList;
        }

        /// <summary>
        /// Rebuilds every relation from scratch each time it is called.
        /// </summary>
        public void GenerateRel()
        {
            // 先清空之前的關係
            foreach(var op in OrderPlanList)
            {
                // Without this clear, links from an earlier run would stay, because the later
                // Contains checks only stop exact duplicates.
                op.PreOrderPlans.Clear();
                op.PostOrderPlans.Clear();
            }

            // PoTechSetup
            var lstPoTechOrderPlan = OrderPlanList.Where(p => p.OrderPlanType == CYVIVO.APS.Common.AdvancePlans.OrderPlanType.PoTech).ToList();        // 要製做關係的 Po Tech 工單
            // Several tech plans may share one OrderId, so each key maps to a list and a plan can
            // link to all of them at once.
            var dicPoTechOrder = lstPoTechOrderPlan.GroupBy(p => p.OrderId).ToDictionary(p => p.Key, p => p.ToList());                              // 用過站 ID 當 key 方便建資料
            foreach (var op in lstPoTechOrderPlan)
            {
                AddPoTechOrderPlanRelation(op, dicPoTechOrder);
            }

            // PoOrder -> PoTech
            var lstPoOrderPlan = OrderPlanList.Where(p => p.OrderPlanType == CYVIVO.APS.Common.AdvancePlans.OrderPlanType.PO).ToList();          // 要製做關係的 PO 工單
            // ToDictionary throws if two PO plans share a ProductOrderId, so each PO plan must
            // have a unique one.
            var dicPoOrderPlans = lstPoOrderPlan.ToDictionary(p => p.ProductOrderId);                                                                       // 用來查 po 工單
            var dicPoOrder = lstPoTechOrderPlan.GroupBy(p => p.ProductOrderId).ToDictionary(p => p.Key, p => p.ToList());                           // 用 Po ID 來建立 Po Tech 工單的字典
            foreach (var op in lstPoOrderPlan)
            {
                // Reads the PoTech Pre/Post links built above, so it would find nothing if run
                // before the tech pass.
                AddPoOrderPlanRelation(op, dicPoOrder, dicPoOrderPlans);
            }
        }

        
        /// <summary>
        /// 將工單建立關係
        /// </summary>
        private void AddPoTechOrderPlanRelation(CYVIVO.APS.Common.AdvancePlans.OrderPlan currOP, Dictionary<double, List<CYVIVO.APS.Common.AdvancePlans.OrderPlan>> dicPoTechOrder)
        {
            // 有下一站工單則串接
            if (currOP.NextProcessTechOrderId.HasValue)
            {
                List<CYVIVO.APS.Common.AdvancePlans.OrderPlan> lstOrderPlan;

                // If no tech plan has that OrderId, currOP gets no successor.
                if (dicPoTechOrder.TryGetValue(currOP.NextProcessTechOrderId.Value, out lstOrderPlan))
                {          // 下一站為空表示下游是 Po
                    List<CYVIVO.APS.Common.AdvancePlans.OrderPlan> lstPostOrderPlan;

                    // 做下一站關係
                    if (!currOP.PostOrderPlans.TryGetValue(currOP.ProductRelation.Value, out lstPostOrderPlan))
                    {
                        lstPostOrderPlan = new List<CYVIVO.APS.Common.AdvancePlans.OrderPlan>();
                        currOP.PostOrderPlans[currOP.ProductRelation.Value] = lstPostOrderPlan;
                    }

                    // 做上一站關係
                    foreach (var o in lstOrderPlan)
                    {
                        // The Contains checks keep the lists free of repeats when the same pair is
                        // met again.
                        if (!lstPostOrderPlan.Contains(o)) lstPostOrderPlan.Add(o);


                        List<CYVIVO.APS.Common.AdvancePlans.OrderPlan> lstPreOrderPlan;
                        if (!o.PreOrderPlans.TryGetValue(currOP.ProductRelation.Value, out lstPreOrderPlan))
                        {
                            lstPreOrderPlan = new List<CYVIVO.APS.Common.AdvancePlans.OrderPlan>();
                            o.PreOrderPlans[currOP.ProductRelation.Value] = lstPreOrderPlan;
                        }
                        if (!lstPreOrderPlan.Contains(currOP)) lstPreOrderPlan.Add(currOP);
                    }
                }
            }
        }

        /// <summary>
        /// 加入同一張 Po 工單前後加工順序工單
        /// </summary>
        private void AddPoOrderPlanRelation(CYVIVO.APS.Common.AdvancePlans.OrderPlan currOP,
                                            Dictionary<double, List<CYVIVO.APS.Common.AdvancePlans.OrderPlan>> dicPoOrder,
                                            Dictionary<double, CYVIVO.APS.Common.AdvancePlans.OrderPlan> dicPoOrderPlans)
        {
            List<CYVIVO.APS.Common.AdvancePlans.OrderPlan> lstOP = null;            // 找相同 Id 所有工單
            // A PO plan with no tech plans under its ProductOrderId gets no links.
            if (!dicPoOrder.TryGetValue(currOP.ProductOrderId, out lstOP))
            {
                return;
            }

            // 做關係前要先透過特性，找到此工單 Po 近 1 階的 PO 工單
            var currPoOrderId = currOP.ProductOrderId;
            foreach (var subOp in lstOP)
            {
                foreach (var pairPreOrderPlans in subOp.PreOrderPlans)
                {
                    // Only links that cross into a different PO count; links between steps of the
                    // same PO are skipped.
                    var relPoOrderIds = pairPreOrderPlans.Value.Where(p => p.ProductOrderId != currPoOrderId)
                                                               .Select(p => p.ProductOrderId).Distinct().ToList();

                    foreach (var poId in relPoOrderIds)
                    {
                        CYVIVO.APS.Common.AdvancePlans.OrderPlan poReal = null;
                        // A related PO id with no PO plan of its own is skipped.
                        if (!dicPoOrderPlans.TryGetValue(poId, out poReal)) continue;

                        // 抓特性，將工單塞進去此特性 List
                        List<CYVIVO.APS.Common.AdvancePlans.OrderPlan> subPostOrderPlan = null;
                        // Example: tech plan A (PO 10) precedes B (PO 20) under relation R; when
                        // P20 is processed, B.Pre[R] holds A, so P10.PostOrderPlans[R] gains P20.
                        SetDefaultDictionary(poReal.PostOrderPlans, pairPreOrderPlans.Key, out subPostOrderPlan);
                        if (!subPostOrderPlan.Contains(currOP))
                        {
                            subPostOrderPlan.Add(currOP);
                        }
                    }
                }

                foreach (var pairPostOrderPlans in subOp.PostOrderPlans)
                {
                    var relPoOrderIds = pairPostOrderPlans.Value.Where(p => p.ProductOrderId != currPoOrderId)
                                                                 .Select(p => p.ProductOrderId).Distinct().ToList();

                    foreach (var poId in relPoOrderIds)
                    {
                        CYVIVO.APS.Common.AdvancePlans.OrderPlan poReal = null;
                        if (!dicPoOrderPlans.TryGetValue(poId, out poReal)) continue;

                        // 抓特性，將工單塞進去此特性 List
                        List<CYVIVO.APS.Common.AdvancePlans.OrderPlan> subPreOrderPlan = null;
                        // Mirror of the loop above: in the same example, processing P10 sees
                        // A.Post[R] holding B and adds P10 to P20.PreOrderPlans[R].
                        SetDefaultDictionary(poReal.PreOrderPlans, pairPostOrderPlans.Key, out subPreOrderPlan);
                        if (!subPreOrderPlan.Contains(currOP))
                        {
                            subPreOrderPlan.Add(currOP);
                        }
                    }
                }
            }
        }

        private void SetDefaultDictionary(Dictionary<CYVIVO.APS.Common.Schedulings.ProductRelation, List<CYVIVO.APS.Common.AdvancePlans.OrderPlan>> dicData,
                                          CYVIVO.APS.Common.Schedulings.ProductRelation key,
                                          out List<CYVIVO.APS.Common.AdvancePlans.OrderPlan> data)
        {
            // Returns the list under key, creating and storing an empty one first if missing, so
            // callers can always add to it.
            if (!dicData.TryGetValue(key, out data))
            {
                data = new List<CYVIVO.APS.Common.AdvancePlans.OrderPlan>();
                dicData[key] = data;
            }
        }
    }
}
