using System.ComponentModel.DataAnnotations;

namespace CYVIVO.Core.Interfases.Datas
{
    /// <summary>
    /// 配方输出实体类
    /// </summary>
    public class RecipeReturn
    {
        /// <summary>
        /// 设备编码
        /// </summary>
        public string AssetCode { get; set; }

        /// <summary>
        /// 是否成功
        /// </summary>
        public bool Status { get; set; }

        /// <summary>
        /// 返回信息
        /// </summary>
        public string Message { get; set; }
    }
}
