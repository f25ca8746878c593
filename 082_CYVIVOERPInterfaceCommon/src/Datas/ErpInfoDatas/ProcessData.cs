using System;

#nullable disable

namespace CYVIVO.ERPInterface.Common.Datas.ErpInfoDatas
{
    [Serializable]
    public partial class ProcessData : ErpInfoData
    {
    }
}
