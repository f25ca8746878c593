namespace CYVIVO.MetaModel.View
{
    public partial class EntityPropertyViewMeta
    {
        /// <summary>是否显示（在某处显示）</summary>
        public bool IsVisible => (int)this.ShowInWhere != 0;

        /// <summary>属性的实体元数据（实体的映射中的属性），不是实体的托管属性时为空</summary>
        public EntityPropertyMeta PropertyMeta
            => this.ManagedProperty == null ? null : CommonModel.Entities.Find(this.Owner.EntityType)?.Property(this.ManagedProperty);
    }
}
