/*
 * Reads process techs (ProcessTech) and process tech type ids through the DomainController Query
 * API. The list, code, name and code-or-name lookups ask for view properties with
 * EagerLoadOptions().LoadWithViewProperty(). GetProcessTechInfos instead loads plain entities and
 * copies some of their fields into ProcessTechInfo objects. Id and name list lookups remove
 * duplicates and pass the keys to EntityQueryerExtension.SplitContains, together with a query that
 * filters by Contains. Blank single-key inputs return null, and empty key lists return an empty
 * EntityList without running a query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Resources.ProcessTechTypes;

namespace CYVIVO.Resources.ProcessTechs
{
    /// <summary>
    /// 制程工艺的查询
    /// </summary>
    public class ProcessTechBaseController : DomainController
    {
        /// <summary>
        /// 制程工艺（含视图属性）；给出Id时只取这些Id
        /// </summary>
        public virtual EntityList<ProcessTech> GetProcessTechList(List<double> ids = null)
        {
            // A null ids means no filter, so every process tech is returned, sorted by Code. An
            // empty list is a different case and is handled on the next line.
            if (ids == null) return Query<ProcessTech>().OrderBy(p => p.Code).ToList(new EagerLoadOptions().LoadWithViewProperty());
            if (ids.Count == 0) return new EntityList<ProcessTech>();
            // This path adds no OrderBy, so this method does not set the result order. Example:
            // ids [3, 3, 8] become [3, 8] before the query runs.
            return EntityQueryerExtension.SplitContains<ProcessTech, double>(ids.Distinct().ToList(),
                keys => { var list = keys.ToList(); return Query<ProcessTech>().Where(p => list.Contains(p.Id)).ToList(new EagerLoadOptions().LoadWithViewProperty()); });
        }

        /// <summary>
        /// 按编码取制程工艺（含视图属性）
        /// </summary>
        public virtual ProcessTech GetProcessTechByproCode(string code)
        {
            if (string.IsNullOrEmpty(code)) return null;
            return Query<ProcessTech>().Where(p => p.Code == code).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 按编码或名称取制程工艺
        /// </summary>
        public virtual ProcessTech GetProcessTech(string codeOrName)
        {
            if (string.IsNullOrEmpty(codeOrName)) return null;
            // A row qualifies when either Code or Name matches. There is no ordering, so when
            // several rows match, which one comes back is not fixed here.
            return Query<ProcessTech>().Where(p => p.Code == codeOrName || p.Name == codeOrName).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 按名称取制程工艺
        /// </summary>
        public virtual ProcessTech GetProcessTechName(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            return Query<ProcessTech>().Where(p => p.Name == name).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 按一组名称取制程工艺
        /// </summary>
        public virtual EntityList<ProcessTech> GetProcessTechByNameList(List<string> names)
        {
            if (names == null || names.Count == 0) return new EntityList<ProcessTech>();
            return EntityQueryerExtension.SplitContains<ProcessTech, string>(names.Distinct().ToList(),
                keys => { var list = keys.ToList(); return Query<ProcessTech>().Where(p => list.Contains(p.Name)).ToList(new EagerLoadOptions().LoadWithViewProperty()); });
        }

        /// <summary>
        /// 排程用的制程信息
        /// </summary>
        public virtual List<ProcessTechInfo> GetProcessTechInfos()
        {
            // ToList() runs the query first, so the mapping to ProcessTechInfo happens in memory
            // over every process tech, with no filter and no sort.
            return Query<ProcessTech>().ToList().Select(p => new ProcessTechInfo
            {
                ProcessTechId = p.Id,
                Code = p.Code,
                Name = p.Name,
                ProcessTechTypeId = p.ProcessTechTypeId,
                IsScheduling = p.IsScheduling,
                IsBottleneck = p.IsBottleneck,
                SAM = p.SAM,
                OutAssistDay = p.OutAssistDay,
            }).ToList();
        }

        /// <summary>
        /// 名称或编码包含给出文本的制程类型Id
        /// </summary>
        public virtual List<double> GetProcessTechTypeIdsByNameOrCode(string nameOrCode)
        {
            var query = Query<ProcessTechType>();
            // Null or whitespace-only text leaves the query unfiltered and returns the id of every
            // type. Otherwise matching is by substring on Name or Code.
            if (!string.IsNullOrWhiteSpace(nameOrCode)) query = query.Where(p => p.Name.Contains(nameOrCode) || p.Code.Contains(nameOrCode));
            return query.ToList().Select(p => p.Id).ToList();
        }
    }
}
