/*
 * Registers a before-save handler for FinAsn through OnSubmitting; its Invoke leaves the entity
 * and the save untouched.
 */
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using System.ComponentModel;
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using CYVIVO.Domain.Validation;

namespace CYVIVO.WMS.Receipt
{
    [Description("客供入库保存前事件")]
    [DisplayName("单据保存前事件")]
    public class FinAsnSubmitting :OnSubmitting<FinAsn>
    {
        protected override void Invoke(FinAsn entity, EntitySubmittingEventArgs e)
        { 

        }
    }
}
