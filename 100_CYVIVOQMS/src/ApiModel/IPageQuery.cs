namespace CYVIVO.QMS.ApiModel
{
    /// <summary>
    /// 定义分页查询接口
    /// </summary>
    public interface IPageQuery
    {
        /// <summary>
        /// 当前页码
        /// </summary>
        int? PageNumber { get; set; }

        /// <summary>
        /// 每页大小
        /// </summary>
        int? PageSize { get; set; }
    }
}
