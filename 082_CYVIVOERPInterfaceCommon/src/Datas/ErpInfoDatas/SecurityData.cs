/*
 * Extends ErpInfoData with fourteen string fields for several codes, times and descriptive names;
 * every value, including PutCodeNum and UnionTime, is a string, so any parsing or formatting is
 * left to the code that fills or reads it.
 */
#nullable disable

namespace CYVIVO.ERPInterface.Common.Datas.ErpInfoDatas
{
    public partial class SecurityData : ErpInfoData
    {
        public string HostCodeStr { get; set; }
        public string HandleCodeStr { get; set; }
        public string HandleCodeStrB { get; set; }
        public string HideCode { get; set; }
        public string UnionCodeA { get; set; }
        public string UnionCodeB { get; set; }
        public string UnionCodeC { get; set; }
        public string PutCodeNum { get; set; }
        public string UnionTime { get; set; }
        public string DepartMentName { get; set; }
        public string ProdName { get; set; }
        public string ModelTypeName { get; set; }
        public string LanguageTypeName { get; set; }
        public string DataUnionID { get; set; }
    }
}
