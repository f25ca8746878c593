/*
 * A demo portal widget with a config class. The constructor sets the icon, the title and a fresh
 * OrderInteractionConfig; CreateControl returns a new OrderInteractionControl each time it is
 * called. The config holds one OrderNo value: Initialize reads it from a JSON-style string through
 * JDynamic, and ToString writes it back in that form.
 */
using System;
using CYVIVO.Common.Portals;
using CYVIVO.Domain;
using CYVIVO.JDynamics;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Wpf;
using CYVIVO;

namespace CYVIVO.Wpf.Common.Portals.Demo
{
    public class OrderInteractionWidget : IWidget
    {
        /// <summary>
        /// InitRunningDetailCommand creates widgets through this parameterless constructor and
        /// reads Title and Icon from it.
        /// </summary>
        public OrderInteractionWidget()
        {
            this.Icon = "TextSwap";
            this.Title = "客户订单交付";
            this.ParameterConfig = new OrderInteractionConfig();
        }

        public string Icon
        {
            get;
            set;
        }

        public string Title
        {
            get;
            set;
        }

        public ParameterConfig ParameterConfig
        {
            get;
            set;
        }

        public object CreateControl()
        {
            return new OrderInteractionControl();
        }

        public event EventHandler ControlCreated;
    }


    [Serializable][RootEntity]
    public class OrderInteractionConfig : ParameterConfig
    {
        [Label("订单号")]
        public static readonly Property<string> OrderNoProperty = P<OrderInteractionConfig>.Register(e => e.OrderNo);
        public string OrderNo { get { return GetProperty(OrderNoProperty); } set { SetProperty(OrderNoProperty, value); } }

        public override void Initialize(string value)
        {
            // A null or blank string leaves OrderNo as it is.
            if (value.IsNullOrWhiteSpace())
                return;
            dynamic json = new JDynamic(value);
            OrderNo=json.OrderNo;;
        }
        public override string ToString()
        {
            // The doubled braces are string.Format escapes for literal braces, so an OrderNo of
            // A01 gives {OrderNo:'A01'}.
            return "{{OrderNo:'{0}'}}".FormatArgs(OrderNo);
        }
    }
}
