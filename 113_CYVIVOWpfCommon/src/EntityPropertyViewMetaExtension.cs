/*
 * Chained extension methods that switch a property's view metadata to a specific custom editor.
 * Each one sets EditorName with nameof, which matches the key under which the module registers
 * that editor type. It then creates a fresh config object of the type that editor reads, stores it
 * on the metadata, and lets the caller adjust it through the optional callback.
 */
using System;
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf.Common.Catalogs;
using CYVIVO.Wpf.Common.Editors;
using CYVIVO.Wpf.Editors;

namespace CYVIVO.Wpf.Common
{
    /// <summary> 实体属性视图元数据扩展方法类。 </summary>
    public static class EntityPropertyViewMetaExtension
    {
        /// <summary> 目录编辑器。</summary>
        public static WPFEntityPropertyViewMeta<T> UseCatalogEditor<T>(this WPFEntityPropertyViewMeta<T> meta, Action<CatalogEditorConfig> action = null)
        {
            // Config is stored before the callback runs, so the callback edits the same instance
            // the editor will read. With a null action the defaults stay. Calling another
            // Use*Editor later replaces both the name and the config.
            meta.ViewMeta.EditorName = nameof(CatalogEditor);
            var config = new CatalogEditorConfig();
            meta.ViewMeta.Config = config;
            action?.Invoke(config);
            return meta;
        }

        /// <summary> 打印机编辑器。</summary>
        public static WPFEntityPropertyViewMeta<T> UsePrinterEditor<T>(this WPFEntityPropertyViewMeta<T> meta, Action<PrinterConfig> action = null)
        {
            // Same pattern as the catalog editor, with PrinterConfig as the settings object.
            meta.ViewMeta.EditorName = nameof(PrinterEditor);
            var config = new PrinterConfig();
            meta.ViewMeta.Config = config;
            action?.Invoke(config);
            return meta;
        }

        /// <summary> 使用提示编辑器。</summary>
        public static WPFEntityPropertyViewMeta<T> UseTipsEditor<T>(this WPFEntityPropertyViewMeta<T> meta, Action<TextEditorConfig> action = null)
        {
            // The tips, error and barcode editors all take TextEditorConfig, so one callback shape
            // configures any of the three.
            meta.ViewMeta.EditorName = nameof(TipsEditor);
            var config = new TextEditorConfig();
            meta.ViewMeta.Config = config;
            action?.Invoke(config);
            return meta;
        }

        /// <summary> 使用错误编辑器。</summary>
        public static WPFEntityPropertyViewMeta<T> UseErrorEditor<T>(this WPFEntityPropertyViewMeta<T> meta, Action<TextEditorConfig> action = null)
        {
            meta.ViewMeta.EditorName = nameof(ErrorEditor);
            var config = new TextEditorConfig();
            meta.ViewMeta.Config = config;
            action?.Invoke(config);
            return meta;
        }

        /// <summary> 使用条码编辑器。</summary>
        public static WPFEntityPropertyViewMeta<T> UseBarcodeEditor<T>(this WPFEntityPropertyViewMeta<T> meta, Action<TextEditorConfig> action = null)
        {
            meta.ViewMeta.EditorName = nameof(BarcodeEditor);
            var config = new TextEditorConfig();
            meta.ViewMeta.Config = config;
            action?.Invoke(config);
            return meta;
        }

        /// <summary> 选择文件编辑器。</summary>
        public static WPFEntityPropertyViewMeta<T> UseFileSelectEditor<T>(this WPFEntityPropertyViewMeta<T> meta, Action<FileSelectEditorConfig> action = null)
        {
            meta.ViewMeta.EditorName = nameof(FileSelectEditor);
            var config = new FileSelectEditorConfig();
            meta.ViewMeta.Config = config;
            action?.Invoke(config);
            return meta;
        }

        /// <summary> 使用编号段位编辑器。</summary>
        public static WPFEntityPropertyViewMeta<T> UseNumberSegmentEditor<T>(this WPFEntityPropertyViewMeta<T> meta, Action<PagingLookUpEditorConfig> action = null)
        {
            // The number segment editor reuses the paged look-up config type, so its options are
            // those of a paged look-up.
            meta.ViewMeta.EditorName = nameof(NumberSegmentEditor);
            var config = new PagingLookUpEditorConfig();
            meta.ViewMeta.Config = config;
            action?.Invoke(config);
            return meta;
        }
    }
}
