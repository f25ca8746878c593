using System.ComponentModel.DataAnnotations;

namespace CYVIVO.Core.Interfases.Datas
{
    /// <summary>
    /// SCADA配置参数实体类
    /// </summary>
    public class SCADA
    {
        /// <summary>
        /// 地址
        /// </summary>
        public string Url { get; set; }
    }
}
