/*
 * Marks a single property with a caption, a sort index and a TaskDisplayConfig type, and has no
 * behavior of its own.
 */
using System;

namespace CYVIVO.APS.Common.Schedulings
{
    /// <summary>
    /// 属性显示配置
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = false,
    AllowMultiple = false)]
    [System.Runtime.InteropServices.ComVisible(false)]
    public sealed class DisplayConfigAttribute : Attribute
    {
        public DisplayConfigAttribute(string caption, int sortIndex = 1)
        {
            Caption = caption;
            SortIndex = sortIndex;
            DisplayType = TaskDisplayConfig.TASKCONFIG;
        }
        /// <summary>
        /// A call with two arguments binds to the first constructor, which needs no default, so
        /// this one runs only when a display type is passed. It chains to the first and then
        /// overwrites TASKCONFIG.
        /// </summary>
        public DisplayConfigAttribute(string caption, int sortIndex, TaskDisplayConfig displayType = TaskDisplayConfig.TASKCONFIG) : this(caption, sortIndex)
        {
            DisplayType = displayType;
        }
        #region mProps

        /// <summary>
        /// 显示的名称
        /// </summary>
        public string Caption { get; set; }

        /// <summary>
        /// 排序号
        /// </summary>
        public int SortIndex { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public TaskDisplayConfig DisplayType { get; set; }

        #endregion mProps



    }
}
