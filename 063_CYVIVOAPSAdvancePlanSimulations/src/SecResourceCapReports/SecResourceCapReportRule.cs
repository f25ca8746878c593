/*
 * Rejects adding or updating a report whose SecondaryResourceId another report already uses, with
 * a message naming that resource's Code.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using System.ComponentModel;

namespace CYVIVO.APS.AdvancePlan.Simulations.SecResourceCapReports
{
    [DisplayName("副资源产能表不能重复")]
    [Description("副资源产能表不能重复")]
    public class SecResourceCapReportRule : NotDuplicateRule<SecResourceCapReport>
    {
        public SecResourceCapReportRule()
        {
            Properties.Add(SecResourceCapReport.SecondaryResourceIdProperty);
            Scope = EntityStatusScopes.Add | EntityStatusScopes.Update;
            // Casts the entity and reads SecondaryResource.Code, so the reference must resolve for
            // the message to build.
            MessageBuilder = e => 
            {
                SecResourceCapReport entity = e as SecResourceCapReport;
                return "已存在副资源编码为【{0}】的副资源产能表数据!".L10nFormat(entity.SecondaryResource.Code);
            };
        }
    }
}
