/*
 * Enumerations whose members carry a Label attribute holding their Chinese display text, covering
 * yes/no flags, field types, result states and sync states for the transfer code.
 */
using CYVIVO.ObjectModel;
namespace CYVIVO.FeiShu.Trancefer.Category
{
    #region 增量同步
    public enum IncrementalSyncCategory
    {
        [Label("是")]
        Yes = 1,

        [Label("否")]
        No = 0,
    }
    #endregion

    #region 是否必填
    public enum IsRequiredCategory
    {
        [Label("否")]
        No = 0,

        [Label("是")]
        Yes = 1,
    }
    #endregion

    #region 操作状态
    /// <summary>
    /// No member has the value 0, so an uninitialized field of this type holds a value that is
    /// neither Add nor Update.
    /// </summary>
    public enum OperationStatusCategory
    {
        [Label("新增")]
        Add = 2,

        [Label("修改")]
        Update = 1,
    }
    #endregion

    #region 类型
    public enum FieldTypeCategory
    {
        [Label("文本")]
        Text = 1,

        [Label("数字")]
        Number = 2,

        [Label("日期")]
        Date = 3,

        [Label("布尔")]
        Bool = 4,
    }
    #endregion

    #region 是否成功枚举类
    /// <summary>
    /// Failed is 0, so a field of this type reads as failed until it is set.
    /// </summary>
    public enum SuccessFaildCategory
    {
        [Label("成功")]
        Success = 1,

        [Label("失败")]
        Failed = 0,
    }
    #endregion

    #region 类型
    public enum FeiShuBindTypeCategory
    {
        [Label("物料照片回传飞书多维表格")]
        ItemType = 0,

        [Label("成品入库ASN成品回传飞书多维表格")]
        CpType = 1,

        [Label("成品入库ASN配件回传飞书多维表格")]
        PjType = 2,
    }
    #endregion

    #region 同步状态
    /// <summary>
    /// Running is 0, so a newly created default value reads as running.
    /// </summary>
    public enum SyncStatusCategory
    {
        [Label("执行中")]
        Running = 0,

        [Label("完成")]
        Completed = 1,

        [Label("失败")]
        Failed = 2
    }
    #endregion
}
