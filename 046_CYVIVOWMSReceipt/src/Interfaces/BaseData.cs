using System;

namespace CYVIVO.WMS.Receipt.Interfaces
{
    /// <summary>
    /// 基础资料下拉数据（编号、名称）
    /// </summary>
    [Serializable]
    public class BaseData
    {
        /// <summary>Id</summary>
        public double Id { get; set; }
        /// <summary>编号</summary>
        public string Code { get; set; }
        /// <summary>名称</summary>
        public string Name { get; set; }
    }
}
