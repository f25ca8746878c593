/*
 * Defines integer group values for commands; the existing summary says toolbars sort commands by
 * ascending group and separate the groups. The five base groups sit at 0, 10, 30, 50 and 70. Each
 * alias below maps onto one of those or onto 20, 40, 60 or 80, so several names share one value
 * and compare equal.
 */
namespace CYVIVO
{
    /// <summary>
    /// 命令的分组：桌面客户端的工具栏按分组的值从小到大排放命令，组与组之间加分隔。
    /// 命令特性（CommandAttribute.GroupType）与元数据（WPFCommand.GroupType、094 的命令元数据）都以 int 保存分组，
    /// 所以这里的分组是 int 常量；File、Edit、Operator、Scm、System 是可选的五个基本分组，其余是它们附近的别名。
    /// </summary>
    public static class CommandGroupType
    {
        /// <summary>
        /// Base values are spaced by ten. This leaves room for aliases such as Data (20) or
        /// QueryGroup (40) to sort between two base groups.
        /// </summary>
        public const int File = 0;
        public const int Edit = 10;
        public const int Operator = 30;
        public const int Scm = 50;
        public const int System = 70;

        // 编辑：增、删、改、存
        public const int Add = 10, Create = 10, CreateOrUpdate = 10, Delete = 10, CRUD = 10, DraftEdit = 10, DataEditor = 10, CommonEditGroup = 10;
        // 数据：导入、导出、打印
        public const int Data = 20, DataOperation = 20, Import = 20, Export = 20;
        // 业务操作
        public const int AuxiliaryOperation = 30, Business = 30, Custom = 30, Default = 30, Generic = 30, Normal = 30, OperateTask = 30,
            Operation = 30, Processing = 30, Production = 30, Combination = 30, ButtonGroup = 30, 工具 = 30;
        // 查询与树
        public const int QueryGroup = 40, TreeListCommandGroup = 40;
        // 管理与安全
        public const int ManagerGroup = 60, Security = 60;
        // 系统、菜单与说明
        public const int Menus = 70, Toolbar = 70, Context = 70, Information = 80, About = 80;
    }
}
