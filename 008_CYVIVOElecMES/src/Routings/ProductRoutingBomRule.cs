/*
 * Validates a process BOM row whenever it is added or modified. It loads the parent routing
 * version and compares the row against the process list, the work steps, the product BOM detail
 * and the other BOM rows of the same material. The checks run in a fixed order, and the first
 * failure writes BrokenDescription and returns, so only one message is reported. Later checks need
 * data that earlier ones confirm, such as a non-null Material before its Code is formatted.
 */
using CYVIVO.Core.Items;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Resources.ProcessSegments;
using CYVIVO.Tech.Processs;
using CYVIVO.Tech.Routings;
using System;
using System.Collections.Generic;
using System.Linq;


namespace CYVIVO.Elec.MES.Routings
{
    /// <summary>
    ///工序BOM验证规则
    /// </summary>
    public class ProductRoutingBomRule : EntityRule<ProductRoutingBom>
    {
        /// <summary>
        /// Limits the rule to added and modified rows, so deletions skip these checks.
        /// </summary>
        public ProductRoutingBomRule()
        {
            Scope = EntityStatusScopes.AddModified;
        }

        /// <summary>
        ///工序BOM验证主函数
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="e"></param>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            ProductRoutingBom prb = entity as ProductRoutingBom;
            // Rows without a parent version cannot be checked against a routing, so validation is
            // skipped entirely.
            if (prb == null || prb.ProductRoutingVersionId <= 0)
                return;
            #region 产品bom中的工序要与工序BOM中的工序一致。
            ProductRoutingVersion pr = RF.GetById<ProductRoutingVersion>(prb.ProductRoutingVersionId);
            if (pr != null)
            {
                // If the routing version yields no processes, the consistency check is skipped
                // rather than failing.
                var processes = AppRuntime.Service.Resolve<ElecRoutingController>().GetProductRoutingVersionProcesses(prb.ProductRoutingVersionId, pr.RoutingVersionId);
                if (processes.Count > 0)
                {
                    var p = processes.FirstOrDefault(m => m.Id == prb.ProcessId);
                    if (p == null)
                    {
                        e.BrokenDescription = "当前工艺路线中的工序和工序BOM中的工序不一致，无法保存。";
                        return;
                    }
                }
            }
            #endregion
            #region 检查物料和工步是否为空
            if (prb.Material == null)
            {
                e.BrokenDescription = "请选择物料。".L10N();
                return;
            }
            // A work step is required only when the row's process actually defines work steps.
            if (prb.WorkStepId == null || prb.WorkStepId <= 0)
            {
                var workSteps = AppRuntime.Service.Resolve<ProcessController>().GetWorkSteps(prb.ProcessId);
                if (workSteps.Count > 0)
                {
                    e.BrokenDescription = "工序[{0}]存在对应工步信息，工步不能为空.".L10nFormat(prb.Process.Name);
                    return;
                }
            }
            #endregion
            #region 单位用量验证
            if (prb.Amount <= 0)
            {
                e.BrokenDescription = "单位用量必须大于0.".L10nFormat(prb.Amount);
                return;
            }
            var positions = new List<string>();
            if (!string.IsNullOrWhiteSpace(prb.Position))
            {
                // Splits on both the ASCII comma and the full-width comma and drops empty entries,
                // so "A1,A2，A3" gives three positions and "A1,,A2" gives two.
                var positionArr = prb.Position.Split(new string[] { ",", "，" }, System.StringSplitOptions.RemoveEmptyEntries);
                // Amount is a decimal and is compared with a small tolerance to the position
                // count: Amount 2 with "A1,A2,A3" gives |2-3| = 1 and fails, while Amount 3
                // passes.
                if (System.Math.Abs(prb.Amount - positionArr.Length) > 0.000001M)
                {
                    e.BrokenDescription = "单位用量[{0}]必须和点位[{1}]个数一致。".L10nFormat(prb.Amount, prb.Position);
                    return;
                }
                positions.AddRange(positionArr);
            }
            #endregion
            #region 物料必须属于产品bom的物料
            // The product BOM detail is found by the parent version's product, the row's material
            // and the version's process segment.
            var productBomDetail = AppRuntime.Service.Resolve<CYVIVO.Elec.Core.ProductBoms.ElecCoreProductBomController>().GetProductBomDetailViewModel(prb.ProductRoutingVersion.ProductId, prb.MaterialId, prb.ProductRoutingVersion.ProcessSegmentId);
            if (productBomDetail == null)
            {
                e.BrokenDescription = "物料[{0}]在产品BOM中不存在。".L10nFormat(prb.Material.Code);
                return;
            }
            #endregion
            if (productBomDetail != null)
            {
                #region 验证单位用量不能超过产品bom
                var unitQty = productBomDetail.UnitQty;//产品bom中物料的单位用量
                // The total leaves this row out, so the current amount is added back, for a new row
                // as for an update.
                var toltalUnitQty = AppRuntime.Service.Resolve<ElecRoutingController>().GetRountingBomUnitQty(prb.ProductRoutingVersionId, prb.MaterialId, prb.Id);//工序bom中的物料的总用量合，排除自身
                // Example: a product BOM unit quantity of 5, with 3 used by other rows, gives 3 +
                // 2 = 5 for Amount 2, which passes, while Amount 3 gives 6, which fails.
                toltalUnitQty += prb.Amount;

                if (toltalUnitQty > unitQty + 0.000000001M)
                {
                    e.BrokenDescription = "当前物料的单位用量总和[{0}]超过了产品bom的定义[{1}]。".L10nFormat(toltalUnitQty, unitQty);
                    return;
                }
                #endregion
                #region 物料的总点位在产品bom中不存在
                // Collects the positions already held by other rows of this material in this
                // version, passing this row's Id as the quantity total does.
                var bomPoints = AppRuntime.Service.Resolve<ElecRoutingController>().GetRountingBomPoints(prb.ProductRoutingVersionId, prb.MaterialId, prb.Id);
                var pointsDbList = new List<string>();
                bomPoints.ForEach(t =>
                {
                    pointsDbList.Add(t);//原有点位总集
                    pointsDbList.AddRange(t.Split(new string[] { ",", "，" }, System.StringSplitOptions.RemoveEmptyEntries));
                }
                );
                //检查工序bom中的物料点位和当前的点位不能重复
                foreach (var point in positions)
                {
                    // Fails if a position repeats within this row, as in "A1,A1", or already
                    // appears in the collected positions of other rows.
                    if (positions.Count(t => t == point) > 1 || pointsDbList.Any(t => t == point))
                    {
                        e.BrokenDescription = "物料[{0}]点位[{1}]出现重复无法保存。".L10nFormat(prb.Material.Code, prb.Position);
                        return;
                    }
                }
                #endregion
                #region 产品bom中的点位要和实际的点位一致
                if (productBomDetail != null)
                {
                    // If the product BOM defines no points, any position on this row counts as a
                    // mismatch; if both are blank, the row passes.
                    if (string.IsNullOrWhiteSpace(productBomDetail.Point) && !string.IsNullOrWhiteSpace(prb.Position))
                    {
                        e.BrokenDescription = "物料[{0}]点位[{1}]和产品bom点位不一致{2}。".L10nFormat(prb.Material.Code, prb.Position, productBomDetail.Point);
                        return;
                    }
                    else if (!string.IsNullOrWhiteSpace(productBomDetail.Point))
                    {
                        // The list is reused: it now holds the product BOM's own points instead of
                        // other rows' positions.
                        pointsDbList.Clear();
                        pointsDbList.AddRange(productBomDetail.Point.Split(new string[] { ",", "，" }, System.StringSplitOptions.RemoveEmptyEntries));
                        var errPoints = string.Empty;
                        foreach (var point in positions)
                        {
                            if (!pointsDbList.Any(t => t == point))
                            {
                                // Each position missing from the product BOM is appended with a
                                // trailing comma, so "X1,X2," is reported when two are missing.
                                errPoints += point + ",";

                            }
                        }
                        if (errPoints != string.Empty)
                        {
                            e.BrokenDescription = " 点位{0}与产品bom[{1}]不一致。".L10nFormat(errPoints, productBomDetail.Point);
                            return;
                        }
                        else
                            return;
                    }
                    else
                        return;
                }
                #endregion


            }
        }
    }
}
