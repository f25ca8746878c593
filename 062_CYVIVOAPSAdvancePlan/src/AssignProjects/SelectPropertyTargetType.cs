/*
 * Adds a GetTargetType extension to SelectProperty values. It reads the SelectPropertyAttribute on
 * the matching enum field and returns its TargetType, falling back to "Str" when there is no such
 * attribute or the lookup throws.
 */
using System;
using System.Linq;
using CYVIVO.APS.AdvancePlan.AssignProjects.Attributes;

namespace CYVIVO.APS.AdvancePlan.AssignProjects
{
    public static class SelectPropertyTargetType
    {
        /// <summary>
        /// 返回筛选属性目标类型
        /// </summary>
        /// <param name="sEnum">枚举</param>
        /// <returns></returns>
        public static string GetTargetType(this SelectProperty sEnum)
        {
            try
            {
                // An undefined value gives a null name, GetField(null) then throws, and the catch
                // returns "Str".
                string enumName = Enum.GetName(typeof(SelectProperty), sEnum);
                Type type = typeof(SelectProperty);
                object[] objs = type.GetField(enumName).GetCustomAttributes(false);
                // Matches the attribute's exact type, so a subclass of SelectPropertyAttribute is
                // not picked up.
                var obj = objs.FirstOrDefault(p => p.GetType().Equals(typeof(SelectPropertyAttribute)));
                var temp = obj as SelectPropertyAttribute;
                return temp == null ? "Str" : temp.TargetType;
            }
            catch
            {
                return "Str";
            }
        }
    }
}
