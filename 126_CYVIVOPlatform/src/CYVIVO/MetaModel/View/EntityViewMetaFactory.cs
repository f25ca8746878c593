/*
 * Raises two static events on each view that ViewMetaFactory.Create builds, after all configs have
 * run. It also offers a cast to the desktop view type, which throws InvalidCastException for any
 * other view.
 */
using System;

namespace CYVIVO.MetaModel.View
{
    /// <summary>
    /// 视图元数据生成之后的扩展点：ConfigRead 在视图配置执行之后（可用保存的界面定制覆盖），MetaCreated 随后（可再加命令等）
    /// </summary>
    public static class EntityViewMetaFactory
    {
        /// <summary>视图配置执行之后（参数：视图元数据、实体类型、视图组）</summary>
        public static event Action<EntityViewMeta, Type, string> ConfigRead;

        /// <summary>视图元数据生成之后</summary>
        public static event EventHandler<EntityViewMetaCreatedEventArgs> MetaCreated;

        internal static void OnCreated(EntityViewMeta meta)
        {
            // ConfigRead always fires before MetaCreated. MetaCreated passes a null sender.
            ConfigRead?.Invoke(meta, meta.EntityType, meta.ViewGroup);
            MetaCreated?.Invoke(null, new EntityViewMetaCreatedEventArgs(meta));
        }

        /// <summary>作为桌面客户端的视图元数据</summary>
        public static WPFEntityViewMeta AsWPFView(this EntityViewMeta meta) => (WPFEntityViewMeta)meta;
    }

    /// <summary>生成的视图元数据</summary>
    public class EntityViewMetaCreatedEventArgs : EventArgs
    {
        public EntityViewMetaCreatedEventArgs(EntityViewMeta meta)
        {
            this.Meta = meta;
        }

        public EntityViewMeta Meta { get; }
    }
}
