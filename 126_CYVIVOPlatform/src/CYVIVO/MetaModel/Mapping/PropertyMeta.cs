/*
 * Lets callers read an entity property's name and label through the abstract base.
 * EntityPropertyMeta's own Name and Label hide the base members and the overrides return them, so
 * both paths give the same values.
 */
namespace CYVIVO.MetaModel
{
    /// <summary>
    /// 属性元数据的基类：名称与显示名
    /// </summary>
    public abstract class PropertyMeta
    {
        /// <summary>属性名</summary>
        public string Name => this.GetName();

        /// <summary>显示名</summary>
        public string Label => this.GetLabel();

        protected abstract string GetName();

        protected abstract string GetLabel();
    }

    public partial class EntityPropertyMeta : PropertyMeta
    {
        protected override string GetName() => this.Name;

        protected override string GetLabel() => this.Label;
    }
}
