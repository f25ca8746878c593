/*
 * Adds the import and import-template commands to a WPF entity view's metadata, in non-generic and
 * generic forms, so a view configuration can turn on importing with one chained call.
 */
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf.Common.Import;

namespace CYVIVO
{
    /// <summary> 实体视图元数据扩展方法类。 </summary>
    public static class ViewMetaExtension
    {
        /// <summary> 设置实体视图元数据的导入命令。</summary>
        public static WPFEntityViewMeta UseImportCommands(this WPFEntityViewMeta meta)
        {
            return meta.UseCommands(typeof(ImportCommand), typeof(ImportTemplateCommand));
        }

        /// <summary> 设置实体视图元数据的导入命令。</summary>
        public static WPFEntityViewMeta<T> UseImportCommands<T>(this WPFEntityViewMeta<T> meta)
        {
            // Returns the typed wrapper rather than the inner meta, so chaining keeps the generic
            // API.
            meta.EntityViewMeta.UseCommands(typeof(ImportCommand), typeof(ImportTemplateCommand));
            return meta;
        }
    }
}
