using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CYVIVO.MetaModel.View
{
    /// <summary>
    /// 视图的编辑方式
    /// </summary>
    public enum EditMode
    {
        /// <summary>可编辑</summary>
        YesEdit = 0,
        /// <summary>不可编辑</summary>
        NoneEdit = 1,
        /// <summary>在列表中直接编辑</summary>
        Directly = 2,
    }

    /// <summary>
    /// 命令的显示方式
    /// </summary>
    public enum CommandDisplayMode
    {
        /// <summary>默认（图标与文字）</summary>
        Default = 0,
        /// <summary>只显示文字</summary>
        Text = 1,
        /// <summary>只显示图标</summary>
        HideLabel = 2,
        /// <summary>显示在工具栏</summary>
        ToolBar = 3,
        /// <summary>显示在右键菜单</summary>
        ContextMenu = 4,
        /// <summary>工具栏与右键菜单都显示</summary>
        Both = 5,
        /// <summary>显示在列表与实体视图的底部</summary>
        ListAndEntityViewFooter = 6,
        /// <summary>列表工具栏的按钮（同 ToolBar）</summary>
        列表工具栏按钮 = ToolBar,
    }

    /// <summary>
    /// 命令生成的控件的位置
    /// </summary>
    public enum CommandLocation
    {
        /// <summary>工具栏</summary>
        Toolbar = 0,
        /// <summary>右键菜单</summary>
        ContextMenu = 1,
        /// <summary>工具栏与右键菜单</summary>
        ContextMenuAndToolBar = 2,
        /// <summary>工具栏中间</summary>
        MiddleToolbar = 3,
        /// <summary>顶层视图的工具栏</summary>
        TopViewToolbar = 4,
        /// <summary>最后一组之后</summary>
        AfterLastGroup = 5,
        /// <summary>工具栏项之后，作为按钮</summary>
        AfterToolBarItemAsButton = 6,
        /// <summary>右侧选择器</summary>
        RightPicker = 7,
    }
}

namespace CYVIVO.MetaModel.View
{
    /// <summary>
    /// 子属性视图的附加视图类型（保存为整数；为空表示未选择）
    /// </summary>
    public enum AttachViewType
    {
    }
}
