/*
 * Holds a string extension that forwards to EnumViewModel.LabelToEnum and a helper that clones a
 * list of entities into a new list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;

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

    /// <summary>
    /// 深拷贝：实体列表按实体克隆（含引用实体与子列表），含主键与状态，拷贝与原对象互不影响
    /// </summary>
    public static class DeepCopy
    {
        public static List<T> Clone<T>(List<T> source) where T : Entity
        {
            // A null list stays null rather than becoming empty.
            if (source == null) return null;
            return source.Clone(CloneActions.All).ToList();
        }
    }
}
