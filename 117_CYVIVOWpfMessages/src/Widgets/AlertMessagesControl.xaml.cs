/*
 * Lists the current user's messages, fetching them from the messages controller on load and then
 * each minute. One static timer serves all instances, so each instance attaches its tick handler
 * on load and detaches it on unload.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using CYVIVO.Common.Messages;
using CYVIVO.Messages;
using CYVIVO.Services;

namespace CYVIVO.Wpf.Messages.Widgets
{
    /// <summary>
    /// Interaction logic for AlertMessagesControl.xaml
    /// </summary>
    public partial class AlertMessagesControl : UserControl
    {
        /// <summary>
        /// Static, so one timer and one interval are shared by all instances of the control.
        /// </summary>
        private static DispatcherTimer refreshTimer = new DispatcherTimer();

        private ObservableCollection<Message> _widgetList;
        public ObservableCollection<Message> WidgetList
        {
            get
            {
                // Created on first read; later reads return the same collection.
                if (_widgetList == null)
                {
                    _widgetList = new ObservableCollection<Message>();
                }
                return _widgetList;
            }
        }

        public AlertMessagesControl()
        {
            InitializeComponent();
            Unloaded += (s, e) => refreshTimer.Tick -= RefreshTimer_Tick;
        }

        private void RefreshTimer_Tick(object sender, EventArgs e)
        {
            BingdControl();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing first keeps a repeated Loaded event from attaching a second handler and
            // refreshing twice per tick.
            refreshTimer.Tick -= RefreshTimer_Tick;
            refreshTimer.Tick += RefreshTimer_Tick;
            refreshTimer.Interval = new TimeSpan(0, 0, 1, 0);
            refreshTimer.Start();

            BingdControl();
        }

        /// <summary>
        /// Colsultazione del controllo
        /// </summary>
        public void BingdControl()
        {


            double Id = AppRuntime.IdentityId;
            var _list = AppRuntime.Service.Resolve<MessagesController>().GetMyMessages();
            // A null or empty result leaves the previously shown messages in place instead of
            // clearing them.
            if (_list != null && _list.Count>0)
            {
                WidgetList.Clear();
                foreach (var row in _list)
                {
                    WidgetList.Add(row);
                }
            }
        }
    }
}
