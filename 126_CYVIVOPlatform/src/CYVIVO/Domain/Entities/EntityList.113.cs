namespace CYVIVO.Domain
{
    public abstract partial class EntityList
    {
        /// <summary>在 <paramref name="index"/> 处插入实体</summary>
        public void Insert(int index, Entity entity) => this.InsertItem(index, entity);
    }
}
