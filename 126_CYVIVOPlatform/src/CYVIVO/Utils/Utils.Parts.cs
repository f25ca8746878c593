using System;

namespace CYVIVO.Utils
{
    /// <summary>
    /// 字符串按枚举显示名转枚举值（EnumViewModel.LabelToEnum 的扩展写法）
    /// </summary>
    public static class EnumLabelStringExtension
    {
        public static object LabelToEnum(this string label, Type enumType)
        {
            return EnumViewModel.LabelToEnum(label, enumType);
        }
    }
}
