/*
 * Configures how the WPF UI presents Message entities: a list view with nine columns, a query
 * panel with six filters and empty details and selection views. The message type and handle mode
 * fields use the same catalog keys in the list and in the query, so both show the same coded
 * values.
 */
using CYVIVO.MetaModel.View;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Messages;
using CYVIVO.Wpf.Common;
using CYVIVO.Wpf.Messages.Widgets;
using CYVIVO.Wpf.Common.Catalogs;
using CYVIVO.Wpf.Editors;
using System.Windows;
namespace CYVIVO.Wpf.Messages
{
    class MessagesViewConfig : WPFViewConfig<Message>
    {
        /// <summary>
        /// Only the default behaviours are attached here; the columns are set per view type in the
        /// overrides below.
        /// </summary>
        protected override void ConfigView()
        {

            View.UseDefaultBehaviors();
        }
        protected override void ConfigListView()
        {
            View.UseDefaultCommands();
            View.Property(p => p.Title);
            View.Property(p => p.ReceiveDate);
            View.Property(p => p.Content);
            View.Property(p => p.IsRead);
            View.Property(p => p.IsTop);
            // The catalog editor shows MessageType with values from the "MESSAGE_TYPE" catalog
            // instead of as a raw value.
            View.Property(p => p.MessageType).UseCatalogEditor(p => p.CatalogType = "MESSAGE_TYPE");
            View.Property(p => p.HandleMode).UseCatalogEditor(p => p.CatalogType = "HANDLE_MODE");
            View.Property(p => p.AlertLevel);
            View.Property(p => p.ReceiveBy);
        }

        /// <summary>
        /// Left empty, so no detail fields are configured for this entity.
        /// </summary>
        protected override void ConfigDetailsView()
        {
        }

        protected override void ConfigSelectionView()
        {
        }

        protected override void ConfigQueryView()
        {
            View.Property(p => p.Title);
            View.Property(p => p.MessageType).UseCatalogEditor(p => p.CatalogType = "MESSAGE_TYPE");
            View.Property(p => p.HandleMode).UseCatalogEditor(p => p.CatalogType = "HANDLE_MODE");
            View.Property(p => p.AlertLevel);
            View.Property(p => p.IsRead);
            // Receive date is filtered as a range, picked at year-month-day precision with both
            // ends of the range available.
            View.Property(p => p.ReceiveDate).UseDateRangeEditor(p =>
            {
                p.DateTimePart = CYVIVO.ObjectModel.DateTimePart.YearMonthDay;
                p.DateRangeType = DateRangeType.Full;
            });
        }
    }
}
