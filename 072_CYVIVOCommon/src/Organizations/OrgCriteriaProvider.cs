/*
 * Routes an advanced criteria query to a controller chosen by the query's entity type.
 * Organization and OrganizationLevel queries go to OrganizationController, CustomEmployee to
 * EmployeeController and CustomPosition to PositionController, each resolved from
 * AppRuntime.Service on every call.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Common.Employees;
using CYVIVO.Common.Positions;

namespace CYVIVO.Common.Organizations
{
    //级次组织高级查询器
    public class OrgCriteriaProvider :ICriteriaQueryProvider
    {
        public EntityList GetList(CriteriaQuery query)
        {
            if (query.EntityType == typeof(Organization))
            {
                return AppRuntime.Service.Resolve<OrganizationController>().GetOrganizations(query);
            }
            else if (query.EntityType == typeof(OrganizationLevel))
            {
                return AppRuntime.Service.Resolve<OrganizationController>().GetOrganizationLevels(query);
            }
            //添加人员高级查询
            else if (query.EntityType == typeof(CustomEmployee))
            {
                return AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeUsers(query);
            }
            //添加职位高级查询
            else if (query.EntityType == typeof(CustomPosition))
            {
                return AppRuntime.Service.Resolve<PositionController>().GetPositions(query);
            }

            // Any other entity type falls through to an empty list rather than an error, so an
            // unhandled type quietly returns no rows.
            return new EntityList<Entity>();
        }       
    }
}
