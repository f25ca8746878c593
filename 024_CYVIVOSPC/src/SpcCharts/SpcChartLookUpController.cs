/*
 * Serves a paged lookup list for one condition field of a control chart. GetDataList flattens the
 * criteria's JSON conditions into a key/value map and sets or drops the field being typed,
 * depending on the typed value. It then asks SpcController for the matching rows under the chart
 * definition, pages those rows in memory, and wraps each row's value for that field as a view
 * model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Services;
using CYVIVO.SPC.Common;
using CYVIVO.SPC.ControlChartDefinitions;
using CYVIVO.SPC.SpcCharts.ViewModels;
using Newtonsoft.Json;

namespace CYVIVO.SPC.SpcCharts
{
    /// <summary>
    /// View模型：SpcChart查找带回控制器
    /// </summary>
    public class SpcChartLookUpController : DomainController
    {
        public virtual EntityList GetDataList(SpcChartLookUpCriteria criteria)
        {
            #region valid

            Dictionary<object, object> conditionsValue = new Dictionary<object, object>();

            if (criteria.Conditions != null)
            {
                string json = criteria.Conditions as string;

                if (!string.IsNullOrEmpty(json))
                {
                    Dictionary<string, object> conditionDict = JsonConvert.DeserializeObject<Dictionary<string, object>>(json);

                    Dictionary<string, string> conditions = new Dictionary<string, string>();

                    foreach (KeyValuePair<string, object> item in conditionDict)
                    {
                        // Each value is flattened to a string: null stays null, a value whose text
                        // has no '[' is kept as text, and otherwise it is converted to a string
                        // list and comma-joined, so ["A","B"] becomes "A,B".
                        if (item.Value == null)
                            conditions.Add(item.Key, null);
                        else if (item.Value.ToString().IndexOf("[") < 0)
                            conditions.Add(item.Key, item.Value.ToString());
                        else
                            conditions.Add(item.Key, string.Join(",", item.Value.ConvertTo<List<string>>()));
                    }

                    conditions.ForEach(p => conditionsValue.Add(p.Key, p.Value)); 
                }
            }

            if (conditionsValue == null)
            {
                throw new ValidationException("查询失败，无法获取查询条件。");
            }

            // Together with the removal below, the current condition is kept only when the typed
            // value has non-whitespace text; e.g. "  " is first set and then removed, so a blank
            // box queries without that filter.
            if (!criteria.Value.IsNullOrEmpty() || !criteria.Value.IsNullOrWhiteSpace())
                conditionsValue[criteria.CurrentCondition] = criteria.Value;

            if (criteria.Value == null
                || criteria.Value.IsNullOrEmpty() 
                || criteria.Value.IsNullOrWhiteSpace())
            {
                conditionsValue.Remove(criteria.CurrentCondition);
            }
            #endregion

            ControlChartDefinition controlChartDefinition = AppRuntime.Service.Resolve<ControlChartDefinitionController>().GetControlChartDefinition(criteria.ControlChartDefinitionId);

            // The call receives no paging info, so all matching rows come back and are paged in
            // memory below.
            List<Dictionary<object, object>> dropData = AppRuntime.Service.Resolve<SpcController>().QueryCriteria(controlChartDefinition, conditionsValue, criteria.CurrentCondition);

            //1，获取总条数
            EntityList<SpcChartLookUpViewModel> container = new EntityList<SpcChartLookUpViewModel>();

            int _totalcount = dropData.Count();

            // The total is taken before paging so the client sees the full count; pages are
            // 1-based, e.g. page 3 of size 20 skips 40 rows and takes 20.
            container.SetTotalCount(_totalcount);

            //2，分页
            IEnumerable<Dictionary<object, object>> pagingData = dropData
                .Skip((criteria.PagingInfo.PageNumber - 1) * criteria.PagingInfo.PageSize)
                .Take(criteria.PagingInfo.PageSize);

            //3，组装
            container.AddRange(pagingData.Select(d => new SpcChartLookUpViewModel()
            {
                Id = Convert.ToString(d[criteria.CurrentCondition]),
                Value = Convert.ToString(d[criteria.CurrentCondition])
            }).ToList());

            return container;
        }
    }
}
