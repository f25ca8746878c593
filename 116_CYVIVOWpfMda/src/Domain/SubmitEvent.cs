/*
 * View configurations for submit events. SubmitEvent shows name, declaring type and event type in
 * lists, with a number passed for each, and shows description and state in both places.
 * SubmittingEvent and SubmittedEvent only set their display names, "before-submit event" and
 * "after-submit event".
 */
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Mda.Metadatas.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Wpf.Controls;

namespace CYVIVO.Wpf.Mda.Domain
{
    #region ViewConfig
    class SubmitEventViewConfig : WPFViewConfig<SubmitEvent>
    {
        protected override void ConfigView()
        {
            using (View.OrderProperties(1))
            {
                View.Property(p => p.Name).ShowInList(200);
                View.Property(p => p.Description).Show(ShowInWhere.Both);
                View.Property(p => p.DeclareType).ShowInList(250);
                View.Property(p => p.EventType).ShowInList(200);
                View.Property(p => p.State).Show(ShowInWhere.Both);
            }
        }
    }
    class SubmittingEventViewConfig : WPFViewConfig<SubmittingEvent>
    {
        protected override void ConfigView()
        {
            View.DomainName("提交前事件");
        }
    }

    class SubmittedEventViewConfig : WPFViewConfig<SubmittedEvent>
    {
        protected override void ConfigView()
        {
            View.DomainName("提交后事件");
        }
    }
    #endregion

}
