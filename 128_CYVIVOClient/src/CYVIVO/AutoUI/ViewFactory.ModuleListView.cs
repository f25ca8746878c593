/*
 * Adds a module-aware overload: it builds the ordinary list view and then stamps the module key on
 * it.
 */
using System;
using CYVIVO.Wpf;

namespace CYVIVO.AutoUI
{
    public static partial class ViewFactory
    {
        /// <summary>模块（<paramref name="moduleKey"/>）中的列表视图</summary>
        public static ListLogicalView CreateListView(Type entityType, string viewGroup, string moduleKey)
        {
            var view = CreateListView(entityType, viewGroup);
            view.ModuleKey = moduleKey;
            return view;
        }
    }
}
