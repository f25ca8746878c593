/*
 * Generates dock appointment numbers from a configured number rule, saves appointments, and marks
 * one cancelled by its number. Every public method is virtual.
 */
using System.Linq;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.Domain.Validation;

namespace CYVIVO.Dock.DockAppoints.Service
{
    /// <summary>
    /// 月台预约服务
    /// </summary>
    public class DockAppointService : DomainController
    {
        /// <summary>
        /// 按预约单号生成规则生成一个预约单号
        /// </summary>
        public virtual string GetDockAppointNo()
        {
            var noConfig = ConfigService.GetConfig(new NoConfig(), typeof(DockAppoint));
            // With no number rule configured for DockAppoint there is nothing to generate from, so
            // a localized validation error is raised instead.
            if (noConfig == null || noConfig.BacodeRule == null)
            {
                throw new ValidationException("未找到月台预约单号生成规则,请检查规则配置".L10N());
            }
            // Asks the number-rule controller for a segment of one number and returns its first
            // element.
            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(noConfig.BacodeRule.Id, 1).First();
        }

        /// <summary>
        /// 保存月台预约
        /// </summary>
        public virtual void SaveDockAppointDatas(DockAppoint dockAppoint)
        {
            RF.Save(dockAppoint);
        }

        /// <summary>
        /// 按预约单号取消送货单的月台预约
        /// </summary>
        public virtual void CancelDockAppointByAsn(string no, string cancelReason)
        {
            var dockAppoint = Query<DockAppoint>().Where(p => p.No == no).FirstOrDefault();
            // An unknown number is ignored silently rather than raising an error.
            if (dockAppoint == null) return;
            dockAppoint.IsCancel = true;
            dockAppoint.CancelReason = cancelReason;
            RF.Save(dockAppoint);
        }
    }
}
