/*
 * Configures persistence and validation for ShiftWorkingHour. Every registered property is mapped
 * to the SHIFT_WORKING_HOUR table with phantom support enabled, and a duplicate rule rejects a
 * second row with the same process, shift date, shift and work group id.
 */
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Domain.Validation;
using CYVIVO.Resources.Employees;
using CYVIVO.Services;
using CYVIVO.EventMessages.MES.GrassSilkWorkHours;
using CYVIVO.Core.Processs;
using CYVIVO.Tech.Processs;
using System.Linq.Expressions;

namespace CYVIVO.MES.ShiftWorkingHours
{
    class ShiftWorkingHourConfig : EntityConfig<ShiftWorkingHour>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {

            base.AddValidations(rules);
            //添加规则 
            rules.AddRule(new HandlerRule()
            {
                Handler = (o, e) =>
                {
                    var machine = o.CastTo<ShiftWorkingHour>();
                    if (machine != null)
                    {
                    }
                }
            });
            //基本重复规则
            rules.Add(new NotDuplicateRule()
            {
                Properties = { ShiftWorkingHour.ProcessIdProperty,ShiftWorkingHour.ShiftDateProperty, ShiftWorkingHour.ShiftProperty , ShiftWorkingHour.WorkGroupIdProperty },
                MessageBuilder = e =>
                {
                    var entity = e as ShiftWorkingHour;
                    // The message reads Process.Name, WorkGroup.Name and the shift label from the
                    // conflicting entity, so those references must have values for the message to
                    // be built.
                    return "已存在工序[{0}]日期[{1}]班次[{2}班组[{3}]的数据。".L10nFormat(entity.Process.Name, entity.ShiftDate.ToString("yyyy-MM-dd"), entity.Shift.ToLabel(),entity.WorkGroup.Name);
                },

            });
        }


        protected override void ConfigMeta()
        {
            Meta.MapTable("SHIFT_WORKING_HOUR").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
