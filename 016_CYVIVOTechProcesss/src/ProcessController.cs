/*
 * Core query and validation methods of the process controller: fetching processes by code, name,
 * name identifier or id, singly or in batches, checking that a name identifier is not used twice,
 * and listing the work steps under a process. The batch methods return an empty list for null or
 * empty input without querying and remove duplicates before filtering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;

namespace CYVIVO.Tech.Processs
{
    /// <summary>
    /// 工序控制器
    /// </summary>
    public partial class ProcessController : DomainController
    {
        /// <summary>
        /// 全部工序
        /// </summary>
        public virtual EntityList<Process> GetProcess()
        {
            return Query<Process>().OrderBy(p => p.Code).ToList();
        }

        /// <summary>
        /// 按工序名字标识取工序（取第一个）
        /// </summary>
        public virtual Process GetProcess(ProcessNameEnum primaryName)
        {
            // When several processes share an identifier, ordering by Id makes the one with the
            // lowest Id the result; null if none matches.
            return Query<Process>().Where(p => p.PrimaryName == primaryName).OrderBy(p => p.Id).FirstOrDefault();
        }

        /// <summary>
        /// 按编码或名称取工序，编码优先
        /// </summary>
        public virtual Process GetProcess(string codeOrName)
        {
            if (string.IsNullOrWhiteSpace(codeOrName)) return null;
            // A code match wins: the name query runs only when no process has this exact code, so
            // a name equal to another process's code resolves to that other process.
            return Query<Process>().Where(p => p.Code == codeOrName).FirstOrDefault()
                ?? Query<Process>().Where(p => p.Name == codeOrName).FirstOrDefault();
        }

        /// <summary>
        /// 按工序名字标识批量取工序，可分页（pagingInfo 为 null 时取全部）
        /// </summary>
        public virtual EntityList<Process> GetProcessByPrimaryNames(List<ProcessNameEnum> primaryNames, PagingInfo pagingInfo)
        {
            if (primaryNames == null || primaryNames.Count == 0) return new EntityList<Process>();
            var names = primaryNames.Distinct().ToList();
            return Query<Process>().Where(p => names.Contains(p.PrimaryName)).OrderBy(p => p.Code).ToList(pagingInfo);
        }

        /// <summary>
        /// 按名称取工序
        /// </summary>
        public virtual Process GetProcessByName(string name)
        {
            if (string.IsNullOrWhiteSpace(name)) return null;
            return Query<Process>().Where(p => p.Name == name).FirstOrDefault();
        }

        /// <summary>
        /// 按名称批量取工序
        /// </summary>
        public virtual EntityList<Process> GetProcessByNames(List<string> names)
        {
            if (names == null || names.Count == 0) return new EntityList<Process>();
            // Null and empty names are dropped before the query; whitespace-only names are kept.
            var distinct = names.Where(n => !string.IsNullOrEmpty(n)).Distinct().ToList();
            return Query<Process>().Where(p => distinct.Contains(p.Name)).ToList();
        }

        /// <summary>
        /// 按 Id 批量取工序
        /// </summary>
        public virtual EntityList<Process> GetProcessByIds(List<double> ids)
        {
            if (ids == null || ids.Count == 0) return new EntityList<Process>();
            var distinct = ids.Distinct().ToList();
            return Query<Process>().Where(p => distinct.Contains(p.Id)).ToList();
        }

        /// <summary>
        /// 工序名字标识不可重复：同一标识已被其他工序占用时抛出
        /// </summary>
        public virtual void CheckPrimaryNameNotDuplicate(Process process)
        {
            var primaryName = process.PrimaryName;
            var id = process.Id;
            // Excluding the process's own Id lets an existing process be saved again with its
            // unchanged identifier.
            var other = Query<Process>().Where(p => p.PrimaryName == primaryName && p.Id != id).FirstOrDefault();
            if (other != null)
                throw new ValidationException("工序名字标识[{0}]已被工序[{1}]使用".L10nFormat(primaryName.ToLabel(), other.Name));
        }

        /// <summary>
        /// 取工序下的工步，可再按工步编码、名称过滤
        /// </summary>
        public virtual EntityList<WorkStep> GetWorkSteps(double processId, string code = null, string name = null)
        {
            // WhereIf adds the code and name filters only when that argument is not blank; both
            // compare for equality, not substring.
            return Query<WorkStep>().Where(p => p.ProcessId == processId)
                .WhereIf(!string.IsNullOrWhiteSpace(code), p => p.Code == code)
                .WhereIf(!string.IsNullOrWhiteSpace(name), p => p.Name == name)
                .OrderBy(p => p.Code).ToList();
        }
    }
}
