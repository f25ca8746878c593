/*
 * Saves edited production orders, their relations and dependent process tech orders in one
 * transaction. It first copies item and route names, rejects a batch where changed relations point
 * twice to the same lower-level order, and finds orders whose quantity differs from the stored
 * copy so their tech order quantities can be rescaled. Orders in a scheduled state whose relations
 * changed have their tech orders passed, with the deleted relations, through
 * UpdateOrdersRelationHandle. Relations are saved first, then the updated orders, the tech orders
 * and the whole list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Data.Transaction;
using CYVIVO.Data;

namespace CYVIVO.APS.ProductionOrders
{
    public class ProductOrderSaveHandle
    {
        /// <summary>
        /// Orders in any of these three states are kept out of quantity rescaling and
        /// relation-driven tech order updates; SaveProductOrder and CalModifyQtyOrders both filter
        /// on it.
        /// </summary>
        private readonly List<ProductOrderState> unOrderStateList = new List<ProductOrderState>()
            {ProductOrderState.已关闭, ProductOrderState.完工, ProductOrderState.未排};

        /// <summary>
        ///     待修改数量的订单集合
        /// </summary>
        private List<ProductOrder> ModifyQtyOrders { get; set; }


        public void SaveProductOrder(EntityList<ProductOrder> productOrderList)
        {
            // Only entities with pending changes get their stored names refreshed; a missing Item
            // or route leaves the name null.
            productOrderList.Where(p => p.PersistenceStatus != PersistenceStatus.None).ForEach(p =>
            {
                p.ItemName = p.Item?.Name;
                p.ProcessTechRouteName = p.ProcessTechRoute?.Name;
            });

            var orderList =
                productOrderList
                    .Where(p => p.ProductOrderRelationList.Any(x => x.PersistenceStatus != PersistenceStatus.None))
                    .ToList();

            // Groups the relations of those orders by referenced order id, e.g. two relations both
            // pointing at order 17 form a group of two and the save is refused.
            var relationList = orderList
                .SelectMany(p => p.ProductOrderRelationList)
                .GroupBy(g => g.RelationProductOrderId)
                .Where(s => s.Count() > 1)
                .ToList();
            if (relationList?.Count > 0)
            {
                throw new ValidationException("存在待保存的重复引用下层关联订单!");
            }


            // Must run first: it rebuilds ModifyQtyOrders for this call, which the next line
            // reads.
            CalModifyQtyOrders(productOrderList);
            List<double> modifyQtyOrderIds = ModifyQtyOrders.Select(p => p.Id).ToList();

            var techOrderList =
                AppRuntime.Service.Resolve<ProcessTechOrderController>()
                    .GetTechOrderListByOrderIds(modifyQtyOrderIds);

            List<ProductOrder> modifyStateOrders = productOrderList
                .Where(p => !unOrderStateList.Contains(p.OrderState))
                .Where(p => p.ProductOrderRelationList.Any(x => x.PersistenceStatus != PersistenceStatus.None) ||
                            p.ProductOrderRelationList.DeletedList.Count > 0)
                .ToList();

            // Orders already in the quantity set are excluded, so their tech orders, already in
            // techOrderList, are not added to techOrders a second time.
            List<double> mondifyProcessTechOrderStateIds = modifyStateOrders
                .Where(p => !modifyQtyOrderIds.Contains(p.Id))
                .Select(p => p.Id)
                .ToList();
            var mondifyOrderStateTechOrders =
                AppRuntime.Service.Resolve<ProcessTechOrderController>()
                    .GetSETechOrderList(mondifyProcessTechOrderStateIds);

            if (ModifyQtyOrders.Count > 0)
            {
                foreach (var modifyOrder in ModifyQtyOrders)
                {
                    foreach (ProcessTechOrder proceTechOrder in techOrderList.Where(p => p.ProductOrderId == modifyOrder.Id))
                    {
                        // Quantity follows the order's new quantity scaled by the batch ratio,
                        // e.g. order Qty 200 with BatchRatio 0.5 gives 100.
                        proceTechOrder.Qty = modifyOrder.Qty * proceTechOrder.BatchRatio;
                        proceTechOrder.MarkModifiedIfUnchanged();
                    }
                }
            }
            List<ProcessTechOrder> techOrders = new List<ProcessTechOrder>();
            techOrders.AddRange(techOrderList);
            techOrders.AddRange(mondifyOrderStateTechOrders);

            EntityList<ProductOrderRelation> deleteRelations = new EntityList<ProductOrderRelation>();
            // Every relation with pending changes plus each list's removed relations, so one save
            // covers added, edited and deleted relations.
            deleteRelations.AddRange(productOrderList.SelectMany(p => p.ProductOrderRelationList)
                .Where(p => p.PersistenceStatus != Domain.PersistenceStatus.None));
            deleteRelations.AddRange(productOrderList
                .SelectMany(p => p.ProductOrderRelationList.DeletedList.OfType<ProductOrderRelation>()));


            using (SingleTransactionScope transactionScope = DbAccesserFactory.TransactionScope(ApsCoreEntityDataProvider.ConnectionStringName))
            {
                if (deleteRelations.Count > 0)
                    RepositoryFactory.Save(deleteRelations);

                EntityList<ProductOrder> updateOrders = new EntityList<ProductOrder>();
                if (modifyStateOrders.Count > 0)
                {
                    var handle = new UpdateOrdersRelationHandle();

                    var relations = new List<ProductOrderRelation>();
                    relations.AddRange(deleteRelations.Where(p=> p.PersistenceStatus== PersistenceStatus.Deleted));
                    relations.AddRange(productOrderList
                        .SelectMany(p => p.ProductOrderRelationList.DeletedList.OfType<ProductOrderRelation>()));

                     // Passed by ref, so the handle may replace either list; the saves below use
                     // whatever lists it leaves.
                     handle.UpdateOrdersRelation(ref modifyStateOrders, ref techOrders, relations);


                    updateOrders.AddRange(modifyStateOrders);

                    RepositoryFactory.Save(updateOrders);
                }

                if (techOrders.Count > 0)
                {
                    EntityList<ProcessTechOrder> entityList = new EntityList<ProcessTechOrder>();
                    entityList.AddRange(techOrders);
                    RepositoryFactory.Save(entityList);
                }

                RepositoryFactory.Save(productOrderList);
                transactionScope.Complete();
            }

        }


        /// <summary>
        /// Keeps each modified, in-scope order whose quantity differs from its stored copy, e.g.
        /// stored 100 and edited 120 is kept, while an edit leaving Qty at 100 is not.
        /// </summary>
        private void CalModifyQtyOrders(EntityList<ProductOrder> productOrderList)
        {
            ModifyQtyOrders = new List<ProductOrder>();

            var ids = productOrderList.Where(p => !unOrderStateList.Contains(p.OrderState)
                                                  && p.PersistenceStatus == PersistenceStatus.Modified)
                .Select(p => p.Id).ToList();

            var orders = AppRuntime.Service.Resolve<ProductOrderController>().GetProductOrders(ids).ToList();

            foreach (var order in orders)
            {
                // The id came from this list, so a match is expected; First throws if none is
                // found.
                var productOrder = productOrderList.First(p => p.Id == order.Id);
                if (productOrder.Qty != order.Qty)
                {
                    ModifyQtyOrders.Add(productOrder);
                }
            }
        }
    }
}
