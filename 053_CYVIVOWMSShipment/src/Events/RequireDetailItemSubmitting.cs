/*
 * Hooks RequireDetailItem submits through an Invoke override whose body is empty, so every submit
 * action passes with the entity unchanged.
 */
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Instances;
using CYVIVO.WMS.Shipment.PackingRequireBills;

namespace CYVIVO.WMS.Shipment.Events
{
    /// <summary>
    /// 装箱需求单子表保存前事件
    /// </summary>
    [DisplayName("装箱需求单子表保存前事件")]
    public class RequireDetailItemSubmitting : OnSubmitting<RequireDetailItem>
    {
        protected override void Invoke(RequireDetailItem entity, EntitySubmittingEventArgs e)
        {
        }
    }
}
