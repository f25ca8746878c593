using System.Xml.Serialization;
using System.Linq.Expressions;

using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.Common.Schdules
{
    #region entityJobContext

    /// <summary>
    /// Job上下文
    /// </summary>
    public partial class JobContext
    {
        /// <summary>
        /// Key
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// 调度名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 任务Job
        /// </summary>
        public string JobClass { get; set; }

        /// <summary>
        /// 方法参数
        /// </summary>
        public string Parameter { get; set; }

        /// <summary>
        /// 锁超时
        /// </summary>
        public int LockTimeOut { get; set; }

        /// <summary>
        /// 库存组织
        /// </summary>
        public int? InvOrg { get; set; }

        /// <summary>
        /// Double to match the double ids used by the entities here.
        /// </summary>
        public double IdentityId { get; set; }
    }

    #endregion
}
