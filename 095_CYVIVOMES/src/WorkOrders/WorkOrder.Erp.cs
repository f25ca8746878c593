/*
 * Adds a nullable ErpState to the work order and defines ErpState with a single member, SHOULDBE.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WorkOrders
{
    public partial class WorkOrder
    {
        /// <summary>
        /// ERP状态（空：未同步）
        /// </summary>
        [Label("ERP状态")]
        public static readonly Property<ErpState?> ErpStateProperty = P<WorkOrder>.Register(e => e.ErpState);
        /// <summary>
        /// Nullable, so the unsynchronized case is null, separate from SHOULDBE, which is 0 and
        /// default(ErpState).
        /// </summary>
        public ErpState? ErpState
        {
            get { return GetProperty(ErpStateProperty); }
            set { SetProperty(ErpStateProperty, value); }
        }
    }

    /// <summary>
    /// 工单的ERP状态
    /// </summary>
    public enum ErpState
    {
        /// <summary>
        /// 应计入（ERP有效工单）
        /// </summary>
        [Label("有效")]
        SHOULDBE = 0,
    }
}
