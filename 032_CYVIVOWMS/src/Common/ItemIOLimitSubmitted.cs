/*
 * Submitted-event handler for ItemIOLimit; Invoke receives each submitted entity together with its
 * EntitySubmittedEventArgs.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Resources;
using System.ComponentModel;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// 收发控制需求保存物料扩展属性
    /// </summary>
    [DisplayName("收发控制需求保存物料扩展属性")]
    [Description("收发控制需求物料扩展属性")]
    public class ItemIOLimitSubmitted : OnSubmitted<ItemIOLimit>
    {
        protected override void Invoke(ItemIOLimit entity, EntitySubmittedEventArgs e)
        {
        }
    }
}
