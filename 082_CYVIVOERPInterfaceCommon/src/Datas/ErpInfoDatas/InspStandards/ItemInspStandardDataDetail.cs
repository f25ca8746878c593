#nullable disable

namespace CYVIVO.ERPInterface.Common.Datas.ErpInfoDatas.InspStandards
{
    [System.Serializable]
    public partial class ItemInspStandardDataDetail : InspStandardDataDetailBase
    {
    }
}
