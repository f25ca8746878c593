/*
 * A demo portal widget whose constructor gives it an icon, a title and a new StopLineConfig, and
 * whose CreateControl returns a new StopLineControl. The config holds a single OrderNo value,
 * which Initialize takes from a JSON-style string through JDynamic and ToString writes back.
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
    public class StopLineWidget : IWidget
    {
        /// <summary>
        /// The widget scan calls this parameterless constructor to get the Title and Icon stored
        /// for new widget records.
        /// </summary>
        public StopLineWidget()
        {
            this.Icon = "CalendarPause";
            this.Title = "停线时间";
            this.ParameterConfig = new StopLineConfig();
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
            return new StopLineControl();
        }

        public event EventHandler ControlCreated;
    }


    [Serializable][RootEntity]
    public class StopLineConfig : ParameterConfig
    {
        [Label("订单号")]
        public static readonly Property<string> OrderNoProperty = P<StopLineConfig>.Register(e => e.OrderNo);
        public string OrderNo { get { return GetProperty(OrderNoProperty); } set { SetProperty(OrderNoProperty, value); } }

        public override void Initialize(string value)
        {
            // Null or whitespace input returns early and keeps the current OrderNo.
            if (value.IsNullOrWhiteSpace())
                return;
            dynamic json = new JDynamic(value);
            OrderNo=json.OrderNo;;
        }
        public override string ToString()
        {
            // With the escaped braces, an OrderNo of B7 is written as {OrderNo:'B7'}.
            return "{{OrderNo:'{0}'}}".FormatArgs(OrderNo);
        }
    }
}
