/*
 * Reads process entities for other code. GetProcessData builds a query from optional criteria,
 * turns work order ids into process ids through IPatrolInspBillEvent, and returns a paged list
 * with view properties loaded. GetProcessFromName looks up a single process by exact name.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using CYVIVO.Domain;
using System.Linq;
using CYVIVO.Warehouses;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Core.Lib;
using CYVIVO;
using CYVIVO.Services;
using CYVIVO.EventMessages.PatrolInspBills;
using CYVIVO.EventMessages;
using CYVIVO.CSM;
using Newtonsoft.Json;

using System.Data.SqlClient;
using System.Data;
using CYVIVO.Core.Common;

namespace CYVIVO.QMS.Processes
{
    public partial class ProcessController : DomainController
    {
        #region  无引用权限的信息获取
        /// <summary>
        /// 获取工序数据
        /// </summary>
        /// <param name="criteria">工序查询条件对象</param>
        /// <returns>返回工序实体集合</returns>
        public virtual EntityList<Process> GetProcessData(ProcessCriteria criteria)
        {
            var query = this.Query<Process>();
            // With null criteria every filter branch is skipped and the paging info passed below
            // is null.
            if (criteria != null)
            {
                // Name uses substring matching here, unlike the exact comparison in
                // GetProcessFromName.
                if (!string.IsNullOrEmpty(criteria.Name))
                    query.Where(p => p.Name.Contains(criteria.Name));
                if (criteria.Type != null)
                    query.Where(p => (int?)p.Type == (int?)criteria.Type.Value);
                if (criteria.ProductFamilyId != null)
                    query.Where(p => p.ProductFamilyId == criteria.ProductFamilyId.Value);

                if (!criteria.WorkOrders.IsNullOrEmpty())
                {
                    List<double> woIds = new List<double>();
                    foreach (var item in criteria.WorkOrders.Split(','))
                    {
                        woIds.Add(Convert.ToDouble(item));
                    }
                    List<double> procIds = AppRuntime.Service.Resolve<IPatrolInspBillEvent>().GetProcessList(woIds);
                    // If the service returns no process ids, no Id condition is added for the work
                    // orders.
                    if (procIds.Count > 0)
                    {
                        query.Where(procIds.CreateContainsExpression<Process>("x", "Id"));
                    }
                }

            }

            return query.ToList(criteria?.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        #endregion

        #region 无引用权限&无Log的信息获取

        /// <summary>
        /// 根据工序名称查找工序信息
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public virtual Process GetProcessFromName(string name)
        {
            // FirstOrDefault yields null when no process has that name.
            var process = this.Query<Process>().Where(p => p.Name == name).FirstOrDefault();
            return process;
        }
        #endregion
    }
}
