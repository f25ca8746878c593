using System;

namespace CYVIVO.Domain
{
    /// <summary>
    /// 属性在界面的哪些地方显示（可组合）
    /// </summary>
    [Flags]
    public enum ShowInWhere
    {
        /// <summary>
        /// 不显示
        /// </summary>
        Hide = 0,

        /// <summary>
        /// 列表
        /// </summary>
        List = 1,

        /// <summary>
        /// 明细（表单查看）
        /// </summary>
        Detail = 2,

        /// <summary>
        /// 编辑
        /// </summary>
        Edit = 4,

        /// <summary>
        /// 新增
        /// </summary>
        Add = 8,

        /// <summary>
        /// 查看
        /// </summary>
        View = 16,

        /// <summary>
        /// 查询框
        /// </summary>
        SearchBox = 32,

        /// <summary>
        /// 列表（同 List）
        /// </summary>
        列表 = List,

        /// <summary>
        /// 录入：明细、编辑与新增的表单
        /// </summary>
        录入 = Detail | Edit | Add,

        /// <summary>
        /// 表格
        /// </summary>
        Table = 64,

        /// <summary>
        /// 表单
        /// </summary>
        Form = 128,

        /// <summary>
        /// 所有地方
        /// </summary>
        All = List | Detail | Edit | Add | View | SearchBox | Table | Form,

        // 桌面客户端的部分使用的同义名：明细（Details）、查询（Search）、选择视图的列表（Selection）、列表视图、明细视图、查询视图、子列表
        Details = Detail, Search = SearchBox, Selection = List,
        ListView = List, DetailsView = Detail, QueryView = SearchBox, ChildrenList = Table, CastedChildrenList = Table,
        /// <summary>
        /// 所有地方（同 All）
        /// </summary>
        ShowAll = All,
        /// <summary>
        /// 不显示（同 Hide）
        /// </summary>
        None = Hide,
        // 桌面客户端的其他名称：主视图、表格与选择视图是列表，明细视图是明细，查询控件是查询框，批量新增/编辑是新增/编辑
        MainView = List, GridList = List, Grid = List, SelectionView = List,
        DetailView = Detail, EntityDetailView = Detail, BothListAndView = List | Detail,
        SearchControl = SearchBox, BatchNewViewAppend = Add, BatchEditViewAppend = Edit,
        // 桌面客户端的部件使用的同义名：编辑器、快速与高级查询（查询框）、单选与多选的选择视图（表格）
        Editor = Edit, QuickFilter = SearchBox, AdvancedFilter = SearchBox, Single = Table, Multi = Table, AllLayout = All,
        // 元数据维护（116）使用的名称：主列表、主表格与导航列表的标题是列表，明细标题是明细，不显示
        MainTitle = List, MainGrid = List, NavigationTitle = List, DetailTitle = Detail, Nowhere = Hide, Both = List | Detail, Query = SearchBox,
        // 只作查询条件（查询框）、不显示、引用选择器（列表）
        OnlyCondition = SearchBox, ReferenceSelector = List,
        // 030 的打印机配置：明细视图的编辑与新增
        DetailView_Edit = Edit, DetailView_New = Add,
        // 036 的打印采集：查询面板是查询框，新增、编辑面板是新增、编辑
        QueryPanel = SearchBox, NewPanel = Add, EditPanel = Edit,
    }
}
