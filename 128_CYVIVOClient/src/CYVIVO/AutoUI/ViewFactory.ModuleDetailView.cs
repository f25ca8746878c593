/*
 * Adds a module-aware overload: it builds the ordinary detail view and then tags it with the
 * module key.
 */
using System;
using CYVIVO.Wpf;

namespace CYVIVO.AutoUI
{
    public static partial class ViewFactory
    {
        /// <summary>所在模块（菜单项）为 <paramref name="moduleKey"/> 的明细视图；权限按模块检查</summary>
        public static DetailLogicalView CreateDetailView(Type entityType, string viewGroup, string moduleKey)
        {
            // With two arguments this resolves to the two-parameter overload, not to itself, so
            // there is no recursion.
            var view = CreateDetailView(entityType, viewGroup);
            view.ModuleKey = moduleKey;
            return view;
        }
    }
}
