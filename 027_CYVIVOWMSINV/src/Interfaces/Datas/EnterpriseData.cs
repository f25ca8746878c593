using System;



namespace CYVIVO.WMS.INV.Interfaces.Datas
{
    /// <summary>
    /// Enterprise id, code and name. Marked serializable.
    /// </summary>
    [Serializable]
    public class EnterpriseData
    {
        /// <summary>
        /// 企业ID
        /// </summary>
        public double Id { get; set; }
        /// <summary>
        /// 企业编码
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// 企业名称
        /// </summary>
        public string Name { get; set; }
    }
    /// <summary>
    /// Id, code and name of an ERP warehouse. This one is not marked serializable.
    /// </summary>
    public class ErpWarehouseModel
    {
        /// <summary>
        /// ID
        /// </summary>
        public double Id { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }
    }
}
