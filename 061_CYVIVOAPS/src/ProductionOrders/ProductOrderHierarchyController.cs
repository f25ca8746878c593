/*
 * Looks up ProductOrderHierarchyModel rows for orders related to the given production order Ids.
 * It finds them either through ProductOrderRelationController's lower-order lookup or by querying
 * ProductOrderRelation directly.
 */
using CYVIVO.Domain;
using CYVIVO.APS.ProductionOrders.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Services;
using System.Linq.Expressions;

namespace CYVIVO.APS.ProductionOrders
{
    public class ProductOrderHierarchyController : DomainController
    {
        /// <summary>
        /// Takes the NextOrderId of every relation that GetBottomOrderList returns for all the
        /// given Ids and removes duplicates. It returns the hierarchy models whose OrderId is among
        /// those Ids.
        /// </summary>
        public virtual EntityList<ProductOrderHierarchyModel> GetAllProductOrderHierarchyList(List<double> poIds)
        {
            ProductOrderRelationController orderRelation = AppRuntime.Service.Resolve<ProductOrderRelationController>();
            List<ProductOrderRealtionViewModel> relList = orderRelation.GetBottomOrderList(poIds);
            List<double> relOrderIds = new List<double>();
            relOrderIds.AddRange(relList.Select(p => p.NextOrderId));
            relOrderIds = relOrderIds.Distinct().ToList();
            return Query<ProductOrderHierarchyModel>().Where(p => relOrderIds.Contains(p.OrderId)).ToList();
        }

        /// <summary>
        /// Only the first Id in poIds is used; with an empty list FirstOrDefault gives 0 for the
        /// comparison. It returns hierarchy models for the distinct RelationProductOrderId values
        /// of that order's relations.
        /// </summary>
        public virtual EntityList<ProductOrderHierarchyModel> GetProductOrderHierarchyList(List<double> poIds)
        {
            EntityList<ProductOrderRelation> relList = Query<ProductOrderRelation>().Where(p => p.ProductOrderId == poIds.FirstOrDefault()).ToList();
            List<double> relOrderIds = new List<double>();
            relOrderIds.AddRange(relList.Select(p => p.RelationProductOrderId));
            relOrderIds = relOrderIds.Distinct().ToList();
            return Query<ProductOrderHierarchyModel>().Where(p => relOrderIds.Contains(p.OrderId)).ToList();
        }
    }
}
