namespace CYVIVO.Wpf.MES.TaskManagement.Reports
{
    /// <summary>
    /// 数据项下拉选项
    /// </summary>
    public class InspectionItemOption
    {
        /// <summary>数据项标识</summary>
        public string Key { get; set; }

        /// <summary>显示文本</summary>
        public string Display { get; set; }
    }
}
