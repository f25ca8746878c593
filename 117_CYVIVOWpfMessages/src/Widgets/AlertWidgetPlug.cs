/*
 * Defines a portal widget that shows alert messages. The constructor sets a default title, icon
 * and parameter config, and CreateControl builds the visual content.
 */
using CYVIVO.ObjectModel;
using System;
using System.Windows.Controls;
using CYVIVO.Messages.Widgets;

namespace CYVIVO.Wpf.Messages.Widgets
{
    [Serializable]
    [RootEntity, Label("预警消息小部件"), DisplayMember(nameof(Title))]
    public class AlertWidgetPlug : CYVIVO.Common.Portals.IWidget
    {
        /// <summary>
        /// These values are the defaults a new widget starts with, before any user changes them.
        /// </summary>
        public AlertWidgetPlug()
        {
            Title = "预警事项";
            Icon = "NoWarning";
            ParameterConfig = new AlertWidgetPlugConfig();
        }

        [Label("图标")]
        public string Icon { get; set; }

        [Label("标题")]
        public string Title { get; set; }

        [Label("参数设置")]
        public CYVIVO.Common.Portals.ParameterConfig ParameterConfig { get; set; }
        public event EventHandler ControlCreated;

        /// <summary>
        /// Each call builds a new AlertMessagesControl wrapped in its own ContentControl, so the
        /// returned controls do not share one instance.
        /// </summary>
        public object CreateControl()
        {
            var border = new ContentControl() { };
            var control = new AlertMessagesControl() { };
            border.Content = control;
           
            return border;
        }
    }
}
