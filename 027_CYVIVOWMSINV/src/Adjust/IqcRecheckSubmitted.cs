/*
 * Registers a submit handler for IqcRecheck entities through OnSubmitted; the Invoke override is
 * empty, so a submitted recheck triggers no work here.
 */
using System.ComponentModel;

using CYVIVO.WMS.INV.Inspection;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO;

namespace CYVIVO.WMS.INV.Adjust
{
    /// <summary>
    /// IQC复检保存物料扩展属性
    /// </summary>
    [DisplayName("IQC复检保存物料扩展属性")]
    [Description("IQC复检物料扩展属性")]
    public class IqcRecheckSubmitted : OnSubmitted<IqcRecheck>
    {
        protected override void Invoke(IqcRecheck entity, EntitySubmittedEventArgs e)
        {
        }
    }
}
