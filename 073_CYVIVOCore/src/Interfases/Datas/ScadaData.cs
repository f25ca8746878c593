using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace CYVIVO.Core.Interfases.Datas
{
    /// <summary>
    /// SCADA数据请求基类
    /// </summary>
    [Serializable]
    public class ScadaData
    {
        /// <summary>
        /// 设备编码
        /// </summary>
        public string AssetCode { get; set; }

        /// <summary>
        /// 采集地址列表
        /// </summary>
        public List<string> TagIDList { get; set; } = new List<string>();
    }
}
