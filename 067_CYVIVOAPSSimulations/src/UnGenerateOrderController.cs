/*
 * Runs two read-only queries over ProductOrder, each keeping orders whose BottleneckPlanNo is
 * among the given plan numbers. Each passes the numbers to SplitContains with a query over a list
 * of them and returns the matches; the two differ only in their state conditions.
 */
#pragma warning disable 1591, 0219, 0501, 0168, 1998
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.APS;
using CYVIVO.APS.ProductionOrders;
using OrderState = CYVIVO.APS.Common.Schedulings.ProductOrderState;
using ChangeType = CYVIVO.APS.ProductionOrders.OrderChangeType;
using CYVIVO.APS.Simulations;

namespace CYVIVO.APS.Simulations
{
    /// <summary>
    /// Controller级的逻辑。
    /// </summary>
    internal class UnGenerateOrderController : CYVIVO.DomainController
    {
        /// <summary>
        /// 验证取消下达，返回可取消的订单，已下达的订单。
        /// </summary>
        /// <param name="planNos"></param>
        /// <returns></returns>
        public virtual EntityList<ProductOrder> ValidateGenerateOrder(List<string> planNos)
        {
            var items = planNos.SplitContains(nos => {
                // Every state except 未确认未下达 matches, so the result is the orders of these plans
                // that have moved past that state.
                return DB.Query<ProductOrder>().Where(p => nos.Contains(p.BottleneckPlanNo) && p.OrderState != OrderState.未确认未下达).ToList();
            });
            return items;
        }

        /// <summary>
        /// 验证缺料未齐套的订单
        /// </summary>
        /// <param name="planNos"></param>
        /// <returns></returns>
        public virtual EntityList<ProductOrder> ValidateOrder(List<string> planNos)
        {
            var items = planNos.SplitContains(nos =>
            {
                // Keeps only orders still in 未确认未下达 whose ChangeType is anything other than 总齐套.
                return DB.Query<ProductOrder>().Where(p => nos.Contains(p.BottleneckPlanNo) && p.OrderState == OrderState.未确认未下达 && p.ChangeType != ChangeType.总齐套).ToList();
            });
            return items;
        }
    }
}
