using System;
using System.Collections.Generic;
using System.Linq;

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

    /// <summary>
    /// 视图配置块的类型：通用（实体的视图配置）或模块（模块中使用的视图）
    /// </summary>
    public enum BlockConfigType
    {
        /// <summary>通用</summary>
        Common = 0,
        /// <summary>模块</summary>
        Module = 1,
    }

    /// <summary>
    /// 桌面客户端视图上的一个命令
    /// </summary>
    public class WPFCommand
    {
        /// <summary>命令名（权限的操作键）</summary>
        public string Name { get; set; }
        /// <summary>显示名</summary>
        public string Label { get; set; }
        /// <summary>是否只有管理员可用</summary>
        public bool IsOnlyAdmin { get; set; }
        /// <summary>命令的运行时类型</summary>
        public Type RuntimeType { get; set; }
    }

    /// <summary>
    /// Web 界面视图上的一个命令
    /// </summary>
    public class WebCommand
    {
        /// <summary>命令名（权限的操作键）</summary>
        public string Name { get; set; }
        /// <summary>显示名</summary>
        public string Label { get; set; }
        /// <summary>是否只有管理员可用</summary>
        public bool IsOnlyAdmin { get; set; }
        /// <summary>命令的脚本类名</summary>
        public string ClassName { get; set; }
    }

    /// <summary>
    /// 桌面客户端的实体视图：视图元数据加上视图上的命令
    /// </summary>
    public class WPFEntityViewMeta : EntityViewMeta
    {
        public WPFEntityViewMeta(Type entityType, string viewGroup) : base(entityType, viewGroup) { }

        /// <summary>视图上的命令</summary>
        public List<WPFCommand> Commands { get; } = new List<WPFCommand>();
    }

    /// <summary>
    /// Web 界面的实体视图：视图元数据加上视图上的命令
    /// </summary>
    public class WebEntityViewMeta : EntityViewMeta
    {
        public WebEntityViewMeta(Type entityType, string viewGroup) : base(entityType, viewGroup) { }

        /// <summary>视图上的命令</summary>
        public List<WebCommand> Commands { get; } = new List<WebCommand>();
    }

    /// <summary>
    /// 按配置块生成视图元数据
    /// </summary>
    public static class ViewMetaFactoryBlockExtension
    {
        /// <summary>
        /// 生成实体类型在视图组中的视图元数据。服务器只有实体的视图配置（没有按模块定制的配置块），
        /// 所以通用与模块两种配置块都由实体的视图配置生成；moduleKey 只用于区分调用方。
        /// </summary>
        public static EntityViewMeta Create(this ViewMetaFactory factory, Type entityType, string viewGroup, string moduleKey, BlockConfigType blockConfigType)
        {
            if (factory == null) throw new ArgumentNullException(nameof(factory));
            return factory.Create(entityType, viewGroup);
        }
    }
}
