using System.ComponentModel.DataAnnotations;

namespace CYVIVO.Core.Interfases.Datas
{
    /// <summary>
    /// 配方实体
    /// </summary>
    public class MiItem
    {
        /// <summary>
        /// 参数名称
        /// </summary>
        public string ParamName { get; set; }

        /// <summary>
        /// 参数值
        /// </summary>
        public string ParamValue { get; set; }
    }
}
