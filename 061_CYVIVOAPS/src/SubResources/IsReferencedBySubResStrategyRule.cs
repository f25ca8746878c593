/*
 * Forbids deleting a sub-resource while a sub-resource strategy detail row points at it through
 * SubResourceId; the NoReferencedRule base is handed that referencing property and a message
 * builder.
 */
using CYVIVO.APS.SubResStrategys;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using System.ComponentModel;

namespace CYVIVO.APS.SubResources
{
    [DisplayName("被副资源策略引用的副资源，不允许删除")]
    [Description("被副资源策略引用的副资源，不允许删除")]
    public class IsReferencedBySubResStrategyRule : NoReferencedRule<SubResource>
    {
        public IsReferencedBySubResStrategyRule()
        {
            this.Properties.Add(SubResStrategyDtl.SubResourceIdProperty);

            MessageBuilder = (o, e) =>
            {
                // The cast assumes the checked object is a SubResource; the message shows its
                // Code.
                var subRes = o as SubResource;
                return "副资源[{0}]被副资源策略引用，不能删除".L10nFormat(subRes.Code);
            };
        }
    }
}
