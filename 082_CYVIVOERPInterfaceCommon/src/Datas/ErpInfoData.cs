using System;

namespace CYVIVO.ERPInterface.Common.Datas
{
    /// <summary>
    /// ERP资料数据的基类（各类ERP基础资料与单据数据由它派生）
    /// </summary>
    [Serializable]
    public class ErpInfoData
    {
    }
}
