using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Core.Enums;
using CYVIVO.Resources.Employees;
using CYVIVO.Items;

namespace CYVIVO.WMS.INV.Count
{
    /// <summary>
    /// 盘点明细保存后物料扩展属性的修改
    /// </summary>
    [DisplayName("库存盘点明细保存物料扩展属性")]
    [Description("库存盘点明细物料扩展属性")]
    public class StockCountDetailSubmitted : OnSubmitted<StockCountDetail>
    {
        /// <summary>
        /// 执行操作
        /// </summary>
        protected override void Invoke(StockCountDetail entity, EntitySubmittedEventArgs e)
        {
        }
    }
}
