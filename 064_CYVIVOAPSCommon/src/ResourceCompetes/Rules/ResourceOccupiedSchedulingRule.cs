/*
 * Blocks updating or deleting a WipResource while a scheduling claim covers it. The rule asks
 * ResourceCompeteService whether the resource's Id is occupied and, if it is, sets a message
 * naming the holder, the function and the resource.
 */
using System.ComponentModel;
using CYVIVO.APS.Common.ResourceCompetes;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.APS.Common.ResourceCompetes.Rules
{
    /// <summary>
    /// 已经使用排程资源不能删除
    /// </summary>
    [DisplayName("生产资源在排程中被操作时不能进行删除或修改")]
    [Description("生产资源在排程中被操作时不能进行删除或修改")]
    internal class ResourceOccupiedSchedulingRule : EntityRule<WipResource>
    {
        public ResourceOccupiedSchedulingRule()
        {
            // Add is not in the scope, so a newly created resource is never checked.
            Scope = EntityStatusScopes.Update | EntityStatusScopes.Delete;
            ConnectToDataSource = true;
        }

        /// <summary>
        /// 验证是否能删除
        /// </summary>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var wipResource = (WipResource)entity;

            var resCompeteService = AppRuntime.Service.Resolve<ResourceCompeteService>();
            var occupyInfo = resCompeteService.IsResourceOccupiedInSchedule(wipResource.Id);
            // Only the occupied flag decides the outcome; Item2 and Item3 serve only to fill the
            // message.
            if (occupyInfo.Item1)
            {
                e.BrokenDescription = "“{0}”使用[{1}]功能，在对[{2}]资源进行排程操作，修改冲突，请关闭排程管理菜单再尝试".L10nFormat(occupyInfo.Item2, occupyInfo.Item3, wipResource.Name);
            }
        }
    }
}
