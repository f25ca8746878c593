using CYVIVO.MetaModel.View;

namespace CYVIVO.Wpf
{
    /// <summary>
    /// 视图元数据在客户端部件中的调用形式
    /// </summary>
    public static class ExtendViewGroupExtension
    {
        /// <summary>
        /// 声明实体 <typeparamref name="TEntity"/> 的扩展视图分组（即视图所配置的实体的分组）
        /// </summary>
        public static EntityViewMeta DeclareExtendViewGroup<TEntity>(this EntityViewMeta meta, params string[] viewGroups)
        {
            return meta.DeclareExtendViewGroup(viewGroups);
        }
    }
}
