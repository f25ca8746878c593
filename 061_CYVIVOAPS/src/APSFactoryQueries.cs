namespace CYVIVO.APS
{
    /// <summary>
    /// APS 视图查询：以 SQL 文本给出视图的数据来源
    /// </summary>
    public static class APSFactoryQueries
    {
        /// <summary>
        /// 视图 SQL；为空时视图按实体名对应的同名视图读取
        /// </summary>
        public static object Query(string sql)
        {
            return sql ?? string.Empty;
        }
    }
}
