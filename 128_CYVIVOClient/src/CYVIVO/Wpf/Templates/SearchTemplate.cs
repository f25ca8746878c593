/*
 * Search page: a list main block, defaulting to the list view group, plus a condition block but no
 * children, since DefineBlocks turns them off; the parameterless constructor leaves all settings
 * to UITemplate.Create.
 */
namespace CYVIVO.Wpf
{
    /// <summary>
    /// 查找界面：EntityType 在 ViewGroup（默认列表视图）中的列表，上方为它的查询条件（视图配置了查询视图中的属性时）；
    /// 不带子列表
    /// </summary>
    public class SearchTemplate : UITemplate
    {
        public SearchTemplate() { }

        protected override AggtBlocks DefineBlocks()
            => this.DefineAggtBlocks(CYVIVO.MetaModel.CommonModel.Entities.Get(this.EntityType), this.DefineMainBlock(), defineChildren: false);

        protected override Block DefineMainBlock()
            => new Block(this.EntityType, this.ViewGroup ?? CYVIVO.MetaModel.View.ViewConfig.ListViewGroup) { BlockType = BlockType.List };
    }
}
