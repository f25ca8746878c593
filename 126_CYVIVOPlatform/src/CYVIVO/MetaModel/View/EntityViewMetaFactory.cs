using System;

namespace CYVIVO.MetaModel.View
{
    /// <summary>
    /// 视图元数据生成的事件：模块在视图配置之后再调整生成的视图（如给某类实体的视图加命令）
    /// </summary>
    public static class EntityViewMetaFactory
    {
        /// <summary>
        /// 一个视图元数据按视图配置生成之后
        /// </summary>
        public static event EventHandler<EntityViewMetaCreatedEventArgs> MetaCreated;

        internal static void OnMetaCreated(EntityViewMeta meta) => MetaCreated?.Invoke(null, new EntityViewMetaCreatedEventArgs(meta));
    }

    /// <summary>
    /// 生成的视图元数据
    /// </summary>
    public class EntityViewMetaCreatedEventArgs : EventArgs
    {
        public EntityViewMetaCreatedEventArgs(EntityViewMeta meta) => this.Meta = meta;

        public EntityViewMeta Meta { get; }
    }
}
