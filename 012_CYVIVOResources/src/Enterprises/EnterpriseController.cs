/*
 * Reads enterprise-model nodes (factory, department, workshop, line) and the cost-center view
 * PartShopLine, and returns entity lists, single nodes or id lists. Most lookups start from
 * CurrentInvOrg, which narrows to AppRuntime.InvOrg when one is set, and then add filters on level
 * type, code, name or keyword. QueryByType and AuthorizedOf build on CurrentInvOrg, and
 * AuthorizedOf keeps only nodes linked to an employee through EmployeeEnterprise rows. Id-based
 * lookups and the parent walks query Enterprise directly, so they cross inventory organizations.
 * Nothing here saves, and GetAllParentEnerprise only appends to the list the caller passes in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Resources.Employees;

namespace CYVIVO.Resources.Enterprises
{
    /// <summary>
    /// 企业模型（工厂、部门、车间、线体）的查询
    /// </summary>
    public class EnterpriseController : DomainController
    {
        #region 按类型、Id、编码、名称
        /// <summary>
        /// 所有企业模型节点
        /// </summary>
        public virtual EntityList<Enterprise> GetEnterprises()
        {
            // Covers every inventory organization, because it queries Enterprise directly rather
            // than through CurrentInvOrg, and it loads no view properties.
            return Query<Enterprise>().OrderBy(p => p.Code).ToList();
        }

        /// <summary>
        /// 当前库存组织中给出层级类型的节点，按关键字（编码或名称包含）过滤并分页
        /// </summary>
        public virtual EntityList<Enterprise> GetEnterprises(EnterpriseType type, PagingInfo pagingInfo = null, string keyword = null)
        {
            // QueryByType matches the keyword as a substring of code or name. The page is taken
            // after sorting by code, so page boundaries follow code order.
            return QueryByType(type, keyword).OrderBy(p => p.Code).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 同 GetEnterprises(type, pagingInfo, keyword)，给出编码列表时只取这些编码的节点
        /// </summary>
        public virtual EntityList<Enterprise> GetEnterprises2(EnterpriseType type, PagingInfo pagingInfo, string keyword, List<string> catalogDtlCodes)
        {
            var query = QueryByType(type, keyword);
            // A null or empty code list adds no code filter, so the method returns the same rows
            // as GetEnterprises(type, pagingInfo, keyword) rather than nothing.
            if (catalogDtlCodes != null && catalogDtlCodes.Count > 0)
            {
                // Duplicates are dropped so that the Contains list carries each code once.
                var codes = catalogDtlCodes.Distinct().ToList();
                query = query.Where(p => codes.Contains(p.Code));
            }
            return query.OrderBy(p => p.Code).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 按一组Id取节点
        /// </summary>
        public virtual EntityList<Enterprise> GetEnterprises(List<double> ids, EagerLoadOptions eagerLoadOptions = null)
        {
            // Null or empty input returns an empty list without a query. The distinct ids go to
            // SplitContains with a callback that runs the Contains query for whichever key group
            // it is handed. That query uses Query<Enterprise> directly, so ids from any inventory
            // organization are found.
            if (ids == null || ids.Count == 0) return new EntityList<Enterprise>();
            return EntityQueryerExtension.SplitContains<Enterprise, double>(ids.Distinct().ToList(),
                keys => { var list = keys.ToList(); return Query<Enterprise>().Where(p => list.Contains(p.Id)).ToList(eagerLoadOptions); });
        }

        /// <summary>
        /// 当前库存组织中按一组编码取节点
        /// </summary>
        public virtual EntityList<Enterprise> GetEnterprises(List<string> codes)
        {
            if (codes == null || codes.Count == 0) return new EntityList<Enterprise>();
            // Null and empty codes are removed before de-duplication, so ["A", "", "A"] is looked
            // up as ["A"]. Unlike the id overload, each group is limited to the current inventory
            // organization, and no eager-load options are applied.
            return EntityQueryerExtension.SplitContains<Enterprise, string>(codes.Where(c => !string.IsNullOrEmpty(c)).Distinct().ToList(),
                keys => { var list = keys.ToList(); return CurrentInvOrg().Where(p => list.Contains(p.Code)).ToList(); });
        }

        /// <summary>
        /// 当前库存组织中按编码取节点
        /// </summary>
        public virtual Enterprise GetEnterprises(string code)
        {
            // Delegates to GetEnterpriseByCode, so a null or empty code gives null without
            // querying.
            return GetEnterpriseByCode(code);
        }

        /// <summary>
        /// 当前库存组织中按编码与层级类型取节点
        /// </summary>
        public virtual Enterprise GetEnterprises(string code, EnterpriseType type)
        {
            // Both conditions must hold, so a code that exists only at another level returns null.
            return CurrentInvOrg().Where(p => p.Code == code && p.Level.Type == type).FirstOrDefault();
        }

        /// <summary>
        /// 当前库存组织中按编码取节点，可限定层级类型；isProcess 时只取生产单位（车间、线体）
        /// </summary>
        public virtual Enterprise GetEnterprises(string code, EnterpriseType? type = null, bool isProcess = false)
        {
            // The filters combine with AND. With type = Factory and isProcess = true no node can
            // match, because a factory is neither WorkShop nor Line.
            var query = CurrentInvOrg().Where(p => p.Code == code);
            if (type.HasValue) query = query.Where(p => p.Level.Type == type.Value);
            if (isProcess) query = query.Where(p => p.Level.Type == EnterpriseType.WorkShop || p.Level.Type == EnterpriseType.Line);
            return query.FirstOrDefault();
        }

        /// <summary>
        /// 当前库存组织中按一组编码与层级类型取节点
        /// </summary>
        public virtual EntityList<Enterprise> GetEnterprisesByCodes(List<string> codes, EnterpriseType type)
        {
            if (codes == null || codes.Count == 0) return new EntityList<Enterprise>();
            var list = codes.Distinct().ToList();
            // Codes of nodes at another level simply do not appear, so the result can be shorter
            // than codes.
            return CurrentInvOrg().Where(p => list.Contains(p.Code) && p.Level.Type == type).ToList();
        }

        /// <summary>
        /// 导入时按编码或名称取给出层级类型的节点
        /// </summary>
        public virtual Enterprise GetEnterprisesImport(EnterpriseType type, string codeOrName)
        {
            if (string.IsNullOrWhiteSpace(codeOrName)) return null;
            // A node matches when either its code or its name equals the text. The query has no
            // ordering, so it does not fix which of several matches is returned.
            return CurrentInvOrg().Where(p => (p.Code == codeOrName || p.Name == codeOrName) && p.Level.Type == type).FirstOrDefault();
        }

        /// <summary>
        /// 当前库存组织中按编码取节点
        /// </summary>
        public virtual Enterprise GetEnterpriseByCode(string code)
        {
            if (string.IsNullOrEmpty(code)) return null;
            // FirstOrDefault runs without ordering, so if a code repeats within an organization,
            // this query does not determine which node comes back.
            return CurrentInvOrg().Where(p => p.Code == code).FirstOrDefault();
        }

        /// <summary>
        /// 当前库存组织中按名称取节点
        /// </summary>
        public virtual Enterprise GetEnterpriseByName(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            return CurrentInvOrg().Where(p => p.Name == name).FirstOrDefault();
        }

        /// <summary>
        /// 节点Id到名称的字典（不存在的Id不出现）
        /// </summary>
        public virtual Dictionary<double, string> GetEnterpriseIdAndNameDic(List<double> ids)
        {
            // GroupBy before ToDictionary keeps the first name per id, because ToDictionary throws
            // on a repeated key. Ids with no node get no entry, and null or empty ids give an
            // empty dictionary through GetEnterprises.
            return GetEnterprises(ids).GroupBy(p => p.Id).ToDictionary(p => p.Key, p => p.First().Name);
        }
        #endregion

        #region 工厂、部门、车间、线体
        /// <summary>
        /// 当前库存组织的第一个工厂
        /// </summary>
        public virtual Enterprise GetFactoryByCurrentInv()
        {
            // Picks the factory with the smallest code, so the choice is stable when an
            // organization has several factories.
            return CurrentInvOrg().Where(p => p.Level.Type == EnterpriseType.Factory).OrderBy(p => p.Code).FirstOrDefault();
        }

        /// <summary>
        /// 按名称取部门
        /// </summary>
        public virtual Enterprise GetDepartmentFromName(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            return CurrentInvOrg().Where(p => p.Name == name && p.Level.Type == EnterpriseType.Department).FirstOrDefault();
        }

        /// <summary>
        /// 编码为 code 的节点（如机台）的上级部门：沿上级节点向上找到的第一个部门，没有时为 null
        /// </summary>
        public virtual Enterprise GetDepartment(string code)
        {
            // The start node comes from the current inventory organization but is never tested
            // itself. The loop moves to the parent before checking the level, so a department code
            // yields its nearest department ancestor, not itself.
            var node = GetEnterpriseByCode(code);
            var visited = new HashSet<double>();
            // visited.Add returns false for an id already seen, which ends the walk on a cyclic
            // parent chain. Example: line L under workshop W under department D gives add L, load
            // W (not a department), add W, load D, return D. For A→B→A with no department: add A,
            // load B, add B, load A; Add(A) fails, so the result is null.
            while (node != null && node.TreePId != null && visited.Add(node.Id))
            {
                var parentId = node.TreePId.Value;
                // Parents are read through Query<Enterprise>, not CurrentInvOrg, so the walk can
                // cross inventory organizations. When no parent row is found, the loop ends and
                // null is returned.
                node = Query<Enterprise>().Where(p => p.Id == parentId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                if (node != null && node.LevelType == EnterpriseType.Department) return node;
            }
            return null;
        }

        /// <summary>
        /// 员工所在部门：员工班组所属的部门；员工没有班组时取员工有权限的第一个部门
        /// </summary>
        public virtual Enterprise GetEmployeeDepartment(double employeeId)
        {
            var employee = Query<Employee>().Where(p => p.Id == employeeId).FirstOrDefault();
            if (employee == null) return null;
            // The work group's department is used when present. The null-conditional covers an
            // employee without a work group.
            var department = employee.WorkGroup?.Department;
            if (department != null) return department;
            // Fallback: the departments that have an EmployeeEnterprise row for this employee,
            // lowest code first. This query is not limited to the current inventory organization.
            return Query<Enterprise>()
                .Exists<EmployeeEnterprise>((e, q) => q.Where(ee => ee.EnterpriseId == e.Id && ee.EmployeeId == employeeId))
                .Where(p => p.Level.Type == EnterpriseType.Department)
                .OrderBy(p => p.Code)
                .FirstOrDefault();
        }

        /// <summary>
        /// 员工（工号为空时为当前登录员工）有权限的第一个给出层级类型的节点
        /// </summary>
        public virtual Enterprise GetEmployeeFactories(string employeeCode, EnterpriseType type)
        {
            double employeeId;
            // An empty employee code means the signed-in identity, and AppRuntime.IdentityId is
            // used directly as the employee id in the EmployeeEnterprise match.
            if (string.IsNullOrEmpty(employeeCode)) employeeId = AppRuntime.IdentityId;
            else
            {
                var employee = Query<Employee>().Where(p => p.Code == employeeCode).FirstOrDefault();
                // An unknown employee code returns null rather than falling back to the signed-in
                // identity.
                if (employee == null) return null;
                employeeId = employee.Id;
            }
            // Returns the authorized node of the requested type with the smallest code. The type
            // can be any level, not only Factory.
            return AuthorizedOf(employeeId).Where(p => p.Level.Type == type).OrderBy(p => p.Code).FirstOrDefault();
        }

        /// <summary>
        /// 当前登录员工有权限的工厂，按关键字（编码或名称包含）过滤并分页
        /// </summary>
        public virtual EntityList<Enterprise> GetEmployeeFactories(PagingInfo pagingInfo, string keyword)
        {
            // Uses the same authorization filter as the overload above, always for the signed-in
            // identity and limited to factories.
            var query = AuthorizedOf(AppRuntime.IdentityId).Where(p => p.Level.Type == EnterpriseType.Factory);
            if (!string.IsNullOrWhiteSpace(keyword)) query = query.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            return query.OrderBy(p => p.Code).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 把 childIds 各节点的所有上级节点Id（逐级向上）加入 ids
        /// </summary>
        public virtual void GetAllParentEnerprise(List<double> ids, List<double> childIds)
        {
            // Returns without change when either list is null or there are no children. ids is the
            // accumulator and is modified in place.
            if (ids == null || childIds == null || childIds.Count == 0) return;
            var children = GetEnterprises(childIds);
            // Parents already in ids are skipped, which avoids duplicates and also ends the
            // recursion, because each round adds only new ids and a round that finds none returns.
            // Example: childIds [L], L under W, W under F: round one appends W, round two appends
            // F, and round three finds that F has no parent and returns.
            var parentIds = children.Where(p => p.TreePId != null).Select(p => p.TreePId.Value)
                .Where(p => !ids.Contains(p)).Distinct().ToList();
            if (parentIds.Count == 0) return;
            ids.AddRange(parentIds);
            GetAllParentEnerprise(ids, parentIds);
        }

        /// <summary>
        /// 名称或编码包含给出文本的车间Id
        /// </summary>
        public virtual List<double> GetShopIdsByNameOrCode(string nameOrCode)
        {
            var query = CurrentInvOrg().Where(p => p.Level.Type == EnterpriseType.WorkShop);
            if (!string.IsNullOrWhiteSpace(nameOrCode)) query = query.Where(p => p.Name.Contains(nameOrCode) || p.Code.Contains(nameOrCode));
            // Blank text returns every workshop of the current organization. Full entities are
            // loaded, and the ids are projected in memory.
            return query.ToList().Select(p => p.Id).ToList();
        }

        /// <summary>
        /// 上级节点 upId 下名称为 name 的车间
        /// </summary>
        public virtual Enterprise GetWorkShopByNameAndUpId(PagingInfo pagingInfo, string name, double upId)
        {
            // Paging is applied before FirstOrDefault, so the matching workshop is found only if
            // it falls inside the requested page.
            return CurrentInvOrg().Where(p => p.Name == name && p.TreePId == upId && p.Level.Type == EnterpriseType.WorkShop)
                .ToList(pagingInfo).FirstOrDefault();
        }

        /// <summary>
        /// 上级节点 upId 下名称为 name 的线体
        /// </summary>
        public virtual Enterprise GetLineByNameAndPId(string name, double upId)
        {
            return CurrentInvOrg().Where(p => p.Name == name && p.TreePId == upId && p.Level.Type == EnterpriseType.Line).FirstOrDefault();
        }

        /// <summary>
        /// 当前库存组织的所有车间（导入时校验用）
        /// </summary>
        public virtual EntityList<Enterprise> GetWorkShops_Import()
        {
            return CurrentInvOrg().Where(p => p.Level.Type == EnterpriseType.WorkShop).ToList();
        }

        /// <summary>
        /// 按一组Id取车间
        /// </summary>
        public virtual EntityList<Enterprise> GetWorkShopByIds(List<double> ids) => this.GetByIds(ids, EnterpriseType.WorkShop);

        /// <summary>
        /// 按一组Id取线体
        /// </summary>
        public virtual EntityList<Enterprise> GetLinesByIds(List<double> ids) => this.GetByIds(ids, EnterpriseType.Line);

        /// <summary>
        /// Shared by the workshop and line lookups. Ids of nodes at any other level are dropped,
        /// and unlike the code lookups, the query is not limited to the current inventory
        /// organization. The Contains list goes out as one group, without SplitContains.
        /// </summary>
        private EntityList<Enterprise> GetByIds(List<double> ids, EnterpriseType type)
        {
            if (ids == null || ids.Count == 0) return new EntityList<Enterprise>();
            var list = ids.Distinct().ToList();
            return Query<Enterprise>().Where(p => list.Contains(p.Id) && p.Level.Type == type).ToList();
        }
        #endregion

        #region 部门与成本中心
        /// <summary>
        /// 部门、车间、线体与其成本中心：按类型、名称（包含）、是否已有成本中心过滤，按条件的排序与分页
        /// </summary>
        public virtual EntityList CriteriaPartShopLine(PartShopLineCriteria criteria)
        {
            // Reads PartShopLine rather than Enterprise, and applies the inventory-organization
            // filter inline the same way CurrentInvOrg does.
            var query = Query<PartShopLine>();
            var invOrg = AppRuntime.InvOrg;
            if (invOrg != null) query = query.Where(p => p.InvOrgId == invOrg);
            if (criteria.PartShopLineType.HasValue)
            {
                // The criterion enum is converted through its integer, so its values must line up
                // with EnterpriseType's. The cast keeps the number, not the name.
                var type = (EnterpriseType)(int)criteria.PartShopLineType.Value;
                query = query.Where(p => p.Level.Type == type);
            }
            else
            {
                // Without a type, the query keeps departments, workshops and lines and leaves
                // factories out.
                query = query.Where(p => p.Level.Type == EnterpriseType.Department || p.Level.Type == EnterpriseType.WorkShop || p.Level.Type == EnterpriseType.Line);
            }
            if (!string.IsNullOrWhiteSpace(criteria.Name))
            {
                var name = criteria.Name;
                query = query.Where(p => p.Name.Contains(name));
            }
            // IsCostCenter has three states: true keeps nodes that have a cost center, false keeps
            // those without one, and null applies no filter.
            if (criteria.IsCostCenter == true) query = query.Where(p => p.CostCenterId != null);
            else if (criteria.IsCostCenter == false) query = query.Where(p => p.CostCenterId == null);
            // Caller-supplied ordering replaces the default order by code, and an empty list
            // counts as no ordering.
            if (criteria.OrderInfoList != null && criteria.OrderInfoList.Count > 0) query = query.OrderBy(criteria.OrderInfoList);
            else query = query.OrderBy(p => p.Code);
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
        #endregion

        private IEntityQueryer<Enterprise> CurrentInvOrg()
        {
            // When no inventory organization is set, the query stays unfiltered and covers every
            // organization, and every caller built on this helper inherits that.
            var invOrg = AppRuntime.InvOrg;
            return invOrg == null ? Query<Enterprise>() : Query<Enterprise>().Where(p => p.InvOrgId == invOrg);
        }

        private IEntityQueryer<Enterprise> QueryByType(EnterpriseType type, string keyword)
        {
            var query = CurrentInvOrg().Where(p => p.Level.Type == type);
            // Whitespace-only keywords are ignored, so "  " behaves like no keyword.
            if (!string.IsNullOrWhiteSpace(keyword)) query = query.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            return query;
        }

        private IEntityQueryer<Enterprise> AuthorizedOf(double employeeId)
        {
            // Filters nodes with an Exists condition on EmployeeEnterprise rows that match both
            // the node id and the employee id. The query stays over Enterprise, so each node
            // appears at most once.
            return CurrentInvOrg().Exists<EmployeeEnterprise>((e, q) => q.Where(ee => ee.EnterpriseId == e.Id && ee.EmployeeId == employeeId));
        }
    }
}
