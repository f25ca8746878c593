/*
 * Builds the organization tree used to pick workflow participants. Department nodes are recursive
 * and have employee leaves, and a node is checked when its name and code match a JSON list of
 * units chosen earlier. With a keyword, the tree is replaced by a flat list of departments and
 * matching employees. The investment-organization scope comes from the global AppRuntime.InvOrg:
 * GetOrgTree may first reset it from the flow definition, and then GetOrganizations filters by it.
 * The class also gathers all employees under a set of organization subtrees and looks up
 * flow-definition category names.
 */
using Newtonsoft.Json;
using CYVIVO.Common.Employees;
using CYVIVO.Common.InvOrg;
using CYVIVO.Common.Organizations;
using CYVIVO.Common.Organizations.Interface;
using CYVIVO.Common.Organizations.Models;
using CYVIVO.Domain;
using CYVIVO.WorkFlow.Core.ActivityProperty;
using System.Collections.Generic;
using System.Linq;
using static CYVIVO.Common.InvOrg.InvOrgIdExtension;

namespace CYVIVO.WorkFlow.Controller
{
    /// <summary>
    /// 工作流组织机构Controller
    /// </summary>
    public class WorkflowOrgController : DomainController, IWorkFlowOrgTree
    {
        private readonly EmployeeController _employeeController;
        private readonly OrganizationController _organizationController;

        public WorkflowOrgController(EmployeeController employeeController,
                                     OrganizationController organizationController)
        {
            this._employeeController = employeeController;
            this._organizationController = organizationController;
        }
        public virtual WorkflowOrganization GetOrgTree(OrgTreeEventBase orgTreeEventBase)
        {
            List<OrganizationalUnit> checkNodes = new List<OrganizationalUnit>();
            // A client can send the literal "undefined" when nothing was selected. That value, and
            // blank input, leave the check list empty.
            if (!string.IsNullOrWhiteSpace(orgTreeEventBase.checkedNodes) && orgTreeEventBase.checkedNodes != "undefined")
            {
                checkNodes = JsonConvert.DeserializeObject<List<OrganizationalUnit>>(orgTreeEventBase.checkedNodes);
            }

            var keyWord = orgTreeEventBase.keyWord;
            // Has to run before GetOrganizations, because it can change AppRuntime.InvOrg, which
            // that query reads next.
            if (orgTreeEventBase.definitionId?.Length>0)
            {
                SetCurrentInvOrg(orgTreeEventBase.definitionId);
            }
            var organizations = GetOrganizations(orgTreeEventBase, AppRuntime.InvOrg);

            // Every employee-organization link is loaded once and filtered in memory for each
            // department, so the recursion does not query per node.
            EntityList<Org2Employee> employees = this.Query<Org2Employee>().ToList(loadOptions: new EagerLoadOptions().LoadWithViewProperty());

            // The root is the first organization with no parent. The keyword filter keeps
            // parentless rows so that a root is still present.
            Organization treeRoot = organizations.FirstOrDefault(c => !c.TreePId.HasValue);

            WorkflowOrganization root = new WorkflowOrganization();
            root.treeId = treeRoot.Id.ToString();
            root.code = treeRoot.Code;
            root.text = treeRoot.Name;
            root.expanded = true;

            // With no keyword, the root's own employees come first, followed by its
            // sub-departments, each built recursively.
            if (string.IsNullOrWhiteSpace(orgTreeEventBase.keyWord))
            {
                root.children.AddRange(GetEmployeeByOrg(treeRoot.Id, employees, checkNodes));
                GetOrgTreeChilds(treeRoot.Id, organizations, employees, root, checkNodes);
            }
            else
            {
                // In keyword mode every non-root organization that passed the query becomes a flat
                // leaf, and check state is not computed.
                var nodes = organizations.Where(c => c.TreePId.HasValue).ToList();
                foreach (var node in nodes)
                {
                    root.children.Add(new WorkflowOrganization
                    {
                        treeId = node.Id.ToString(),
                        code = node.Code,
                        text = node.Name,
                        leaf =true,
                        isDepart = true,
                        iconCls = "x-tree-icon-depart",
                        expanded = true
                    });
                }
                // keyWord was read before GetOrganizations wrapped the field in %. So for "li",
                // departments were queried with "%li%" while employee names are matched in memory
                // against plain "li".
                var emloyeesCheck = employees.Where(c => c.EmployeeName.Contains(keyWord)).ToList();
                foreach (var employee in emloyeesCheck)
                {
                    root.children.Add(new WorkflowOrganization
                    {
                        treeId = employee.EmployeeId.ToString(),
                        code = employee.UserCode,
                        text = employee.EmployeeName,
                        isDepart=false,
                        leaf = true
                    });
                }
                
            }

            return root;
        }

        /// <summary>
        /// The definition lookup runs inside InvOrgs.WithAll, so it can find a definition whatever
        /// the current scope is. When found, its INV_ORG_ID replaces the global AppRuntime.InvOrg,
        /// which later calls also see; when not found, the scope is left as it was.
        /// </summary>
        private void SetCurrentInvOrg(string definitionId)
        {
            using(InvOrgs.WithAll())
            {
                var orgDefinition = DB.Query<WorkFlow.Base.FlowDefinitions.FlowDefinition>().Where(p => p.DefinitionId == definitionId).FirstOrDefault();
                if(orgDefinition!=null)
                {
                    AppRuntime.InvOrg = orgDefinition.GetProperty(INV_ORG_IDProperty);
                }
            }
        }

