/*
 * Validation rule, scoped to added and updated detail rows, that breaks when the row's production
 * resource already appears in some detail row. An added row passes no group id, so even an
 * existing row in the same group counts. A modified row passes its own ResourceGroupId, so only
 * rows of other groups count. Rows whose WipResourceId is zero or less are not checked. The
 * message names the resource by its Code.
 */
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
namespace CYVIVO.APS.Common.ResourceGroups
{
    /// <summary>
    /// 检查生产资源是否已经有归属
    /// </summary>
    [Description("同一个生产资源只能归属一个生产资源组")]
    [DisplayName("同一个生产资源只能归属一个生产资源组")]
    public class ResourceGroupDetailDuplicateRule : EntityRule<ResourceGroupDetail>
    {
        public ResourceGroupDetailDuplicateRule()
        {
            Scope = EntityStatusScopes.Add | EntityStatusScopes.Update;
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            ResourceGroupDetail resGroupDetail = entity as ResourceGroupDetail;
            //保存时校验资源是否已经设置归属
            ResourceGroupController resGroupController = AppRuntime.Service.Resolve<ResourceGroupController>();
            
            if (resGroupDetail.WipResourceId > 0)
            {
                double? resGroupId = null;
                if (resGroupDetail.PersistenceStatus == PersistenceStatus.Modified)
                {
                    resGroupId = resGroupDetail.ResourceGroupId;

                }
                //检查新生产资源是否已经归属某个资源组
                if (resGroupController.HasResource(resGroupDetail.WipResourceId, resGroupId))
                {
                    e.BrokenDescription = "生产资源【{0}】已经有归属的生产资源组".L10nFormat(resGroupDetail.WipResource.Code);
                }
            }
        }
    }
}
