namespace CYVIVO.APS.Common.Schedulings
{
    /// <summary>
    /// UnChanged is 0 and so is the default value.
    /// </summary>
    public enum DBOperateType
    {
        UnChanged = 0,
        Insert = 1,
        Modified = 2,
        Delete = 3,

        None = UnChanged,
        Added = Insert,
        DELETE = Delete,
        delete = Delete,
        删除 = Delete
    }
}
