using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Equipments.Models
{
    /// <summary>
    /// 校验类别
    /// </summary>
    public enum CheckCategory
    {
        /// <summary>
        /// 内校
        /// </summary>
        [Label("内校")]
        Self = 5,

        /// <summary>
        /// 外校
        /// </summary>
        [Label("外校")]
        Outside = 10
    }
}
