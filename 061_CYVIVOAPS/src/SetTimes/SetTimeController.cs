/*
 * Serves read-only queries over SetTime rows. GetDatas builds a filtered, ordered, paged query
 * from a SetTimeCriteria, and SetTimeCriteria.Fetch calls it, so empty criteria fields decide
 * which filters are left out. GetAllTimeSet flattens every effective rule into SetTimeInfo
 * objects. GetLogicLabel lists the SetTimeObjectLogic enum as value and label pairs, and
 * GetSetTimeModeConfig reads the configured mode.
 */
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.Resources.WipResources;
using CYVIVO.Resources.Enterprises;
using CYVIVO.APS.SetTimes.Enums;
using CYVIVO.APS.SetTimes.Configs;
using CYVIVO.Common.Configs;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.SetTimes
{
    /// <summary>
    /// 设置时间规则表控制器,BO上的控制器只能定义Get方法，不可定义Save/Update/Delete等,传递的参数和返回值只能是基本类型或BO类型
    /// </summary>
	public class SetTimeController : DomainController
    {
		/// <summary>
		/// 根据设置时间规则表查询条件查询获取设置时间规则表
		/// </summary>
		/// <param name="criteria"></param>
		/// <returns></returns>
		public virtual EntityList GetDatas(SetTimeCriteria criteria)
        {
            var condition = criteria;
            var query = this.Query<SetTime>();
            // The Enterprise join is added only when a factory filter is present, so queries
            // without one skip it. Each non-empty field then adds a substring match on the joined
            // row.
            if (condition.FactoryCode.IsNotEmpty() || condition.FactoryName.IsNotEmpty())
            {
                query.LeftJoin<Enterprise>((x, y) => x.FactoryId == y.Id);
                if (condition.FactoryCode.IsNotEmpty()) query.Where<Enterprise>((x,y) => y.Code.Contains(condition.FactoryCode));
                if (condition.FactoryName.IsNotEmpty()) query.Where<Enterprise>((x,y) => y.Name.Contains(condition.FactoryName));
            }
            // Exact match, unlike the Contains filters on codes and names.
            if (condition.ResourceType.IsNotEmpty()) query.Where(p => p.ResourceType == condition.ResourceType);
            if (condition.WipResourceCode.IsNotEmpty() || condition.WipResourceName.IsNotEmpty())
            {
                query.LeftJoin<WipResource>((x, y) => x.WipResourceId == y.Id);
                if (condition.WipResourceCode.IsNotEmpty()) query.Where<WipResource>((x, y) => y.Code.Contains(condition.WipResourceCode));
                if (condition.WipResourceName.IsNotEmpty()) query.Where<WipResource>((x,y) => y.Name.Contains(condition.WipResourceName));
            }
            // A null criteria enum means no filter, and only a set value narrows the query.
            if (condition.SetTimeEnvironment.HasValue)
            {
                query.Where(p => p.SetEnvironment == condition.SetTimeEnvironment.Value);
            }
            if (condition.SetType.HasValue) 
            {
                query.Where(p => p.SetTimeType == condition.SetType);
            }
            // Sorting comes from OrderInfoList and paging from PagingInfo. LoadWithViewProperty
            // asks for view properties such as FactoryCode and WipResourceName to be loaded with
            // the page.
            return query.OrderBy(condition.OrderInfoList).ToList(condition.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取有效的设置时间规则
        /// </summary>
        public virtual List<SetTimeInfo> GetAllTimeSet()
        {
            var query = this.Query<SetTime>();
            // The anonymous members are named exactly like SetTimeInfo's properties for the
            // ToList<SetTimeInfo>() projection. The trailing ToList() produces the List that is
            // returned, and IsEffective is true in every item.
            return query
                .Where(x => x.IsEffective)
                .Select(x => new
                {
                    x.FactoryId,
                    x.ResourceType,
                    x.WipResourceId,
                    x.SetTimeType,
                    x.SetEnvironment,
                    x.FrontObject,
                    x.FrontObjectId,
                    x.BehindObject,
                    x.BehindObjectId,
                    x.Duration,
                    x.IsEffective
                })
                .ToList<SetTimeInfo>().ToList();
        }

        /// <summary>
        /// 获取逻辑判断项
        /// </summary>
        /// <returns></returns>
        public virtual string[,] GetLogicLabel()
        {
            var enumValues = System.Enum.GetValues(typeof(SetTimeObjectLogic));
            var result = new string[enumValues.Length,2];
            // Row i holds the enum value as integer text in column 0 and its ToLabel text in
            // column 1, so an enum with three members gives a 3 by 2 array.
            for (int i = 0; i < enumValues.Length; i++)
            {
                result[i, 0] = ((int)enumValues.GetValue(i)).ToString();
                result[i, 1] = ((SetTimeObjectLogic)enumValues.GetValue(i)).ToLabel();
            }
            return result;
        }

        /// <summary>
        /// 获取设置时间的设置模式
        /// </summary>
        public virtual SetTimeMode GetSetTimeModeConfig()
        {
            var config = ConfigService.GetConfig(new SetTimeParamConfig());
            // When no SetTimeParamConfig is stored, the mode falls back to SetTimeMode.Max.
            if (config == null) return SetTimeMode.Max;
            else return config.SetTimeMode;
        }
    }
}
