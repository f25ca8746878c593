/*
 * A module command whose only customization is reporting AlertPlug as its entity type to the
 * ShowModuleBaseCommand base.
 */
using System;
using CYVIVO.Alert;
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.Alert.Commands
{
    [Command(Label = "预警模块管理",GroupType = CommandGroupType.Normal)]
    public class AlertPlugCommand : ShowModuleBaseCommand
    {
        public override Type EntityType
        {
            get { return typeof(AlertPlug); }
        }
    }
}
