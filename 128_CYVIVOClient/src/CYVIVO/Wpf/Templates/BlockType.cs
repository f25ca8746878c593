namespace CYVIVO.Wpf
{
    /// <summary>
    /// 块生成的视图的种类
    /// </summary>
    public enum BlockType
    {
        /// <summary>列表视图</summary>
        List = 0,
        /// <summary>明细视图</summary>
        Detail = 1,
        /// <summary>查询条件视图</summary>
        Condition = 2,
    }
}
