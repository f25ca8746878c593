/*
 * A module command whose only customization is reporting Pusher as its entity type to the
 * ShowModuleBaseCommand base.
 */
using System;
using CYVIVO.Common.Sender;
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.Alert.Commands
{
    [Command(Label = "推送方式",GroupType = CommandGroupType.Normal)]
    public class PusherCommand : ShowModuleBaseCommand
    {
        public override Type EntityType
        {
            get { return typeof(Pusher); }
        }
    }
}
