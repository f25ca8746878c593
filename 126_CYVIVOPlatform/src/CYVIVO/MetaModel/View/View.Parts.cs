using System;
using System.Collections.Generic;

namespace CYVIVO.MetaModel.View
{
    /// <summary>
    /// 命令的分组（界面上命令按组排放；元数据中以 int 保存）
    /// </summary>
    public enum CommandGroupType
    {
        File, Edit, Operator, Scm, System,
        Add, Create, CreateOrUpdate, Delete, CRUD, DraftEdit, DataEditor, CommonEditGroup,
        Data, DataOperation, Import, Export, QueryGroup, Security, Information, About,
        Menus, Toolbar, Context, ButtonGroup, TreeListCommandGroup, ManagerGroup, Combination,
        AuxiliaryOperation, Business, Custom, Default, Generic, Normal, OperateTask, Operation, Processing, Production,
        工具,
    }

    /// <summary>
    /// 桌面客户端的命令登记：客户端启动时把默认命令、查询命令的类型加入这里
    /// </summary>
    public static class WPFCommandNames
    {
        /// <summary>
        /// 全部默认命令的类型
        /// </summary>
        public static List<Type> AllDefaultCommands { get; } = new List<Type>();

        /// <summary>
        /// 查询界面的命令类型
        /// </summary>
        public static List<Type> QueryCommands { get; } = new List<Type>();
    }
}
