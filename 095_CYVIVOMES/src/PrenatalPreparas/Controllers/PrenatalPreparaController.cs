/*
 * Provides queries for pre-production preparation records and for processes. The list query adds
 * each filter only when its criterion is set, then applies ordering and paging. The single-record
 * lookup matches on process, enterprise and project. The process loader returns every process with
 * its parent link cleared.
 */
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.MES.PrenatalPreparas.Controllers;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Tech.Processs;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.MES.PrenatalPreparas.Controllers
{
    public class PrenatalPreparaController : DomainController
    {
        /// <summary>
        /// 查询
        /// </summary>
        public virtual EntityList<PrenatalPrepara> GetPrenatalPreparaList(PrenatalPreparaCriteria criteria)
        {

            var queryer = this.Query<PrenatalPrepara>();

            // A null or empty project adds no filter, so all projects match.
            if (!criteria.ConfirmProject.IsNullOrEmpty())
            {
                queryer.Where(p => p.ConfirmProject == criteria.ConfirmProject);
            }

            // A process id of zero or less means no process filter.
            if (criteria.ProcessId > 0)
            {
                queryer.Where(p => p.ProcessId == criteria.ProcessId);
            }

            if (criteria.ConfirmEnterprise.HasValue)
            {
                queryer.Where(p => p.ConfirmEnterprise == criteria.ConfirmEnterprise);
            }

            queryer.OrderBy(criteria.OrderInfoList);

            // Paging and ordering come from the criteria, and view properties are loaded eagerly
            // with each record.
            return queryer.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取
        /// </summary>
        public virtual PrenatalPrepara GetPrenatalPrepara(Process process, Dictionary<string, Enum> dicPrenatalPreparaDept, string confirmEnterprise, string confirmProject)
        {
            var queryer = this.Query<PrenatalPrepara>();

            // The dictionary indexer throws if the enterprise key is missing. The unbox throws if
            // the stored value is not a ConfirmEnterpriseEnum. Paging of one page with size one
            // returns at most one match, or null.
            var prenatalPrepara = queryer.Where(p => p.ProcessId == process.Id && (int)p.ConfirmEnterprise == (int)(ConfirmEnterpriseEnum)dicPrenatalPreparaDept[confirmEnterprise]
            && p.ConfirmProject == confirmProject).ToList(new PagingInfo(1, 1), new EagerLoadOptions().LoadWithViewProperty()).FirstOrDefault();

            return prenatalPrepara;
        }

        /// <summary>
        /// 导入时获取工序
        /// </summary>
        public virtual EntityList<Process> Getprocesss_Import()
        {
            var queryer = this.Query<Process>();
            var list = queryer.ToList();
            // Each loaded process has TreePId set to null in memory only, so the list is returned
            // without parent links. Nothing is saved here.
            list.ForEach(x => x.TreePId = null);

            return list;
        }
    }
}
