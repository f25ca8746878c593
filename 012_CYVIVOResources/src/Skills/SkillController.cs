/*
 * Returns the EmployeeSkill rows for a set of employees. Null or empty input gives an empty list
 * without a query, and repeated ids are removed before they reach SplitContains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.Resources.Skills
{
    /// <summary>
    /// 技能与员工技能的查询
    /// </summary>
    public class SkillController : DomainController
    {
        /// <summary>
        /// 一组员工的技能
        /// </summary>
        public virtual EntityList<EmployeeSkill> GetEmployeeSkills(List<double> employeeIds)
        {
            if (employeeIds == null || employeeIds.Count == 0) return new EntityList<EmployeeSkill>();
            return EntityQueryerExtension.SplitContains<EmployeeSkill, double>(employeeIds.Distinct().ToList(),
                keys => { var list = keys.ToList(); return Query<EmployeeSkill>().Where(p => list.Contains(p.EmployeeId)).ToList(); });
        }
    }
}
