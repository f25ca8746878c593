using CYVIVO.Inventory.Onhands;

namespace CYVIVO.WMS.INV.Interfaces.Datas
{
    /// <summary>
    /// Keyword query for counts, adding an area code to the shared keyword filter.
    /// </summary>
    public class Keywords : KeywordDatas
    {
        /// <summary>
        /// 储区编码
        /// </summary>
        public string AreaCode { get; set; }
    }
}
