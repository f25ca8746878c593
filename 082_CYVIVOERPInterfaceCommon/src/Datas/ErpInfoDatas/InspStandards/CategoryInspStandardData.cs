/*
 * Extends InspStandardDataBase with a QualityCategory string, the category counterpart of
 * ItemInspStandardData's ItemCode.
 */
using Newtonsoft.Json.Linq;


#nullable disable

namespace CYVIVO.ERPInterface.Common.Datas.ErpInfoDatas.InspStandards
{
    [System.Serializable]
    public partial class CategoryInspStandardData : InspStandardDataBase
    {
        public string QualityCategory { get; set; }
    }
}
