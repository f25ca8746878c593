/*
 * Blocks deleting a WipResource while a work order still refers to it. The rule asks
 * WorkOrderController whether the resource id is in use and, if so, reports the resource code.
 */
using System.Linq.Expressions;
using System.ComponentModel;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Domain.Validation;
using CYVIVO.Core;
using CYVIVO.Core.Lib;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// 生产资源删除验证规则
    /// </summary>
    [DisplayName("生产资源删除验证规则")]
    [Description("工单引用的生产资源不能删除")]
    public class WipResourceDeleteRuleWorkOrder : EntityRule<WipResource>
    {
        #region Constructors

        public WipResourceDeleteRuleWorkOrder()
        {
            // Runs only in the delete scope. The data-source flag matches the lookup that Validate
            // makes through the controller.
            this.Scope = EntityStatusScopes.Delete;
            this.ConnectToDataSource = true;
        }
        #endregion
        #region Overrides

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            WipResource thisEntity = entity as WipResource;
            bool isExistUsed = AppRuntime.Service.Resolve<WorkOrderController>().WorkOrderHasUsedWipResource(thisEntity.Id);

            if (isExistUsed)
            {
                // Left unset when the lookup returns false, so nothing is reported for an unused
                // resource.
                e.BrokenDescription = "生产资源 [{0}] 被工单引用, 不能删除!".L10nFormat(thisEntity.Code);
            }
        }

        #endregion
    }
}
