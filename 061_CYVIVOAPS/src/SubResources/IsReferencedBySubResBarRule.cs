/*
 * Blocks deletion of a sub-resource that a sub-resource barcode still refers to: the rule runs
 * only on removal, asks SubResourceController whether the entity's Id is referenced, and on true
 * sets a localized broken description carrying the sub-resource code.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using System.ComponentModel;

namespace CYVIVO.APS.SubResources
{
    [DisplayName("被副资源条码引用的副资源，不允许删除")]
    [Description("被副资源条码引用的副资源，不允许删除")]
    public class IsReferencedBySubResBarRule : EntityRule<SubResource>
    {
        #region 构造函数
        public IsReferencedBySubResBarRule()
        {
            //使用范围
            Scope = EntityStatusScopes.Remove;
            //连接到后台
            ConnectToDataSource = true;
        }
        #endregion

        protected override void Validate(CYVIVO.Domain.IEntity entity, RuleArgs e)
        {
            var subResource = entity as SubResource;

            var service = AppRuntime.Service.Resolve<SubResourceController>();

            var result = service.IsReferencedBySubResourceBar(subResource.Id);

            // Leaving BrokenDescription unset when the answer is false lets the removal go
            // through.
            if (result)
                e.BrokenDescription = ("副资源[{0}]被副资源条码引用，不允许删除").L10nFormat(subResource.Code);
        }
    }
}
