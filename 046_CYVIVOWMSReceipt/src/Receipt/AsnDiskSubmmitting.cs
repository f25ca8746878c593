/*
 * Hooks into AsnDisk submission through OnSubmitting, but Invoke leaves the entity and event
 * arguments untouched.
 */
using CYVIVO.Domain;
using System.ComponentModel;

namespace CYVIVO.WMS.Receipt.Receipt
{
    [DisplayName("AsnDisk码盘明细LPN非*号唯一")]
    [Description("AsnDisk码盘明细LPN非*号唯一")]
    public class AsnDiskSubmmitting : OnSubmitting<AsnDisk>
    {
        protected override void Invoke(AsnDisk entity, EntitySubmittingEventArgs e)
        {
        }
    }
}
