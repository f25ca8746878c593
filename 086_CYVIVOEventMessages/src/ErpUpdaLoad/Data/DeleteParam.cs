using System;

namespace CYVIVO.EventMessages.ErpUpdaLoad.Data
{
    /// <summary>
    /// ERP删除参数：要删除的单据内码，多个以逗号分隔
    /// </summary>
    [Serializable]
    public class DeleteParam
    {
        /// <summary>
        /// 单据内码（多个以逗号分隔）
        /// </summary>
        public string Ids { get; set; } = "";
    }
}
