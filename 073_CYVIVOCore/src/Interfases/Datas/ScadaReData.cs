using System;

namespace CYVIVO.Core.Interfases.Datas
{
    /// <summary>
    /// Scada数据请求基类
    /// </summary>
    [Serializable]
    public class ScadaReData
    {
        /// <summary>
        /// 设备编码
        /// </summary>
        public string AssetCode { get; set; }
    }
}