        /// <summary>
        /// Depth-first: each child department gets its employees and then its own sub-departments.
        /// It adds them to the parent and returns that same parent node. Check state matches on
        /// both Name and Code.
        /// </summary>
        private WorkflowOrganization GetOrgTreeChilds(double rootId, EntityList<Organization> list, EntityList<Org2Employee> employees, WorkflowOrganization root, List<OrganizationalUnit> checkNodes)
        {
            var childlist = list.Where(c => c.TreePId == rootId && c.TreePId.HasValue).ToList();
            childlist.ForEach(c =>
            {
                WorkflowOrganization child = new WorkflowOrganization();
                child.treeId = c.Id.ToString();
                child.code = c.Code;
                child.text = c.Name;
                child.isDepart = true;
                child.isChecked = checkNodes.Any(p=>p.Name==c.Name&&p.Code==c.Code);
                child.children.AddRange(GetEmployeeByOrg(c.Id, employees,checkNodes));
                child = GetOrgTreeChilds(c.Id, list, employees, child, checkNodes);
                // A department with neither employees nor sub-departments becomes a leaf with null
                // children and the department icon, so the client shows it as not expandable.
                if (child.children.Count <= 0)
                {
                    child.leaf = true;
                    child.children = null;
                    child.iconCls = "x-tree-icon-depart";
                }
                root.children.Add(child);
            }
            );

            return root;
        }

        /// <summary>
        /// Makes one leaf per link whose OrganizationId equals orgId. An employee linked to several
        /// departments appears under each of them.
        /// </summary>
        private List<WorkflowOrganization> GetEmployeeByOrg(double orgId, EntityList<Org2Employee> employees,List<OrganizationalUnit> checkNodes)
        {
            List<WorkflowOrganization> List = new List<WorkflowOrganization>();
            employees.Where(c => c.OrganizationId == orgId).ToList()
                .ForEach(em =>
                {
                    WorkflowOrganization user = new WorkflowOrganization();
                    user.treeId = em.EmployeeId.ToString();
                    user.code = em.UserCode;
                    user.text = em.EmployeeName;
                    user.isDepart = false;
                    user.leaf = true;
                    user.isChecked = checkNodes.Any(c=>c.Name==em.EmployeeName && c.Code==em.UserCode);
                    List.Add(user);
                }
            );

            return List;
        }

        private EntityList<Organization> GetOrganizations(OrgTreeEventBase orgTreeEventBase, int? invOrg)
        {
          
            var queryFilter = this.Query<Organization>();

            // Rows with InvOrgId 0 are kept next to the current scope, so shared organizations
            // show up in every scope.
            if (invOrg.HasValue)
            {
                queryFilter.Where(p => p.InvOrgId == invOrg || p.InvOrgId == 0);
            }

            if (!string.IsNullOrWhiteSpace(orgTreeEventBase.keyWord))
            {
                // This rewrites the caller's keyWord field to the %-wrapped form; the caller's
                // object keeps the change.
                orgTreeEventBase.keyWord = "%" + orgTreeEventBase.keyWord + "%";

                queryFilter.Where(p => p.Name.Contains(orgTreeEventBase.keyWord) || p.TreePId == null);
            }

            return queryFilter.ToList(loadOptions: new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// Walks the subtree under orgId and adds each linked employee id that is not already in
        /// employeeIds. The shared list removes duplicates across departments and across calls.
        /// Employees are fetched through the organization controller once per department.
        /// </summary>
        private void GetOrgTreeChildEmployeeIds(double orgId, EntityList<Organization> allOrganizations,List<double> employeeIds)
        {
            var childOrgs = allOrganizations.Where(c => c.TreePId == orgId && c.TreePId.HasValue).ToList();
            var currentOrgEmployees = _organizationController.GetOrg2EmployeeList(new Org2Employee() {  OrganizationId=orgId}, null, null);
            if (currentOrgEmployees.IsNotEmpty())
            {
                currentOrgEmployees.ForEach(item =>
                {
                    if(!employeeIds.Any(c=>c==item.EmployeeId))
                    {
                        employeeIds.Add(item.EmployeeId);
                    }
                });
            }
            childOrgs.ForEach(c => { GetOrgTreeChildEmployeeIds(c.Id, allOrganizations, employeeIds); });
        }

        public virtual EntityList<Employee> GetEmployeesInOrganization(List<double> orgIds)
        {
            EntityList<Employee> employees = new EntityList<Employee>();
            List<double> EmployeeIds = new List<double>();
            // An empty keyword loads every organization in the current scope, so full subtrees can
            // be walked.
            var allOrganizations = GetOrganizations(new OrgTreeEventBase() { keyWord = string.Empty,asyncQuery=false }, AppRuntime.InvOrg);
            foreach (var orgId in orgIds)
            {
               GetOrgTreeChildEmployeeIds(orgId, allOrganizations, EmployeeIds);
            }
            // When no employee is found, an empty list is returned and the employee query is
            // skipped.
            if (EmployeeIds.IsNotEmpty())
            {
                employees= _employeeController.GetEmployeeList(EmployeeIds);
            }

            return employees;
        }

        public virtual string GetFlowDefCategoryName(string defineId)
        {
            // Returns null when no definition has this id.
            var category = this.Query< WorkFlow.Base.FlowDefinitions.FlowDefinition >().Where(w => w.DefinitionId == defineId)
                .FirstOrDefault()?.CategoryName;

            return category;
        }


        public virtual System.Collections.Generic.List<string> GetAllFlowDefCategoryName()
        {
            // Takes the category names from the category manager's list, called with a default
            // paging object and a null second argument.
            var showList=AppRuntime.Service.Resolve<WorkFlow.Base.FlowDefinitions.Categorys.WorkFlowCategoryManage>()
                .FindCategoryList(new PagingInfo(),null)
                .Select(c => c.Name)
                .ToList();

            return showList;
        }
    }
}
