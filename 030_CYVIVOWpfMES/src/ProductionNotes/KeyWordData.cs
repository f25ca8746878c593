namespace CYVIVO.Wpf.MES.ProductionNotes
{
    /// <summary>
    /// 选择框的查询关键字：选择框写入用户输入的关键字，查询委托按它过滤
    /// </summary>
    public class KeyWordData
    {
        /// <summary>关键字</summary>
        public string KeyWord { get; set; }
    }
}
