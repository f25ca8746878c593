/*
 * Lookup edit settings for drop-down choices. They are registered with DevExpress so that they
 * produce a LookUpEdit, and they copy their ItemsSource onto that edit.
 */
using System.Collections;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid.LookUp;

namespace CYVIVO.Wpf.Editors
{
    /// <summary>
    /// 下拉选择编辑器的配置
    /// </summary>
    public class ComboxEditorConfig : BaseEditorConfig
    {
    }

    /// <summary>
    /// 下拉选择的编辑设置：选项（ItemsSource）按显示成员显示、按值成员取值，生成下拉框
    /// </summary>
    public class ComboxEditorSettings : LookUpEditSettings
    {
        static ComboxEditorSettings()
        {
            // The static constructor runs once, before the type is first used, and maps these
            // settings to LookUpEdit.
            EditorSettingsProvider.Default.RegisterUserEditor2(typeof(LookUpEdit), typeof(ComboxEditorSettings), optimized => new LookUpEdit(), () => new ComboxEditorSettings());
        }

        /// <summary>选项</summary>
        public IEnumerable ItemsSource { get; set; }

        protected override void AssignToEditCore(IBaseEdit edit)
        {
            base.AssignToEditCore(edit);
            // ItemsSource is copied only when the target is a LookUpEdit. Other edits get only the
            // base assignments.
            if (edit is LookUpEdit lookUp) lookUp.ItemsSource = this.ItemsSource;
        }
    }
}
