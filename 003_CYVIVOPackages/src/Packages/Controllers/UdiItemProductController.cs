/*
 * Serves the IUdiItemService operations on links between UDI items and products. GetByUdiItemIds
 * reads links by UDI item id and flattens each one with its product's code and name.
 * InsertUdiItemProducts resolves item codes to item ids, builds new link entities and hands them
 * to PackageController before saving. Both methods run their lookup through SplitContains, which
 * calls the given query with a collection taken from the input list.
 */
using CYVIVO.Domain;
using CYVIVO.EventMessages.Common.Udis;
using CYVIVO.EventMessages.Common.Udis.Models;
using CYVIVO.Items;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.Packages.Packages.Controllers
{
    public class UdiItemProductController : DomainController, IUdiItemService
    {
        /// <summary>
        /// 根据唯一码id查询
        /// </summary>
        /// <param name="udiItemIds"></param>
        /// <returns></returns>
        public virtual List<UdiItemProductlViewModel> GetByUdiItemIds(List<double> udiItemIds)
        {
            var entities = udiItemIds.SplitContains((temp) =>
            {
                // Product is eager-loaded with each row so the projection below can read
                // Product.Code and Product.Name without a further query per row.
                return this.Query<UdiItemProduct>().Where(t => temp.Contains(t.UdiItemId))
                   .ToList(eagerLoading: new EagerLoadOptions()
                   .LoadWith(UdiItemProduct.ProductProperty));
            });

            return entities.Select(t => new UdiItemProductlViewModel()
            {
                Id = t.Id,
                UdiItemId = t.UdiItemId,
                ItemCode = t.Product.Code,
                ItemName = t.Product.Name,
            }).ToList();
        }

        /// <summary>
        /// 批量写入
        /// </summary>
        /// <param name="input"></param>
        public virtual void InsertUdiItemProducts(List<UdiItemProductlViewModel> input)
        {
            var itemCodes = input.Select(t => t.ItemCode);
            var items = itemCodes.SplitContains((temp) =>
            {
                // Only Id and Code are fetched, which is all that is needed to turn each input
                // code into an item id.
                return this.Query<Item>().Where(t => temp.Contains(t.Code))
                       .Select(t => new
                       {
                           t.Id,
                           t.Code
                       }).ToList();
            });

            List<UdiItemProduct> entities = new List<UdiItemProduct>();
            foreach (var product in input)
            {
                // A code with no matching item throws before anything is saved, so one unknown
                // code rejects the whole batch; duplicate entries in input each yield their own
                // entity.
                var item = items.FirstOrDefault(t => t.Code == product.ItemCode) ?? throw new Domain.Validation.ValidationException($"物料{product.ItemCode}不存在，请检查。");
                var entitie = new UdiItemProduct
                {
                    ProductId = item.Id,
                    UdiItemId = product.UdiItemId
                };
                // The id is assigned here, before the list is handed to SetUdiItemProduct.
                entitie.GenerateId();
                entities.Add(entitie);
            }
            // The list goes to PackageController.SetUdiItemProduct, and the object it returns, not
            // the list itself, is what gets saved.
            var entity = AppRuntime.Service.Resolve<PackageController>().SetUdiItemProduct(entities);
            RepositoryFactory.Save(entity);
        }
    }
}
