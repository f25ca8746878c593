namespace CYVIVO.MetaModel.View
{
    public partial class WPFEntityViewMeta
    {
        /// <summary>视图的名称：实体类型名（没有标签时代替标签，如导入模板的文件名）</summary>
        public string Name => this.EntityType.Name;
    }
}
