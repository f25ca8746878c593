using CYVIVO.Domain;

namespace CYVIVO.APS.Scheduling.PlanTasks.ViewModel
{
    /// <summary>
    /// 生产令号对应工厂的视图模型
    /// </summary>
    public class ProductOrderFactoryViewModel : CYVIVO.Domain.ViewModel
    {
        /// <summary>
        /// 生产令号Id
        /// </summary>
        public double ProductOrderId { get; set; }
        /// <summary>
        /// 工厂Id
        /// </summary>
        public double FactoryId { get; set; }
        /// <summary>
        /// 工厂Name
        /// </summary>
        public string FactoryName { get; set; }
    }
}
