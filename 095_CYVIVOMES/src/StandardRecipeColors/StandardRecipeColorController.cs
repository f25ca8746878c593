/*
 * Builds and maintains standard recipe colour rows for each product and year. GetList turns a
 * criteria object into a paged query, adding each filter only when its value is set; ids and year
 * must also be positive. AddStandardRecipeColor seeds rows for a product and year from the
 * standard recipe details of the matching product series. EditSinQty later rewrites SinQty and the
 * derived TrueQty on every row of that product and year. Both write paths compute TrueQty as Rate
 * × SinQty / 100 rounded to three decimals, so rows created by one and updated by the other follow
 * the same formula.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.StandardRecipes.Enums;

namespace CYVIVO.MES.StandardRecipeColors
{
    /// <summary>
    /// StandardRecipeColor 控制器 - 提供相关服务.
    /// </summary>
	public class StandardRecipeColorController : DomainController
	{

        public virtual EntityList<StandardRecipeColor> GetList(StandardRecipeColorCriteria criteria, EagerLoadOptions elo = null)
        {
            // Without explicit options, view properties are eager-loaded so display fields come
            // back with the list.
            if (elo == null)
                elo = new EagerLoadOptions().LoadWithViewProperty();
            IEntityQueryer<StandardRecipeColor> qry = Query<StandardRecipeColor>();
            // Zero or negative ids are treated as no filter, the same as a null id.
            if (criteria.ProductId.HasValue && criteria.ProductId.Value > 0)
            {
                // Each Where is applied to qry without using its return value, and the filters
                // below follow the same pattern.
                qry.Where(m => m.ProductId == criteria.ProductId.Value);
            }
            if (!criteria.ProductName.IsNullOrEmpty())
            {
                qry.Where(m => m.Product.Name.Contains("%" + criteria.ProductName + "%"));
            }
            if (criteria.ItemId.HasValue && criteria.ItemId.Value > 0)
            {
                qry.Where(m => m.ItemId == criteria.ItemId.Value);
            }
            if (criteria.Year.HasValue && criteria.Year.Value>0)
            {
                qry.Where(m => m.Year == criteria.Year.Value);
            }
            // Unlike the numeric filters, any non-null category is applied, including the enum's
            // zero value.
            if (criteria.RecipeCate.HasValue)
            {
                qry.Where(m => m.RecipeCate == criteria.RecipeCate);
            }
            return qry.ToList(criteria.PagingInfo, elo);
        }

		public virtual void AddStandardRecipeColor(StandardRecipeColor VM)
        {

            var colorList = new EntityList<StandardRecipeColor>();
            // The product is looked up as an Item by the ProductId on the view model. If none is
            // found, nothing is built and the method ends in the validation exception below.
            var Product = Query<CYVIVO.Items.Item>().Where(p => p.Id == VM.ProductId).FirstOrDefault();
            // These are the existing rows for the same product and year, used below to skip recipe
            // details whose ItemId already appears among them.
            var itemList = Query<StandardRecipeColor>().Where(p => p.ProductId == VM.ProductId && p.Year == VM.Year).ToList();
            if (Product != null)
            {
                // Only recipes in these five categories are copied into colour rows.
                List<StandardRecipeCate> RecipeCateList = new List<StandardRecipeCate>();
                RecipeCateList.Add(StandardRecipeCate.ML);
                RecipeCateList.Add(StandardRecipeCate.SM);
                RecipeCateList.Add(StandardRecipeCate.SJ);
                RecipeCateList.Add(StandardRecipeCate.JS);
                RecipeCateList.Add(StandardRecipeCate.P);

                // Recipes are matched by a product series equal to the item's Name, not by id.
                var StandardRecipeDtlList = Query<StandardRecipes.StandardRecipeDtl>().Where(p => p.StandardRecipe.ProductSeries == Product.Name && RecipeCateList.Contains(p.StandardRecipe.RecipeCate)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                var itemCodeList = StandardRecipeDtlList.Where(p => p.ItemCode.IsNotEmpty()).Select(p => p.ItemCode).ToList();
                // Items are fetched in one call by code, then matched to each detail by Code in
                // the loop.
                var items = AppRuntime.Service.Resolve<CYVIVO.Items.ItemController>().GetItems(itemCodeList);

                // A missing SinQty counts as 0, which makes every TrueQty 0.
                decimal SinQty = 0;
                if (VM.SinQty.HasValue)
                {
                    SinQty = Convert.ToDecimal(VM.SinQty);
                }
               

                foreach (var detail in StandardRecipeDtlList)
                {

                    var colorItem = items.Where(p => p.Code == detail.ItemCode).FirstOrDefault();
                   
                    var isitem = itemList.Any(p => p.ItemId == detail.ItemId);
                    if (!isitem)
                    {

                        StandardRecipeColor StandardRecipeColoritem = new StandardRecipeColor();
                        StandardRecipeColoritem.GenerateId();
                        StandardRecipeColoritem.ProductId = VM.ProductId;
                        // This is null when no item with the detail's code was returned.
                        StandardRecipeColoritem.ItemId = colorItem?.Id;
                        StandardRecipeColoritem.Qty = detail.Qty;
                        StandardRecipeColoritem.Rate = detail.Rate;
                        StandardRecipeColoritem.Year = VM.Year;
                        StandardRecipeColoritem.SinQty = SinQty;
                        // For example, Rate 12.5 and SinQty 80 give 12.5 × 80 / 100 = 10.000, and
                        // Rate 3.3333 with SinQty 7 gives 0.233331, rounded to 0.233.
                        StandardRecipeColoritem.TrueQty = Math.Round(detail.Rate * SinQty / 100, 3);
                        StandardRecipeColoritem.RecipeCate = detail.RecipeCateView;
                        colorList.Add(StandardRecipeColoritem);

                    }
                }

            }
            // The list is empty in three cases: the product was not found, no recipe details
            // matched, or every detail was skipped as already present.
            if (colorList != null && colorList.Count() > 0)
            {
                RepositoryFactory.Save(colorList);

            }
            else
            {
                throw new ValidationException("没有需要添加的数据，请确认产品！".L10N());
            }
        }
        
        /// <summary>
        /// 主副料输入批量修改
        /// </summary>
        /// <param name="VM"></param>
        public virtual void EditSinQty(StandardRecipeColor VM)
        {
            // Unlike the add path, there is no product lookup or empty check. With no rows, an
            // empty list is saved and no error is raised.
            var itemList = Query<StandardRecipeColor>().Where(p => p.ProductId == VM.ProductId && p.Year == VM.Year).ToList();
            decimal SinQty = 0;
            if (VM.SinQty.HasValue)
            {
                SinQty = Convert.ToDecimal(VM.SinQty);
            }
            foreach(var item in itemList)
            {
                item.SinQty = SinQty;
                // This uses the same formula as on creation. For example, Rate 20 and SinQty 50
                // give 20 × 50 / 100 = 10.000.
                item.TrueQty = Math.Round(Convert.ToDecimal(item.Rate) * SinQty / 100, 3);
            }
           
            RepositoryFactory.Save(itemList);
        }


    }
}
