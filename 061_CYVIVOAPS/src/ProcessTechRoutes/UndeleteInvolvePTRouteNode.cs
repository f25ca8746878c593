/*
 * Uses NoReferencedRule to guard ProcessTech deletion against references from route nodes.
 */
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Resources.ProcessTechs;

namespace CYVIVO.APS.ProcessTechRoutes
{
    [DisplayName("被制程工艺路线节点引用的制程工艺不能删除")]
    [Description("被制程工艺路线节点引用的制程工艺不能删除")]
    public class UndeleteInvolvePTRouteNode : Domain.Validation.NoReferencedRule<ProcessTech>
    {
        public UndeleteInvolvePTRouteNode()
        {
            // ProcessTechIdProperty is the referencing property handed to the base rule; more
            // properties can be added to the same list.
            Properties.Add(ProcessTechRouteNode.ProcessTechIdProperty);
            // The message builder casts the object to ProcessTech and fills in its Code and the
            // label for route nodes.
            MessageBuilder = (o, e) =>
            {
                var entity = o as ProcessTech;
                return "制程工艺[{0}]已经被[{1}]引用，不能删除".L10nFormat(entity.Code, "制程工艺路线节点");
            };
        }
    }
}
