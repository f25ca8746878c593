using System;

namespace CYVIVO.WMS.Receipt.Interfaces
{
    /// <summary>
    /// 上架库位（库位、工位或工位组）
    /// </summary>
    [Serializable]
    public class LocationData
    {
        /// <summary>Id</summary>
        public double Id { get; set; }
        /// <summary>编码</summary>
        public string Code { get; set; }
        /// <summary>名称</summary>
        public string Name { get; set; }
        /// <summary>库区Id</summary>
        public double AreaId { get; set; }
        /// <summary>库区编码</summary>
        public string AreaCode { get; set; }
        /// <summary>库区名称</summary>
        public string AreaName { get; set; }
    }
}
