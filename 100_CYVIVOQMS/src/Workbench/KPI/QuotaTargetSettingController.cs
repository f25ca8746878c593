using System;
using CYVIVO.Domain;

namespace CYVIVO.WorkBenchCommon.Workbench.KPI
{
    /// <summary>
    /// 指标设置控制器：工作台图表按指标编码、名称取当年某月的目标值（目标线）
    /// </summary>
    public class QuotaTargetSettingController : DomainController
    {
        /// <summary>
        /// 当年 <paramref name="month"/> 月的指标明细：编码为 <paramref name="code"/>、名称为 <paramref name="name"/> 的指标设置下，
        /// 状态为 <paramref name="state"/> 的第一条；没有时为 null
        /// </summary>
        /// <param name="code">指标编码（图表的分组名）</param>
        /// <param name="name">指标名称（图表的标题）</param>
        /// <param name="month">月</param>
        /// <param name="state">明细状态，默认生效</param>
        public virtual QuotaTargetDetail GetQuotaMonthTargetSetting(string code, string name, int month, DataState state = DataState.Active)
        {
            var year = DateTime.Now.Year;
            return Query<QuotaTargetDetail>()
                .Join<QuotaTargetSetting>((a, b) => a.QuotaTargetSettingId == b.Id)
                .Where<QuotaTargetSetting>((a, b) => a.Year == year && a.Month == month && b.Code == code && b.Name == name && a.State == state)
                .FirstOrDefault();
        }
    }
}
