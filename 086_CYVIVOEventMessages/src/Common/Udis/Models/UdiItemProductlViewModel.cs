using CYVIVO.Domain;

namespace CYVIVO.EventMessages.Common.Udis.Models
{
    /// <summary>
    /// Udi物料产品描述视图实体
    /// </summary>
    public class UdiItemProductlViewModel : Entity<double>
    {
        /// <summary>
        /// 物料代码
        /// </summary>
        public string ItemCode { get; set; }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// UdiItemId
        /// </summary>
        public double UdiItemId { get; set; }
    }
}
