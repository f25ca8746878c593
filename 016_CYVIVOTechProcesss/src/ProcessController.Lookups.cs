/*
 * Answers per-employee and per-process questions from the link entities: whether an employee is
 * assigned to a process or holds its required skills, which assigned processes pass optional
 * filters, and which print templates and cost centers a process has. Each method issues its own
 * queries, and GetPrintTemplate builds on GetProcessPrintTemplate.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Barcodes;
using CYVIVO.Domain;
using CYVIVO.Resources.Skills;
using CYVIVO.Common.Prints;
using CYVIVO.ZENNOTIA.BaseData.CostCenters;
using CYVIVO.Tech.Processs.Enums;

namespace CYVIVO.Tech.Processs
{
    public partial class ProcessController
    {
        /// <summary>
        /// 员工是否有工序的权限（工序指派员工）
        /// </summary>
        public virtual bool EmployeeHasProcess(double employeeId, double processId)
        {
            // Any matching row means assigned, so duplicate assignment rows do not change the
            // answer.
            return Query<ProcessEmployee>().Where(p => p.EmployeeId == employeeId && p.ProcessId == processId).Count() > 0;
        }

        /// <summary>
        /// 员工是否具备工序要求的全部技能（工序未要求技能时为是）
        /// </summary>
        public virtual bool IsEmpHasProcessSkill(double processId, double employeeId)
        {
            // Required skill ids are made distinct, then every one must appear among the
            // employee's skills. Example: the process needs {1, 2} and the employee has {2, 3}; 1
            // is missing, so false. With {1, 2, 3} the result is true.
            var skillIds = Query<ProcessSkill>().Where(p => p.ProcessId == processId).ToList().Select(p => p.SkillId).Distinct().ToList();
            if (skillIds.Count == 0) return true;
            var empSkillIds = Query<EmployeeSkill>().Where(p => p.EmployeeId == employeeId).ToList().Select(p => p.SkillId).ToList();
            return skillIds.All(empSkillIds.Contains);
        }

        /// <summary>
        /// 指派给员工的工序，可按关键字（编码或名称包含）、工序类型、采集步骤的条码类型过滤（为空时不过滤）
        /// </summary>
        public virtual EntityList<Process> GetProcesssByUserId(double userId, string keyword, List<ProcessType> processTypes, List<BarcodeType> barcodeTypes)
        {
            // userId is compared with EmployeeId; rows without a ProcessId are skipped, and
            // GetProcessByIds returns an empty list when no ids remain.
            var ids = Query<ProcessEmployee>().Where(p => p.EmployeeId == userId).ToList().Where(p => p.ProcessId.HasValue).Select(p => p.ProcessId.Value).ToList();
            var result = new EntityList<Process>();
            foreach (var process in GetProcessByIds(ids).OrderBy(p => p.Code))
            {
                // string.Contains is ordinal and case-sensitive, and a null Code or Name counts as
                // empty. A process with no Type fails any non-empty type filter.
                if (!string.IsNullOrWhiteSpace(keyword) && !(process.Code ?? "").Contains(keyword) && !(process.Name ?? "").Contains(keyword)) continue;
                if (processTypes != null && processTypes.Count > 0 && !(process.Type.HasValue && processTypes.Contains(process.Type.Value))) continue;
                if (barcodeTypes != null && barcodeTypes.Count > 0 && !process.CollectStepList.Any(p => barcodeTypes.Contains(p.BarcodeType))) continue;
                result.Add(process);
            }
            return result;
        }

        /// <summary>
        /// 工序配置的某类打印模板（连同模板）；没有配置时为 null
        /// </summary>
        public virtual ProcessPrintTemplate GetProcessPrintTemplate(double processId, ProcessPrintTypeEnum processPrintType)
        {
            return Query<ProcessPrintTemplate>().Where(p => p.ProcessId == processId && p.ProcessPrintType == processPrintType)
                .FirstOrDefault(new EagerLoadOptions().LoadWith(ProcessPrintTemplate.PrintTemplateProperty));
        }

        /// <summary>
        /// 工序的成本中心（工序成本中心配置），可分页（pagingInfo 为 null 时取全部）
        /// </summary>
        public virtual EntityList<CostCenter> GetCostCenters(double processId, PagingInfo pagingInfo = null)
        {
            var ids = Query<ProcessCostCenter>().Where(p => p.ProcessId == processId).ToList().Select(p => p.CostCenterId).Distinct().ToList();
            if (ids.Count == 0) return new EntityList<CostCenter>();
            // The check above returns before this query when there are no ids, so the Contains
            // filter always has at least one id; pagingInfo goes straight to ToList.
            return Query<CostCenter>().Where(p => ids.Contains(p.Id)).OrderBy(p => p.Code).ToList(pagingInfo);
        }

        /// <summary>
        /// 工序配置的某类打印模板；没有配置时为 null
        /// </summary>
        public virtual PrintTemplate GetPrintTemplate(double processId, ProcessPrintTypeEnum processPrintType)
        {
            return GetProcessPrintTemplate(processId, processPrintType)?.PrintTemplate;
        }
    }
}
