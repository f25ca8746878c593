/*
 * Extends InspStandardDataBase with an ItemCode string, the item counterpart of
 * CategoryInspStandardData.
 */
using Newtonsoft.Json.Linq;

#nullable disable

namespace CYVIVO.ERPInterface.Common.Datas.ErpInfoDatas.InspStandards
{
    [System.Serializable]
    public partial class ItemInspStandardData : InspStandardDataBase
    {
        public string ItemCode { get; set; }
    }
}
