/*
 * Plays a dashboard as a slideshow. On first load it walks up the tree to the hosting view and
 * reads that view's module parameter. It then loads the dashboard definition and keeps the
 * settings that have a Layout. Show opens each layout in a new DiagramViewer, and one timer steps
 * to the next setting, wrapping back to the first, until the control unloads.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using CYVIVO.Dashboard.Definitions;
using CYVIVO.Dashboard.Modules;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.View.Workbench;
using CYVIVO.Wpf.Common.Diagram;

namespace CYVIVO.Wpf.Dashboard
{
    /// <summary>
    /// 看板播放界面：控制台菜单（SaveModuleCommand 登记的模块）的自定义界面。工作台不带参数创建它，
    /// 它放进页后按页的键（模块的键）找到模块，从模块参数 "Module" 取控制台菜单，
    /// 依次显示菜单的看板定义的各个界面配置的设计（Layout），每个显示它的时间间隔（秒）
    /// </summary>
    public class DashboardPlayerControl : UserControl
    {
        private readonly DispatcherTimer _timer = new DispatcherTimer();
        private DashboardSettings[] _settings = new DashboardSettings[0];
        private int _index;

        public DashboardPlayerControl()
        {
            _timer.Tick += (s, e) => this.Show(_index + 1);
            // Play runs only while no settings are loaded. A later Loaded event with settings
            // already present does not reload them.
            this.Loaded += (s, e) => { if (_settings.Length == 0) this.Play(); };
            this.Unloaded += (s, e) => _timer.Stop();
        }

        private void Play()
        {
            DependencyObject parent = this;
            while (parent != null && !(parent is IViewContent)) parent = LogicalTreeHelper.GetParent(parent) ?? VisualTreeHelper.GetParent(parent);
            var module = (CommonModel.Modules.FindModule((parent as IViewContent)?.ViewId) as WPFParameterModuleMeta)?.Parameters
                .TryGetValue("Module", out var value) == true ? value as DashboardModule : null;
            if (module == null) return;
            var definition = RF.GetById<DashboardDefinition>(module.DashboardDefinitionId);
            _settings = definition?.DashboardSettingsList.Where(p => !string.IsNullOrEmpty(p.Layout)).ToArray() ?? new DashboardSettings[0];
            this.Show(0);
        }

        private void Show(int index)
        {
            _timer.Stop();
            if (_settings.Length == 0) return;
            // The modulo wraps the index. With 3 settings, a tick at index 2 calls Show(3), which
            // shows setting 0.
            _index = index % _settings.Length;
            var viewer = new DiagramViewer();
            viewer.Open(_settings[_index].Layout);
            this.Content = viewer;
            // Rotation needs more than one setting and a positive Intervals value. Otherwise the
            // current layout stays, because the timer was already stopped above.
            if (_settings.Length > 1 && _settings[_index].Intervals > 0)
            {
                _timer.Interval = TimeSpan.FromSeconds(_settings[_index].Intervals);
                _timer.Start();
            }
        }
    }
}
