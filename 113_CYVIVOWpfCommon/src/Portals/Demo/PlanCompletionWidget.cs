/*
 * A demo portal widget whose constructor sets its icon, its title and a new PlanCompletionConfig,
 * and whose CreateControl builds a new PlanCompletionControl. The config keeps one Group value,
 * which Initialize reads from a JSON-style string through JDynamic and ToString writes back in
 * that form.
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
    public class PlanCompletionWidget : IWidget
    {
        /// <summary>
        /// Widget discovery creates this class through its parameterless constructor and reads
        /// Title and Icon from the instance.
        /// </summary>
        public PlanCompletionWidget()
        {
            this.Icon = "CalendarTextCheck";
            this.Title = "集团计划达成率";
            this.ParameterConfig = new PlanCompletionConfig();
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
            return new PlanCompletionControl();
        }

        public event EventHandler ControlCreated;
    }


    [Serializable][RootEntity]
    public class PlanCompletionConfig : ParameterConfig
    {
        [Label("集团")]
        public static readonly Property<string> GroupProperty = P<PlanCompletionConfig>.Register(e => e.Group);
        public string Group { get { return GetProperty(GroupProperty); } set { SetProperty(GroupProperty, value); } }

        public override void Initialize(string value)
        {
            // An empty or whitespace-only string keeps the current Group.
            if (value.IsNullOrWhiteSpace())
                return;
            dynamic json = new JDynamic(value);
            Group=json.Group;;
        }
        public override string ToString()
        {
            // Doubled braces come out as literal braces, so a Group of G1 gives {Group:'G1'}.
            return "{{Group:'{0}'}}".FormatArgs(Group);
        }
    }
}
