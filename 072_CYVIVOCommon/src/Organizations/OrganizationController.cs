/*
 * Serves queries and saves for organizations, organization levels and the organization-employee
 * and organization-position relation rows. Most reads keep rows whose InvOrgId equals
 * AppRuntime.InvOrg or is 0, but a few apply a narrower scope or none, so each method's filter
 * matters. Relation lists are built by ANDing optional ID filters onto one predicate, which a
 * private overload runs with sorting, paging and view-property eager loading. The save methods
 * write Org2Employee rows and their position links through RepositoryFactory.
 */
using System;
using System.Data;
using CYVIVO.Domain;
using CYVIVO.Common.Employees;
using CYVIVO.Common.Positions;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Common;
using CYVIVO.Common.Utils;
using System.Collections.Generic;
using CYVIVO.ObjectModel;

//组织查询




namespace CYVIVO.Common.Organizations
{
    public class OrganizationController : DomainController
    {
            /// <summary>
            /// The type is read through each organization's Level, so organizations are selected by
            /// the type of their level.
            /// </summary>
            public virtual EntityList<Organization> GetOrganizations(OrganizationType type)
            {
                return Query<Organization>()
                    .Where(p => p.Level.Type == type
                      &&
                      (p.InvOrgId == 0 || p.InvOrgId == AppRuntime.InvOrg)
                    )
                    .ToList();
            }
            /// <summary>
            /// 指定级次下是否存在资源
            /// </summary>
            public virtual bool LevelHasResource(double levelId)
            {
                // Unlike most queries here, rows with InvOrgId 0 are not counted, so only
                // organizations of the current inventory organization make this true.
                return Query<Organization>()
                    .Where(p => p.LevelId == levelId
                      && p.InvOrgId == AppRuntime.InvOrg
                    )
                    .Count() > 0;
            }
            /// <summary>
            /// The three Where calls combine with AND on the same queryer, and the keyword is
            /// applied without an empty or null check, so it is always part of the query.
            /// </summary>
            public virtual EntityList<OrganizationLevel> GetOrgLevelByParentId(PagingInfo pagingInfo, string keyword, double pId)
            {
                IEntityQueryer<OrganizationLevel> queryer = Query<OrganizationLevel>();
                queryer.Where(x => x.TreePId == pId);
                queryer.Where(x => x.InvOrgId == 0 || x.InvOrgId == AppRuntime.InvOrg);
                queryer.Where(x => x.Code.Contains(keyword) || x.Name.Contains(keyword));
                return queryer.ToList(pagingInfo);
            }
            /// <summary>
            /// 指定编码是否存在资源
            /// </summary>
            public virtual int CountResourceByCode(string code)
            {
                // Rows with InvOrgId 0 are counted alongside the current inventory organization's,
                // so a duplicate-code check also sees clashes with them.
                IEntityQueryer<Organization> queryer = Query<Organization>();
                queryer.Where(o => o.Code == code);
                queryer.Where(e => e.InvOrgId == AppRuntime.InvOrg || e.InvOrgId == 0);

                return queryer.Count();
            }
            /// <summary>
            /// 指定名称是否存在资源
            /// </summary>
            public virtual int CountResourceLevelByName(string name)
            {
                IEntityQueryer<OrganizationLevel> queryer = Query<OrganizationLevel>();
                // Same scoping as CountResourceByCode, but for level names: matches in the current
                // inventory organization or with InvOrgId 0 are counted.
                queryer.Where(o => o.Name == name && (o.InvOrgId == AppRuntime.InvOrg || o.InvOrgId == 0));


                return queryer.Count();
            }
            /// <summary>
            /// 组织节点下是否存在子节点
            /// </summary>
            /// <param name="id">组织节点Id</param>
            /// <returns></returns>
            public virtual bool OrganizationHasChild(double? id)
            {
                // ToList loads every matching child before counting, and there is no InvOrgId
                // filter, so children from any inventory organization count.
                return Query<Organization>()
                    .Where(p => p.TreePId == id).ToList()
                    .Count() > 0;
            } 
            public virtual Organization GetOrganizationByCode(string code)
            {
                // Rows with InvOrgId 0 are excluded here. The result is null when no row matches,
                // and with duplicate codes the first row of the unordered query is returned.
                IEntityQueryer<Organization> queryer = this.Query<Organization>();
                queryer.Where(p => p.Code == code);
                queryer.Where(p => p.InvOrgId == AppRuntime.InvOrg);
                return queryer.FirstOrDefault();
            }
            /// <summary>
            /// 获取树节点根据父节点
            /// </summary>
            /// <param name="pId">父节点ID</param>
            /// <returns>返回树状结构</returns>
            public virtual EntityList<Organization> GetByParentId(int pId)
            {
                // Children are matched on TreePId and keep the usual scope of the current
                // inventory organization plus InvOrgId 0.
                IEntityQueryer<Organization> queryer = this.Query<Organization>();
                queryer.Where(x => x.TreePId == pId);
                queryer.Where(x => x.InvOrgId == 0 || x.InvOrgId == AppRuntime.InvOrg);
                return queryer.ToList();
            }
            /// <summary>
            /// 判断选择的级次下是否有组织机构
            /// </summary>
            public virtual bool IsHasOrgChildren(double pId)
            {
                // Matches organizations whose parent node is pId, not their LevelId, across all
                // inventory organizations.
                IEntityQueryer<Organization> queryer = Query<Organization>();
                queryer.Where(x => x.TreePId == pId);
                return queryer.ToList().Count > 0;
            }
            /// <summary>
            /// 检查级次下是否有子级次
            /// </summary>
            /// <param name="pId"></param>
            /// <returns></returns>
            public virtual bool IsHasOrgLevelChildren(double pId)
            {
                // Used by OrganizationLevelConfig's delete rule; it has no InvOrgId filter, so
                // child levels of any inventory organization block the delete.
                IEntityQueryer<OrganizationLevel> queryer = Query<OrganizationLevel>();
                queryer.Where(x => x.TreePId == pId);
                return queryer.ToList().Count > 0;
            }
            public virtual EntityList<Organization> GetOrganizationByType(OrganizationType type)
            {
                IEntityQueryer<Organization> queryer = this.Query<Organization>();
                queryer.Where(x => x.Level.Type == type);
                queryer.Where(x => x.InvOrgId == 0 || x.InvOrgId == AppRuntime.InvOrg);
                return queryer.ToList();
            }
            /// <summary>
            /// Name and code filters are added only when non-empty, each is a substring match, and
            /// all conditions are ANDed. For example, name "A" and a null code give the type, name
            /// and scope filters only.
            /// </summary>
            public virtual EntityList<Organization> GetOrganizationByType(OrganizationType type, string name, string code)
            {
                IEntityQueryer<Organization> queryer = Query<Organization>();
                queryer.Where(x => x.Level.Type == type);
                if (!name.IsNullOrEmpty())
                {
                    queryer.Where(p => p.Name.Contains(name));
                }
                if (!code.IsNullOrEmpty())
                {
                    queryer.Where(p => p.Code.Contains(code));
                }
                queryer.Where(x => x.InvOrgId == 0 || x.InvOrgId == AppRuntime.InvOrg);
                return queryer.ToList();
            }


