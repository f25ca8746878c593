/*
 * Delete-time validation rule for a sub-resource strategy. It asks SubResRegulationController
 * whether any custom sub-resource regulation still references the strategy's Id, and if one does,
 * it reports a broken rule naming the strategy Code.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Services;
using CYVIVO.APS.SubResources;

namespace CYVIVO.APS.SubResStrategys
{
    /// <summary>
    /// 被副资源规则引用的副资源策略不能删除验证规则
    /// </summary>
    [DisplayName("被副资源规则引用的策略不能删除验证规则")]
    [Description("被副资源规则引用的策略不能删除")]
    public class IsReferencedBySubResRegulationRule : EntityRule<SubResStrategy>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public IsReferencedBySubResRegulationRule()
        {
            // Restricts the rule to entities being deleted, so new or modified strategies are not
            // checked.
            this.Scope = EntityStatusScopes.Deleted;
            // The check queries stored regulations, so the rule needs access to the data source.
            this.ConnectToDataSource = true;
        }

        /// <summary>
        /// 规则验证方法
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="e"></param>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            SubResStrategy subResStrategy = entity as SubResStrategy;

            //若存在自定义副资源规则引用了即将删除的副资源策略，则报错
            if (AppRuntime.Service.Resolve<SubResRegulationController>().IsReferencedBySubResRegulation(subResStrategy.Id))
                e.BrokenDescription = "副资源策略{0}被副资源规则引用，不允许删除".L10nFormat(subResStrategy.Code);
        }
    }
}
