using System;

using CYVIVO;
using CYVIVO.Common.Portals;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.Messages.Widgets
{
    /// <summary>
    /// The alert-messages widget's parameters: it has none, it shows the current user's unread messages.
    /// </summary>
    [Serializable]
    [RootEntity]
    public class AlertWidgetPlugConfig : ParameterConfig
    {
        public override void Initialize(string value)
        {
        }
    }
}
