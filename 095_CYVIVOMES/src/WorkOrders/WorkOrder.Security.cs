/*
 * Adds the string BatchNo to the work order, stored in BatchNoProperty and read and written
 * directly with no checks in this class.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WorkOrders
{
    public partial class WorkOrder
    {
        /// <summary>
        /// 批号：防伪采集时优先于上一条采集记录的批号
        /// </summary>
        [Label("批号")]
        public static readonly Property<string> BatchNoProperty = P<WorkOrder>.Register(e => e.BatchNo);
        public string BatchNo
        {
            get { return GetProperty(BatchNoProperty); }
            set { SetProperty(BatchNoProperty, value); }
        }
    }
}
