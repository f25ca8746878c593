namespace CYVIVO.Wpf.Editors
{
    public partial class BaseEditorConfig
    {
        /// <summary>是否允许不选（空值）；为假时编辑器只给出可选的值</summary>
        public bool AllowNullInput { get; set; } = true;
    }
}
