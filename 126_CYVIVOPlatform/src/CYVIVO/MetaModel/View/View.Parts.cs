/*
 * Adds a Web view type that carries a command list, plus a Create overload keyed by module and
 * block type. The overload ignores moduleKey and blockConfigType and picks the platform from
 * AppRuntime.Location.IsWPFUI. It goes around the factory cache. CreateView only forwards to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.MetaModel.View
{
    /// <summary>
    /// 视图配置块的类型：通用（实体的视图配置）或模块（模块中使用的视图）
    /// </summary>
    public enum BlockConfigType
    {
        /// <summary>通用</summary>
        Common = 0,
        /// <summary>模块</summary>
        Module = 1,
    }

    /// <summary>
    /// Web 界面视图上的一个命令
    /// </summary>
    public class WebCommand
    {
        /// <summary>命令名（权限的操作键）</summary>
        public string Name { get; set; }
        /// <summary>显示名</summary>
        public string Label { get; set; }
        /// <summary>是否只有管理员可用</summary>
        public bool IsOnlyAdmin { get; set; }
        /// <summary>命令的脚本类名</summary>
        public string ClassName { get; set; }
    }

    /// <summary>
    /// Web 界面的实体视图：视图元数据加上视图上的命令
    /// </summary>
    public class WebEntityViewMeta : EntityViewMeta
    {
        /// <summary>
        /// ViewMetaFactory.Create never builds this type; for the Web platform it builds
        /// EntityViewMeta&lt;T&gt;.
        /// </summary>
        public WebEntityViewMeta(Type entityType, string viewGroup) : base(entityType, viewGroup) { }

        /// <summary>视图上的命令</summary>
        public List<WebCommand> Commands { get; } = new List<WebCommand>();
    }

    /// <summary>
    /// 按配置块生成视图元数据
    /// </summary>
    public static class ViewMetaFactoryBlockExtension
    {
        /// <summary>
        /// 生成实体类型在视图组中的视图元数据。服务器只有实体的视图配置（没有按模块定制的配置块），
        /// 所以通用与模块两种配置块都由实体的视图配置生成；moduleKey 只用于区分调用方。
        /// 桌面客户端（AppRuntime.Location.IsWPFUI）生成它的视图（WPFEntityViewMeta），其他程序生成 Web 的。
        /// </summary>
        public static EntityViewMeta Create(this ViewMetaFactory factory, Type entityType, string viewGroup, string moduleKey, BlockConfigType blockConfigType)
        {
            if (factory == null) throw new ArgumentNullException(nameof(factory));
            // This is the uncached ViewMetaFactory.Create, so each call reruns the configs and
            // raises the creation events again.
            return factory.Create(entityType, viewGroup, AppRuntime.Location.IsWPFUI ? ViewPlatform.WPF : ViewPlatform.Web);
        }

        /// <summary>同 Create（116 的模块元数据界面以这个名称调用）</summary>
        public static EntityViewMeta CreateView(this ViewMetaFactory factory, Type entityType, string viewGroup, string moduleKey, BlockConfigType blockConfigType)
            => factory.Create(entityType, viewGroup, moduleKey, blockConfigType);
    }
}
