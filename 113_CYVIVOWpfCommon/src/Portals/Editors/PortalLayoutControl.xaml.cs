/*
 * Shows one portal slot, identified by LayoutId, that hosts a widget the user has chosen. On the
 * first Loaded event it creates a PortalLayoutModel for that id, makes it the data context and
 * calls ShowWidget. ShowWidget asks the model to resolve the current user's layout and widget,
 * then puts the widget's control into contentControl. The parameter button edits the widget's
 * ParameterConfig in a ParameterConfigControl dialog, stores the result on the layout, saves it
 * and reloads the widget. The selector button saves a newly picked widget for this LayoutId
 * through WidgetController and then reloads. Model stays null until the first load.
 */
using CYVIVO.Domain;
using CYVIVO.Wpf.Common.Portals.Model;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace CYVIVO.Wpf.Common.Portals.Editors
{
    /// <summary>
    /// PortalLayoutControl.xaml 的交互逻辑
    /// </summary>
    public partial class PortalLayoutControl : UserControl
    {
        public string LayoutId
        {
            get { return ((string)GetValue(LayoutIdProperty)); }
            set { SetValue(LayoutIdProperty, value); }
        }
        /// <summary>
        /// Has no change callback and is read only once, on the first load. Setting it later does
        /// not rebuild Model.
        /// </summary>
        public static readonly DependencyProperty LayoutIdProperty =
            DependencyProperty.Register("LayoutId", typeof(string), typeof(PortalLayoutControl), new PropertyMetadata(null));

        public PortalLayoutModel Model { get; private set; }

        private bool isFirst = true;
        public PortalLayoutControl()
        {
            InitializeComponent();
            this.Loaded += PortalLayoutControl_Loaded;
        }

        private void PortalLayoutControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (!isFirst) {
                return;
            }
            isFirst = false;


            // LayoutId must already be set here, for example by a XAML binding, because the model
            // keeps this value for every later InitWidget call.
            this.Model = new PortalLayoutModel(LayoutId);
            this.DataContext = Model;
            ShowWidget();
        }

        /// <summary>
        /// Task.Run only queues the work back to the UI thread at Send priority. InitWidget and
        /// CreateControl run on the UI thread. Exceptions thrown inside the queued delegate are
        /// caught and reported inside that delegate.
        /// </summary>
        private void ShowWidget()
        {
            try
            {
                Task.Run(() =>
                {
                    try
                    {
                        // BeginInvoke only queues the delegate and returns, so the two outer catch
                        // blocks only see failures to queue work. Errors from InitWidget or
                        // CreateControl reach the innermost catch.
                        this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() =>
                        {
                            try
                            {
                                Model.InitWidget();
                                // Widget is null when there is no layout, no assigned widget, no
                                // matching module, or a class that is not an IWidget. In those
                                // cases the content shown before is left in place.
                                if (Model.Widget == null)
                                {
                                    return;
                                }
                                this.contentControl.Content = Model.Widget.CreateControl();
                            }
                            catch (Exception innerEx)
                            {
                                ClientRuntime.MessageService.ShowMessage("加载部件失败，错误信息：{0}".L10nFormat(innerEx.Message));
                            }
                        }));
                    }
                    catch (Exception ex)
                    {
                        ex.Alert();
                    }
                });
            }
            catch (Exception ex)
            {
                ClientRuntime.MessageService.ShowMessage("加载部件失败，错误信息：{0}".L10nFormat(ex.Message));
            }
        }

        private void ParameterConfigClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Both values come from the most recent InitWidget. With no widget, the button
                // does nothing.
                if (Model.PortalLayout == null || Model.Widget==null)
                {
                    return;
                }
                // The details form is built for the runtime type of the config object and uses the
                // view named "DetailsView". The edited object is the widget's own ParameterConfig,
                // so edits change it in place even before Confirm.
                var uiTemplate = new DetailsUITemplate(Model.Widget.ParameterConfig.GetType(), "DetailsView");
                var result = uiTemplate.CreateUI();
                result.MainView.Data = Model.Widget.ParameterConfig;
                var cfgWin = new ParameterConfigControl();
                cfgWin.contentControl.Content = result.Control;
                var btnResult = cfgWin.ShowDialog();
                // A false or null result, from Cancel or from the close button, returns without
                // saving.
                if (!btnResult.GetValueOrDefault())
                {
                    return;
                }
                // The config is stored as its ToString text. InitWidget later passes that text
                // back to ParameterConfig.Initialize.
                Model.PortalLayout.Config = result.MainView.Data.ToString();
                RepositoryFactory.Save(Model.PortalLayout);
                // Reloading after the save gives a fresh widget instance, built from the stored
                // layout and config text.
                ShowWidget();
            }
            catch (Exception ex)
            {
                ClientRuntime.MessageService.ShowMessage("参数设置失败：{0}".L10nFormat(ex.Message));
            }
        }

        private void WidgetSelectorClick(object sender, RoutedEventArgs e)
        {
            var win = new WidgetSelector();
            var result = win.ShowDialog();
            // Cancel, the close button, or confirming with nothing selected all leave the stored
            // layout unchanged.
            if (!result.GetValueOrDefault()||win.Model.SelectedWidget==null)
            {
                return;
            }
            // The choice is persisted under this LayoutId, and ShowWidget then reads it back
            // through InitWidget rather than using the selected object directly.
            AppRuntime.Service.Resolve<CYVIVO.Common.Portals.WidgetController>().SavePortalLayout(LayoutId, win.Model.SelectedWidget.Id);
            ShowWidget();
        }
    }
}
