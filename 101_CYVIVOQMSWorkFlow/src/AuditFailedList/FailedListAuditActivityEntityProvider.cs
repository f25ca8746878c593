/*
 * Supplies the FailedListAudit entity behind an audit activity. It reads FailedListAuditId from
 * the workflow's variables JSON. With no id set it returns a new, unsaved audit. Otherwise it
 * loads the stored audit with its view properties and checks the current user's warehouse and
 * factory rights before returning it.
 */
namespace CYVIVO.QMS.WorkFlow.AuditFailedList;

using CYVIVO.Core.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.WorkFlows.QMS.UnqualifiedAudit;
using CYVIVO.QMS.AuditFailedList;
using CYVIVO.QMS.Common;
using CYVIVO.WorkFlow.Base.Common;

public class FailedListAuditActivityEntityProvider : IActivityEntityProvider<FailedListAudit>
{
    public Entity GetActivityEntity(GetActivityEntityInput input)
    {
        UnqualifiedAuditVariable unqualifiedAuditVariable =input.VariablesJson.ToJsonObjectCore<UnqualifiedAuditVariable>();
        // A null id yields an empty entity rather than an error.
        if (unqualifiedAuditVariable.FailedListAuditId == null)
        {
            FailedListAudit failedListAudit = new FailedListAudit();
            return failedListAudit;
        }
        FailedListAudit eAudit= RF.GetById<FailedListAudit>(unqualifiedAuditVariable.FailedListAuditId, new EagerLoadOptions().LoadWithViewProperty());
        if(eAudit == null)
        {
            // An id that is present but points at no stored audit is treated as an error, unlike a
            // missing id.
            throw new ValidationException("无法查询到该单据。".L10N());
        }
        // The access check runs against the loaded audit's own warehouse and factory, so it can
        // only happen after loading.
        AppRuntime.Service.Resolve<EmployeeAuthController>().CheckEmployeeAuth(AppRuntime.IdentityId, eAudit.WarehouseId, eAudit.FactoryId);
        return eAudit;
    }
}
