namespace CYVIVO.Wpf.Editors
{
    public partial class SpinEditorConfig
    {
        /// <summary>小数位数：输入的值按它舍入（0 为整数），为空时不限</summary>
        public int? Decimals { get; set; }
    }
}
