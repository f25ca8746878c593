/*
 * Supplies dropdown options for an activity property from the ActivityPassType enum, with each
 * member's LabelAttribute text as the shown label and its integer value as the stored value. The
 * property argument is not used.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using CYVIVO.ObjectModel;
using Elsa.Design;
using Elsa.Metadata;

namespace CYVIVO.WorkFlow.Core.ActivityProperty
{
    /// <summary>
    /// 活动节点下，传递类型属性选项列表提供程序
    /// </summary>
    public class ActivityPassTypeOptionsProvider : IActivityPropertyOptionsProvider
    {
        public object GetOptions(PropertyInfo property)
        {
            List<SelectListItem> items = new List<SelectListItem>();
            Type e1 = typeof(ActivityPassType);
            foreach (object obj in Enum.GetValues(e1))
            {
                // Every ActivityPassType member needs a LabelAttribute, because the cast yields
                // null without one and reading Label then throws.
                var label = ((LabelAttribute)Attribute.GetCustomAttribute(e1.GetMember(obj.ToString())[0], typeof(LabelAttribute))).Label;
                items.Add(new SelectListItem(label, ((int)obj).ToString()));
            }
            return items;
        }
    }
}
