/*
 * Declares two class-level attributes that only hold values: ChartDefinitionAttribute takes a
 * chart's category and title in its constructor and lets a group name, preview URL and module flag
 * be set beside them, and QuotaAttribute names a quota setting by code and name.
 */
using System;
using CYVIVO.WorkBenchChartBase.Commons;

namespace CYVIVO.Wpf.WorkBenchChartBase.Commons
{
    /// <summary>
    /// 工作台图表的定义：类别（关键指标、关键管理事项）、标题、分组、预览图和所属子系统。
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ChartDefinitionAttribute : Attribute
    {
        public ChartDefinitionAttribute(string category, string title)
        {
            Category = category;
            Title = title;
        }

        public string Category { get; }

        public string Title { get; }

        /// <summary>
        /// GroupName, Url and Module have setters, so they are given as named arguments where the
        /// attribute is applied; Category and Title can only come from the constructor.
        /// </summary>
        public string GroupName { get; set; }

        public string Url { get; set; }

        public ModuleFlag Module { get; set; }
    }

    /// <summary>
    /// 图表对应的指标（指标设置的编码、名称），其目标值画作目标线、定预警级别。
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class QuotaAttribute : Attribute
    {
        public QuotaAttribute(string code, string name)
        {
            Code = code;
            Name = name;
        }

        public string Code { get; }

        public string Name { get; }
    }
}
