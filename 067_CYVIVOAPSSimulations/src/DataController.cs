using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.Domain;

namespace CYVIVO.APS.Simulations
{
    /// <summary>
    /// 数据层控制器基类
    /// </summary>
    public class DataController
    {
        /// <summary>
        /// 初始化数据层控制器
        /// </summary>
        public DataController()
        {
        }

        /// <summary>
        /// 获取模拟运行对象
        /// </summary>
        public Simulation Sim { protected get; set; }
    }
}
