/*
 * Runs after a ProductBatchRecipe is submitted. Only when it was persisted or modified, it reloads
 * the recipe's detail lines through ProductBatchRecipeController.GetDetails. For each line with a
 * positive Rate, it writes ActualWeigh * Rate / 100 into ActualCalculationQty with a direct
 * per-line update on the table. For example, ActualWeigh 250 and Rate 12 store 30.
 */
using System.Linq;
using System.Linq.Expressions;
using System;
using System.ComponentModel;
using CYVIVO.Domain;

namespace CYVIVO.MES.ProductBatchRecipes
{	
    /// <summary>
    /// 批次配方保存后需要更新产品批次配方明细信息
    /// </summary>
    [Description("批次配方保存后需要更新产品批次配方明细信息"), DisplayName("批次配方保存后需要更新产品批次配方明细信息")]
    public class ProductBatchRecipeOnSubmitted : OnSubmitted<ProductBatchRecipe>
    {
        protected override void Invoke(ProductBatchRecipe entity, EntitySubmittedEventArgs e)
        {
            // Any submit action other than these two, such as a deletion, skips the recalculation
            // entirely.
            if (e.Action == SubmitAction.Persisted || e.Action == SubmitAction.Modified)
            {
                var recipe = entity;
                if (recipe != null)
                {
                    var express = AppRuntime.Service.Resolve<ProductBatchRecipeController>();
                    var recipedetails = express.GetDetails(recipe.Id, null);
                    if (recipedetails.Count > 0)
                    {
                        foreach (var recipdetail in recipedetails)
                        {
                            if (recipdetail.Rate > 0)
                            {
                                // The update goes straight to the table and is keyed by the
                                // detail's Id.
                                DB.Update<ProductBatchRecipeDetail>()
                                    .Set(p => p.ActualCalculationQty, recipe.ActualWeigh * recipdetail.Rate / 100)
                                    .Where(p => p.Id == recipdetail.Id).Execute();
                            }
                        }
                    }
                }
            }
        }
    }
}
