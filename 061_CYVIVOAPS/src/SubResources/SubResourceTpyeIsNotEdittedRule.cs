/*
 * On update, refuses to let a sub-resource's type change once a sub-resource strategy refers to
 * it. The controller is asked first whether the Id is referenced; only then is the stored copy
 * loaded with RF.GetById and its SubResourceTypeId compared with the edited one. A difference sets
 * a localized message naming the sub-resource.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using System.ComponentModel;

namespace CYVIVO.APS.SubResources
{
    [DisplayName("被副资源策略引用的副资源,副资源类型不允许修改")]
    [Description("被副资源策略引用的副资源,副资源类型不允许修改")]
    public class SubResourceTpyeIsNotEdittedRule : EntityRule<SubResource>
    {
        #region 构造函数
        public SubResourceTpyeIsNotEdittedRule()
        {
            //使用范围
            Scope = EntityStatusScopes.Update;
            //连接到后台
            ConnectToDataSource = true;
        }
        #endregion

        protected override void Validate(CYVIVO.Domain.IEntity entity, RuleArgs e)
        {
            var subResource = entity as SubResource;

            var service = AppRuntime.Service.Resolve<SubResourceController>();

            // Checking the reference first means the extra database read happens only for
            // referenced sub-resources.
            var result = service.IsReferencedBySubResStrategy(subResource.Id);

            //存在引用
            if (result)
            {
                //DB上存在的副资源
                SubResource dbSubResource = RF.GetById<SubResource>(subResource.Id, null);

                // With no stored row there is nothing to compare against, so the rule passes.
                if (dbSubResource != null)
                {
                    //后数据库中该数据的副资源类型不等 则不允许修改
                    if (subResource.SubResourceTypeId != dbSubResource.SubResourceTypeId)
                    {
                        // This message uses Name, while the delete rules in this folder show Code.
                        e.BrokenDescription = ("副资源[{0}]被副资源策略引用，副资源类型不允许修改").L10nFormat(subResource.Name);
                    }
                }
            }
        }
    }
}
