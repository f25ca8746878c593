/*
 * Manages processing schemes in the "WMS" database: it issues a new scheme code from the
 * configured number rule, marks one scheme as default within its group, and enables or disables
 * schemes in bulk. It also reads a scheme's detail lines and lists or picks enabled schemes for
 * one scheme type, item and item extension property name. Each write runs in its own transaction
 * scope that is completed only after all of its updates have executed. The default flag is shared
 * state across schemes: setting it and disabling both change it, and the queries use it to choose
 * or sort results.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using Newtonsoft.Json;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;

namespace CYVIVO.WMS {

	/// <summary>
	/// 加工方案控制器
	/// </summary>
    public class ProcessSchemeController : DomainController
    {
		
        /// <summary>
        /// 获取加工方案编码
        /// </summary>
        /// <returns></returns>
        public virtual string GetProcessSchemeCode()
        {
            // The number rule is looked up from the configuration registered for ProcessScheme; a
            // missing config or an empty NumberRuleId stops here with a validation error.
            var config = ConfigService.GetConfig(new CYVIVO.Common.Configs.CommonConfigs.NoConfig(), typeof(ProcessScheme));
            if (config == null || !config.NumberRuleId.HasValue)
                throw new CYVIVO.Domain.Validation.ValidationException("未找到加工方案编码生成规则,请检查规则配置".L10N());
            // One code is requested from the rule, and FirstOrDefault yields null if the segment
            // comes back empty.
            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(config.NumberRuleId.Value, 1).FirstOrDefault();
        }

        /// <summary>
        /// 加工方案设为默认
        /// </summary>
        /// <param name="processSchemeId">加工方案ID</param>
        /// <returns></returns>
        public virtual void SetIsDefaultProcessSchemeData(double processSchemeId)
        {
            using (var ts = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                // The chosen scheme is flagged first, and then it is read back to find its group.
                DB.Update<ProcessScheme>().Set(p => p.IsDefault, true).Where(p => p.Id == processSchemeId).Execute();
                var processScheme = RF.GetById<ProcessScheme>(processSchemeId);
                // The group is every other scheme with the same item, scheme type and exact
                // ItemExtPropName. For example, if schemes 1, 2 and 3 share item 5 and type X,
                // setting 2 as default leaves 2 true and 1 and 3 false.
                var allIsDefaultList = Query<ProcessScheme>().Where(p => p.ItemId == processScheme.ItemId && p.SchemeType == processScheme.SchemeType && p.ItemExtPropName == processScheme.ItemExtPropName && p.Id != processSchemeId).ToList();
                foreach (ProcessScheme item in allIsDefaultList)
                {
                    DB.Update<ProcessScheme>().Set(p => p.IsDefault, false).Where(p => p.Id == item.Id).Execute();
                }
                // Without Complete the scope rolls back, so the new default and the cleared flags
                // are saved together or not at all.
                ts.Complete();
            }
        }
		
		
		/// <summary>
        /// 加工方案启用
        /// </summary>
        /// <param name="ids">加工方案ID列表</param>
        /// <returns></returns>
        public virtual void SetEnableProcessSchemeData(List<double> ids)
        {
             using (var ts = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                // Only State changes here, so a re-enabled scheme keeps the IsDefault value it
                // had.
                DB.Update<ProcessScheme>().Set(p => p.State, State.Enable).Where(p => ids.Contains(p.Id)).Execute();
                ts.Complete();
            }
        }
		
		/// <summary>
        /// 加工方案禁用
        /// </summary>
        /// <param name="ids">加工方案ID列表</param>
        /// <returns></returns>
        public virtual void SetDisableProcessSchemeData(List<double> ids)
        {
             using (var ts = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                // Disabling also clears IsDefault, so a disabled scheme is never left marked
                // default and does not become default again when it is re-enabled.
                DB.Update<ProcessScheme>().Set(p => p.State, State.Disable).Set(p => p.IsDefault, false).Where(p => ids.Contains(p.Id)).Execute();
                ts.Complete();
            }
        }

        /// <summary>
        /// 获取加工方案明细
        /// </summary>
        /// <param name="processId">加工方案ID</param>
        /// <returns></returns>
        public virtual EntityList<ProcessSchemeDetail> GetProcessSchemeDetails(double processId)
        {
            // Eager view-property loading fills the read-only item fields on each detail, such as
            // ItemCode, ItemName and ItemUnitName.
            var processSchemeDetails = Query<ProcessSchemeDetail>().Where(p => p.ProcessSchemeId == processId).ToList(eager: new EagerLoadOptions().LoadWithViewProperty());
            return processSchemeDetails;
        }

        /// <summary>
        /// 获取加工方案列表
        /// </summary>
        /// <param name="schemeType">加工类型</param>
        /// <param name="itemId">物料</param>
        /// <param name="itemExtPropName">物料扩展属性</param>
        /// <param name="keyword">加工物料名称或者快捷搜索框的关键字 </param>
        /// <param name="pagingInfo">分页信息</param>
        /// <returns></returns>
        public virtual EntityList<ProcessScheme> GetProcessSchemes(SchemeType schemeType, double itemId, string itemExtPropName, PagingInfo pagingInfo, string keyword)
        {
            // Only enabled schemes are returned, and ItemExtPropName must match exactly.
            var processSchemes = Query<ProcessScheme>().Where(p => p.SchemeType == schemeType && p.State == State.Enable && p.ItemId == itemId && p.ItemExtPropName == itemExtPropName);
            if (keyword.IsNotEmpty())
                processSchemes.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            // Sorting descending on the boolean puts default schemes before the others, and paging
            // is applied after that order.
            return processSchemes.OrderByDescending(p => p.IsDefault).ToList(pagingInfo, eager: new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取默认加工方案
        /// </summary>
        /// <param name="schemeType">加工类型</param>
        /// <param name="itemId">物料</param>
        /// <param name="itemExtPropName">物料扩展属性</param>
        /// <returns></returns>
        public virtual ProcessScheme GetDefaultProcessSchemes(SchemeType schemeType, double itemId, string itemExtPropName)
        {
            // If no enabled default scheme exists for the item, type and extension property name,
            // this returns null.
            var processSchemes = Query<ProcessScheme>().Where(p => p.SchemeType == schemeType && p.IsDefault && p.State == State.Enable && p.ItemId == itemId && p.ItemExtPropName == itemExtPropName);
            return processSchemes.FirstOrDefault();
        }
	}
}