            public virtual EntityList<Organization> GetOrganizations(CriteriaQuery query)
            {
                // The scope filter is ANDed before the caller's criteria, so the criteria can only
                // narrow the result within the current and zero-InvOrgId rows. Paging and ordering
                // come from the query object.
                return Query<Organization>()
                    .Where(p => p.InvOrgId == 0 || p.InvOrgId == AppRuntime.InvOrg)
                    .Where(query.Criteria)
                    .OrderBy(query.OrderInfoList)
                    .ToList(query.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            }

            public virtual EntityList<OrganizationLevel> GetOrganizationLevels(CriteriaQuery query)
            {
                return Query<OrganizationLevel>()
                    .Where(p => p.InvOrgId == 0 || p.InvOrgId == AppRuntime.InvOrg)
                    .Where(query.Criteria)
                    .OrderBy(query.OrderInfoList)
                    .ToList(query.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            }
            /// <summary>
            /// 获取组织人员的关系信息列表
            /// </summary> 
            public virtual EntityList<Org2Employee> GetOrg2EmployeeList(Org2Employee org2Employee, IList<OrderInfo> sortInfo, PagingInfo pagingInfo)
            {
                Check.NotNull(org2Employee, "org2Employee");

                // Starts from an always-true predicate so each optional ID can be ANDed on, and an
                // ID of 0 or less adds no filter. For example, OrganizationId 5 and EmployeeId 0
                // return every employee relation of organization 5, and a blank object returns all
                // relations.
                Expression<Func<Org2Employee, bool>> expr = PredicateBuilder.True<Org2Employee>();
                if (org2Employee.OrganizationId > 0)
                {
                    expr = PredicateBuilder.And(expr, p => p.OrganizationId == org2Employee.OrganizationId);
                }
                if (org2Employee.EmployeeId > 0)
                {
                    expr = PredicateBuilder.And(expr, p => p.EmployeeId == org2Employee.EmployeeId);
                }

                return GetOrg2EmployeeList(expr, sortInfo, pagingInfo);
            }

            private EntityList<Org2Employee> GetOrg2EmployeeList(Expression<Func<Org2Employee, bool>> expr, IList<OrderInfo> sortInfo, PagingInfo pagingInfo)
        {
            return Query<Org2Employee>().Where(expr).OrderBy(sortInfo).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

            /// <summary>
            /// 获取组织岗位的关系信息列表
            /// </summary>
            public virtual EntityList<Org2Position> GetOrg2PositionList(Org2Position org2Position, IList<OrderInfo> sortInfo, PagingInfo pagingInfo)
            {
                Check.NotNull(org2Position, "org2Position");

                // Same optional-filter scheme as GetOrg2EmployeeList: OrganizationId and
                // PositionId each filter only when greater than 0.
                Expression<Func<Org2Position, bool>> expr = PredicateBuilder.True<Org2Position>();
                if (org2Position.OrganizationId > 0)
                {
                    expr = PredicateBuilder.And(expr, p => p.OrganizationId == org2Position.OrganizationId);
                }
                if (org2Position.PositionId > 0)
                {
                    expr = PredicateBuilder.And(expr, p => p.PositionId == org2Position.PositionId);
                }

                return GetOrg2PositionList(expr, sortInfo, pagingInfo);
            }

            private EntityList<Org2Position> GetOrg2PositionList(Expression<Func<Org2Position, bool>> expr, IList<OrderInfo> sortInfo, PagingInfo pagingInfo)
            {
                return Query<Org2Position>().Where(expr).OrderBy(sortInfo).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            }
            /// <summary>
            /// 设置是否为主部门
            /// </summary>
            public virtual bool SetUserMainDepartment(double[] ids)
            {

                // Loads the chosen relation rows by id and collects their employees, then clears
                // IsMainDepartment on every relation of those employees. The chosen rows are among
                // the cleared ones, so the clear is saved before they are set to true; reversed,
                // the clear would win. For example, with ids [7] for an employee with relations 5
                // and 7, relation 5 ends false and 7 ends true.
                var org2Emps = RepositoryFactory.Find(typeof(Org2Employee)).GetByIdList(ids.Cast<object>().ToArray()).OfType<Org2Employee>();
                var userIds = (from Org2Employee o in org2Emps select o.EmployeeId).ToArray();
                var employeeRelations = Query<Org2Employee>().Where(o => userIds.Contains(o.EmployeeId)).ToList();
                employeeRelations.ForEach(o => { o.IsMainDepartment = false; });
                RepositoryFactory.Save(employeeRelations);
                org2Emps.ForEach(o => { o.IsMainDepartment = true; });
                var chosenRelations = new EntityList<Org2Employee>();
                chosenRelations.AddRange(org2Emps);
                RepositoryFactory.Save(chosenRelations);
                return true;
            }
            /// <summary>
            /// 组织机构维护（主部门必须为员工组织管理中的部门）
            /// </summary> 
            public virtual bool SaveOrg2Emp2Position(ICollection<Org2Employee> org2Emps)
            {
                Check.NotNull(org2Emps, "org2Emps");
                EntityList<Org2Employee> relationsToSave = new EntityList<Org2Employee>();
                foreach (var o in org2Emps)
                {
                    o.Org2Emp2PositionList.Clear();
                    foreach (var p in (o.PositionIds ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(p => Convert.ToDouble(p)))
                    {
                        Org2Emp2Position org2Emp2Position = new Org2Emp2Position();
                        // Each new link takes the relation's current Id as its Org2EmployeeId.
                        org2Emp2Position.Org2EmployeeId = o.Id;
                        org2Emp2Position.PositionId = p;
                        o.Org2Emp2PositionList.Add(org2Emp2Position);
                    }
                    relationsToSave.Add(o);
                }
                RepositoryFactory.Save(relationsToSave);
                return true;
            }

            /// <summary>
            /// 选择人员到部门
            /// </summary>
            /// <param name="org2Emps"></param>
            /// <returns></returns>
            public virtual bool SelectEmpInDepartment(ICollection<Org2Employee> org2Emps)
            {

                Check.NotNull(org2Emps, "org2Emps");
                EntityList<Org2Employee> newRelations = new EntityList<Org2Employee>();

                // A main department is set automatically only for a single selection, and only
                // when the employee has none yet. With several selections, each keeps the
                // IsMainDepartment flag it came with.
                if (org2Emps.Count == 1)
                {
                    Org2Employee org2Emp = org2Emps.First();
                    if (this.Query<Org2Employee>().Where(p => p.IsMainDepartment == true && p.EmployeeId == org2Emp.EmployeeId).Count() < 1)
                    {
                        org2Emp.IsMainDepartment = true;
                    }
                }
                foreach (var o in org2Emps)
                {
                    // Fresh Org2Employee objects are built from the inputs, so only organization,
                    // employee and main flag are copied. Nothing here checks for an existing
                    // relation for the same pair.
                    Org2Employee m = new Org2Employee();
                    m.OrganizationId = o.OrganizationId;
                    m.EmployeeId = o.EmployeeId;
                    m.IsMainDepartment = o.IsMainDepartment;
                    newRelations.Add(m);
                }
                RepositoryFactory.Save(newRelations);
                return true;
            }
    }
}
