namespace CYVIVO.Wpf
{
    /// <summary>
    /// 视图组的名称（视图配置与模板按它们取视图）
    /// </summary>
    public static class ViewGroupNames
    {
        /// <summary>列表视图</summary>
        public const string ListView = "ListView";
    }
}
