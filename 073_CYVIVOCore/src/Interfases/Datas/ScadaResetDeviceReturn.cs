using System;

namespace CYVIVO.Core.Interfases.Datas
{
    /// <summary>
    /// Scada异常复位返回实体类
    /// </summary>
    [Serializable]
    public class ScadaResetDeviceReturn
    {
        /// <summary>
        /// 设备编码
        /// </summary>
        public string AssetsCode { get; set; }

        /// <summary>
        /// 是否成功
        /// </summary>
        public bool Status { get; set; }

        /// <summary>
        /// 消息
        /// </summary>
        public string Message { get; set; }
    }
}
