/*
 * After a ShiftType is submitted, rebuilds its stored time slices from its current shifts, rests
 * and overtime by calling GenarateShiftTimeInterval with the type's Id.
 */
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Resources.ShiftTypes;

namespace CYVIVO.APS.Common.ShiftTypes
{
    [DisplayName("班制提交后事件")]
    [Description("更新班次时段")]
    public class ShiftTypeOnSubmitted : OnSubmitted<ShiftType>
    {
        protected override void Invoke(ShiftType entity, EntitySubmittedEventArgs e)
        {
            AppRuntime.Service.Resolve<ShiftTypeExController>().GenarateShiftTimeInterval(entity.Id);
        }
    }
}
