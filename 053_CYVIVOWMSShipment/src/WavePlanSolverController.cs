/*
 * Chooses a wave of shipping orders with the OR-Tools CP-SAT solver. Each order becomes a 0/1
 * variable whose line count, scaled quantity, weight and volume enter weighted sums, and each item
 * gets a 0/1 variable that any selected order carrying it forces on. WavePlanSolvers builds these
 * variables and expressions, and SetRuleLimitData then adds the order-count and optional range
 * constraints. GetOptimalSolver sets the objective, solves, and filters the result by a redundancy
 * ratio. The model, lists and dictionaries are built once and passed along, so constraints must be
 * added before solving.
 */
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.Packages;
using System;
using System.Collections.Generic;
using System.Linq;
using Google.OrTools.Sat;


namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 波次规划求解
    /// </summary>
    public class WavePlanSolverController : DomainController
    {
        /// <summary>
        /// 获取波次求解-订单包含的品项Id
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="ruleLimit">规则限制</param>
        /// <param name="shippingOrders">需要规划的订单</param>
        /// <returns></returns>
        public virtual List<Double> WavePlanSolvers<T>(BaseWaveLimit ruleLimit, List<ShippingOrder> shippingOrders) where T : BaseWaveLimit, new()
        {
            List<double> WaveShippingOrderIdList = new List<double>();
            CpModel model = new CpModel();
            Dictionary<double, IntVar> dicOrders = new Dictionary<double, IntVar>();//订单-
            List<LinearExpr> itemNumExprs = new List<LinearExpr>();//购物篮最大品项种类的表达式
            List<LinearExpr> lineNoExprs = new List<LinearExpr>();//发货行数求和表达式
            List<LinearExpr> qtyExprs = new List<LinearExpr>();//发货数量求和表达式
            List<LinearExpr> weightExprs = new List<LinearExpr>();//重量求和表达式
            List<LinearExpr> volumeExprs = new List<LinearExpr>();//体积求和表达式
            Dictionary<double, LinearExpr> dicItemCounts = new Dictionary<double, LinearExpr>();//品项计数
            var uniqueItemIds = shippingOrders.SelectMany(p => p.ShippingOrderDetailList.Select(q => q.ItemId).Distinct().ToList()).Distinct().ToList();
            var unqItemIdList = uniqueItemIds.Distinct().ToList();
            IntVar[] selOrders = new IntVar[shippingOrders.Count];//订单变量
            int[] ordLineNo = new int[shippingOrders.Count];//发货行数
            long[] ordTotQty = new long[shippingOrders.Count];//出货数量
            long[] ordTotweight = new long[shippingOrders.Count];//重量
            long[] ordTotVolume = new long[shippingOrders.Count];//体积
            int[] itemNum = new int[shippingOrders.Count];//发货品项种类
            // Default package rules and their master-unit details are fetched once for all items,
            // so the per-order loop matches them in memory.
            var itemPkgRules = AppRuntime.Service.Resolve<PackageController>().GetDefaultItemPackageRuleByItemIds(uniqueItemIds);
            var itemPkgRuleIds = itemPkgRules.Select(p=>p.Id).Distinct().ToList();
            var itemPkgRuleDtls= AppRuntime.Service.Resolve<PackageController>().GetMasterUnitItemPackageRuleDetails(itemPkgRuleIds);
            for (int i = 0; i < shippingOrders.Count; i++)
            {

                //订单变量初始化
                selOrders[i] = model.NewIntVar(0, 1, "so" + i.ToString());
                // If two orders share an Id, only the first one's variable is kept here. The later
                // variable still counts in selOrders and the sums, while GetOptimalSolver reports
                // Ids only from this dictionary.
                if (!dicOrders.ContainsKey(shippingOrders[i].Id))
                {
                    dicOrders.Add(shippingOrders[i].Id, selOrders[i]);
                }

                //发货行数
                ordLineNo[i] = shippingOrders[i].ShippingOrderDetailList.Count;
                lineNoExprs.Add(ordLineNo[i] * selOrders[i]);
                // CP-SAT takes integer coefficients, so quantities are scaled by 1000 and
                // truncated toward zero by decimal.ToInt64. For example, 2.5 + 1.25 = 3.75 becomes
                // 3750, and a result beyond the Int64 range throws OverflowException.
                long itemNum1 = decimal.ToInt64(shippingOrders[i].ShippingOrderDetailList.Sum(p => p.ExpectQty) * 1000);
                ordTotQty[i] = itemNum1;
                qtyExprs.Add(ordTotQty[i] * selOrders[i]);
                //重量体积
                //重量:单品sum（出货数量*包装重量）
                //体积:单品sum（出货数量*包装体积）
                decimal sumWeight = 0;//订单总重量
                decimal sumVolume = 0;//订单总体积
                // For each default package rule that has a master-unit detail, the order's
                // expected quantity of that rule's item is multiplied by the detail's Weight and
                // Volume. Rules with no detail add nothing, and only the first matching detail per
                // rule is used.
                itemPkgRules.ForEach(d =>
                {
                    var pkgRuleDtl = itemPkgRuleDtls.FirstOrDefault(t => t.ItemPackageRuleId == d.Id);
                    if (pkgRuleDtl != null)
                    {
                        sumWeight += shippingOrders[i].ShippingOrderDetailList.Where(p => p.ItemId == d.ItemId).Sum(s => s.ExpectQty) * pkgRuleDtl.Weight;
                        sumVolume += shippingOrders[i].ShippingOrderDetailList.Where(p => p.ItemId == d.ItemId).Sum(s => s.ExpectQty) * pkgRuleDtl.Volume;
                    }
                });

                // Weight and volume are scaled by 1000 like quantity, so 3.2 becomes 3200.
                long itemNum2 = decimal.ToInt64(sumWeight * 1000);
                long itemNum3 = decimal.ToInt64(sumVolume * 1000);
                ordTotweight[i] = itemNum2;
                ordTotVolume[i] = itemNum3;
                weightExprs.Add(ordTotweight[i] * selOrders[i]);
                volumeExprs.Add(ordTotVolume[i] * selOrders[i]);

                //品项种类
                //品项种类计数

                unqItemIdList.ForEach(itemId =>
                {
                    // An item variable is linked to this order only when the order's expected
                    // quantity for that item sums to more than zero.
                    int moreThanZore = shippingOrders[i].ShippingOrderDetailList.Where(p => p.ItemId == itemId).Sum(s => s.ExpectQty) > 0 ? 1 : 0;
                    if (moreThanZore > 0)
                    {
                        if (!dicItemCounts.ContainsKey(itemId))
                        {
                            IntVar itemVar = model.NewIntVar(0, 1, "item" + itemId.ToString());
                            // Only a lower bound is set. The objective's negative weight on these
                            // variables pushes each one to 0 unless a selected order carrying the
                            // item holds it at 1.
                            model.Add(itemVar >= selOrders[i]);
                            dicItemCounts.Add(itemId, itemVar);
                        }
                        else
                        {
                            // Once an item already has a count variable, it must also be at least
                            // this order's variable, so it is 1 when any order carrying it is selected.
                            model.Add(dicItemCounts[itemId] >= selOrders[i]);
                        }


                    }
                });
                // Unlike the count variables, this counts distinct item Ids regardless of
                // quantity.
                itemNum[i] = shippingOrders[i].ShippingOrderDetailList.Select(p => p.ItemId).Distinct().Count();
                itemNumExprs.Add(itemNum[i] * selOrders[i]);

            }

            // The model is fully built before this check, but a null limit returns an empty list
            // without solving.
            if (ruleLimit == null)
            {
                return WaveShippingOrderIdList;
            }
            SetRuleLimitData(model, ruleLimit, selOrders, lineNoExprs, qtyExprs, weightExprs, volumeExprs);
            WaveShippingOrderIdList = GetOptimalSolver(model, ruleLimit, dicOrders, itemNumExprs, dicItemCounts);

            return WaveShippingOrderIdList;
        }

        /// <summary>
        /// 设置规则限制
        /// </summary>
        /// <param name="model"></param>
        /// <param name="ruleLimit"></param>
        /// <param name="selOrders"></param>
        /// <param name="lineNoExprs"></param>
        /// <param name="qtyExprs"></param>
        /// <param name="weightExprs"></param>
        /// <param name="volumeExprs"></param>
        private void SetRuleLimitData(CpModel model, BaseWaveLimit ruleLimit, IntVar[] selOrders, List<LinearExpr> lineNoExprs, List<LinearExpr> qtyExprs,
                                          List<LinearExpr> weightExprs, List<LinearExpr> volumeExprs)
        {
            //设置订单数限制
            model.Add(ruleLimit.WaveStandardOrderNum <= LinearExpr.Sum(selOrders) <= ruleLimit.WaveStandardOrderNum);
            //设置行数
            if (ruleLimit.LineLowLimit != null)
            {
                // Each bound is added only when it is set, so a null bound leaves that side open.
                // Line bounds are cast to long without scaling.
                model.Add(LinearExpr.Sum(lineNoExprs) >= (long)ruleLimit.LineLowLimit.Value);

            }
            if (ruleLimit.LineUpLimit != null)
            {
                model.Add(LinearExpr.Sum(lineNoExprs) <= (long)ruleLimit.LineUpLimit.Value);
            }
            //设置数量
            if (ruleLimit.QtyLowLimit != null)
            {
                // Quantity bounds use the same ×1000 scaling as ordTotQty, so a limit of 12.5
                // compares against 12500.
                Int64 num = decimal.ToInt64(ruleLimit.QtyLowLimit.Value * 1000);
                model.Add(LinearExpr.Sum(qtyExprs) >= num);
            }
            if (ruleLimit.QtyUpLimit != null)
            {
                Int64 num = decimal.ToInt64(ruleLimit.QtyUpLimit.Value * 1000);
                model.Add(LinearExpr.Sum(qtyExprs) <= num);
            }
            //设置重量
            if (ruleLimit.WeightLowLimit != null)
            {
                Int64 num = decimal.ToInt64(ruleLimit.WeightLowLimit.Value * 1000);
                model.Add(LinearExpr.Sum(weightExprs) >= num);
            }
            if (ruleLimit.WeightUpLimit != null)
            {
                Int64 num = decimal.ToInt64(ruleLimit.WeightUpLimit.Value * 1000);
                model.Add(LinearExpr.Sum(weightExprs) <= num);
            }
            //设置体积
            if (ruleLimit.VolumeLowLimit != null)
            {
                // Volume bounds are multiplied by 1000 three times, so 0.002 becomes 2000000. They
                // are compared with order volumes that were scaled once by 1000.
                Int64 num = decimal.ToInt64(ruleLimit.VolumeLowLimit.Value * 1000 * 1000 * 1000);
                model.Add(LinearExpr.Sum(volumeExprs) >= num);
            }
            if (ruleLimit.VolumeUpLimit != null)
            {
                Int64 num = decimal.ToInt64(ruleLimit.VolumeUpLimit.Value * 1000 * 1000 * 1000);
                model.Add(LinearExpr.Sum(volumeExprs) <= num);
            }
        }

        /// <summary>
        /// 获取最优解
        /// </summary>
        /// <param name="model">计算模型</param>
        /// <param name="ruleLimit">规则限制</param>
        /// <param name="dicOrders">选择的订单字典</param>
        /// <param name="itemNumExprs">品项总数表达式</param>
        /// <param name="dicItemCounts">品项种数计数</param>
        /// <returns></returns>
        private List<double> GetOptimalSolver(CpModel model, BaseWaveLimit ruleLimit, Dictionary<double, IntVar> dicOrders, List<LinearExpr> itemNumExprs, Dictionary<double, LinearExpr> dicItemCounts)
        {
            List<double> soIdList = new List<double>();
            // The objective is twice the summed distinct-item counts of the selected orders, minus
            // the number of items in use times the standard order count. With 2 selected orders of
            // 3 items each that share 2 items, and a standard count of 2, the value is 2×6 − 4×2 =
            // 4, so selections whose orders share items score higher.
            model.Maximize(LinearExpr.Sum(itemNumExprs) * 2 - LinearExpr.Sum(dicItemCounts.Values)* ruleLimit.WaveStandardOrderNum);
            //获取解的内容
            var solver = new CpSolver();
            CpSolverStatus status = solver.Solve(model);
            // Only a proven optimum is used. Any other status, including a feasible but unproven
            // one, yields an empty list.
            if (status != CpSolverStatus.Optimal)
            {
                return soIdList;
            }
            long sumDiffValue = 0;
            Dictionary<double, string> dicShippingOrders = new Dictionary<double, string>();//发运单类型
            List<double> tempItemIdList = new List<double>();

            dicOrders.Where(p => solver.Value(p.Value) > 0).ForEach(p =>
            {
                if (solver.Value(p.Value) > 0)
                {
                    soIdList.Add(p.Key);
                    var so = RF.GetById<ShippingOrder>(p.Key);
                    // When the lookup returns null, the Id stays in soIdList, but its items count
                    // toward neither sumDiffValue nor tempItemIdList.
                    if (so != null)
                    {
                        if (!dicShippingOrders.ContainsKey(so.Id))
                        {
                            dicShippingOrders.Add(so.Id, so.No);
                        }
                        sumDiffValue += so.ShippingOrderDetailList.Select(d => d.ItemId).Distinct().Count();
                        tempItemIdList.AddRange(so.ShippingOrderDetailList.Select(d => d.ItemId).Distinct().ToList());
                    }

                }
            });

            int tempValue1 = tempItemIdList.Distinct().Count();
            decimal redundancy = 0;
            if (tempValue1 > 0)
            {
                // The ratio is the average number of selected orders per distinct item, divided by
                // the standard order count, as a percent. With 6 item slots over 4 distinct items
                // and 2 orders, it is 6/4/2×100 = 75.
                redundancy = (decimal)sumDiffValue / (decimal)tempValue1 / ruleLimit.WaveStandardOrderNum * 100;
            }
            // A selection below the required redundancy is discarded as a whole. With no item Ids
            // the ratio stays 0 and is compared the same way.
            if (redundancy < ruleLimit.Redundancy)
            {
                soIdList.Clear();
            }
            return soIdList;
        }
    }
}
