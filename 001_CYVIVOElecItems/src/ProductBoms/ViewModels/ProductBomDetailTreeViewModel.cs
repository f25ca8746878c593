/*
 * Tree-shaped variant of the BOM detail view model. It adds no members, takes its query criteria
 * from ProductBomDetailTreeViewModelCriteria, and its config turns on tree support.
 */
using CYVIVO.Domain;
using CYVIVO.Elec.Core.ProductBoms;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.Elec.Items.ProductBoms.ViewModels
{
    /// <summary>
    /// 产品BOM明细树形视图模型
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("产品标准BOM明细树形")]
    [ConditionQueryType(typeof(ProductBomDetailTreeViewModelCriteria))]
    public class ProductBomDetailTreeViewModel : ProductBomDetailViewModel
    {

    }

    internal class ProductBomDetailTreeViewModelConfig : EntityConfig<ProductBomDetailTreeViewModel>
    {
        protected override void ConfigMeta()
        {
            Meta.SupportTree();
        }
    }
}
