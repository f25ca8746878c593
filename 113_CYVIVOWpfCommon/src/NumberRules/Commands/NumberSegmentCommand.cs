/*
 * Command that opens the module for NumberSegment entities through ShowModuleBaseCommand by
 * overriding its EntityType.
 */
using CYVIVO.Common.NumberRules;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.Common.NumberRules.Commands
{
    [CommandAttribute(GroupType = 10, Label = "编码段")]
    public class NumberSegmentCommand : ShowModuleBaseCommand
    {
        public override System.Type EntityType
        {
            get
            {
                return typeof(NumberSegment);
            }
        }
    }
}
