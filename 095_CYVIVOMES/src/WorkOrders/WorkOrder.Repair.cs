/*
 * Adds the boolean UseOldSn to the work order, stored in UseOldSnProperty; as a non-nullable bool
 * it is always true or false, with no unset state.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WorkOrders
{
    public partial class WorkOrder
    {
        /// <summary>
        /// 维修采集时是否允许沿用旧条码（不做条码置换）
        /// </summary>
        [Label("允许使用旧条码")]
        public static readonly Property<bool> UseOldSnProperty = P<WorkOrder>.Register(e => e.UseOldSn);
        public bool UseOldSn
        {
            get { return GetProperty(UseOldSnProperty); }
            set { SetProperty(UseOldSnProperty, value); }
        }
    }
}
