/*
 * Row change states: UnChanged 0, Insert 1, Modified 2 and Delete 3, then RESET, View, PreDel and
 * AddSend at 4 to 7. The many other names, in several cases and languages, alias the first four.
 */
namespace CYVIVO.APS.Common.Schedulings
{
    public enum DBOperateType
    {
        UnChanged = 0,
        Insert = 1,
        Modified = 2,
        Delete = 3,

        None = UnChanged,
        Unchanged = UnChanged,
        Added = Insert,
        DELETE = Delete,
        delete = Delete,
        删除 = Delete,
        RESET = 4,
        View = 5,
        Add = Insert,
        CREATE = Insert,
        Create = Insert,
        D = Delete,
        Modify = Modified,
        New = Insert,
        NoChange = UnChanged,
        Remove = Delete,
        UPDATE = Modified,
        Update = Modified,
        保留 = UnChanged,
        增加 = Insert,
        /// <summary>待删除（甘特图上不再画出）</summary>
        PreDel = 6,
        /// <summary>新增并已下发</summary>
        AddSend = 7,
    }
}
