namespace CYVIVO.MetaModel.View
{
    public partial class WPFEntityViewMeta
    {
        /// <summary>加入行为（以行为对象的类型：视图生成时为视图创建它的实例）</summary>
        public WPFEntityViewMeta AddBehavior(object behavior) => this.AddBehavior(behavior.GetType());
    }
}
