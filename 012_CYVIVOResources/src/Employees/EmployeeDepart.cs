/*
 * Lists the departments an employee can belong to, each with a fixed integer value and a Chinese
 * display label given by the Label attribute.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.Resources.Employees
{
   public enum EmployeeDepart
    {
        [Label("草丝车间")]
         Silk =0,
        [Label("草坪车间")]
         Lawn =1,
        [Label("仓储物流")]
         WareHouse =2,
        [Label("计划部")]
         Plan = 3,
        [Label("设备部")]
         Equip = 4,
        [Label("财务部")]
         Finance = 5,
        [Label("工艺技术部")]
         Tech = 6,
        [Label("质量部")]
         Quality = 7,
    }
}
