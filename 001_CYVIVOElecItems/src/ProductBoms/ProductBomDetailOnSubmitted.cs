/*
 * Keeps a BOM detail's ProductBomDeck records in step with the detail after it is saved. Inserts
 * and updates delegate to ElecProductBomController, while a deletion removes the decks directly by
 * detail id. Other submit actions do nothing.
 */
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Elec.Core.ProductBoms;
using CYVIVO.Items;

namespace CYVIVO.Elec.Items.ProductBoms
{
    [DisplayName("产品bom明细提交后事件")]
    [Description("产品bom明细提交后-自动拆分工艺面")]
    public class ProductBomDetailOnSubmitted : OnSubmitted<ProductBomDetail>
    {
        protected override void Invoke(ProductBomDetail entity, EntitySubmittedEventArgs e)
        {
            if (e.Action == SubmitAction.Insert)
            {
                AppRuntime.Service.Resolve<ElecProductBomController>().AddProductBomDeck(entity);
            }
            else if (e.Action == SubmitAction.Update)
            {
                AppRuntime.Service.Resolve<ElecProductBomController>().UpdateProductBomDeck(entity);
            }
            else if (e.Action == SubmitAction.Delete)
            {
                DB.Delete<ProductBomDeck>().Where(w => w.ProductBomDetailId == entity.Id).Execute();
            }
        }
    }
}
