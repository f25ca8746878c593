/*
 * Holds two small helpers for WIP screens. PerformenceWatcher times a block of code from
 * construction to Dispose and logs the elapsed milliseconds. WipLayoutHelper tightens the vertical
 * margins of form panels inside a layout control's groups.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using CYVIVO.Logging;
using CYVIVO.Resources;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.WipResources;
using CYVIVO.Services;
using CYVIVO.Tech.Processs;
using CYVIVO.Tech.Stations;
using CYVIVO.View;
using CYVIVO.View.Workbench;
using CYVIVO.Wpf.MES.WIP;
using CYVIVO.Wpf.MES.Properties;

namespace CYVIVO.Wpf.MES.WIP
{
    public class PerformenceWatcher : IDisposable
    {
        private readonly ILog logger;
        private readonly string message;
        private readonly Stopwatch sw;

        public static PerformenceWatcher Start(ILog logger, string msg)
        {
            return new PerformenceWatcher(logger, msg);
        }

        public PerformenceWatcher(ILog logger, string msg)
        {
            // With no logger, or with info logging off, no stopwatch is created, so Dispose does
            // nothing; it is meant to wrap code in a using block started with Start.
            if (logger != null && logger.IsInfoEnabled)
            {
                this.logger = logger;
                message = msg;
                sw = new Stopwatch();
                sw.Start();
            }
        }

        public void Dispose()
        {
            if (sw != null)
            {
                sw.Stop();
                // Example: message "Load" and 120 elapsed ms log "Load 120 ms".
                logger.Info(message + " {0} ms".FormatArgs(sw.ElapsedMilliseconds));
            }
        }
    }

    public static class WipLayoutHelper
    {
        public static void SetPanelMargin(DevExpress.Xpf.LayoutControl.LayoutControl control)
        {
            if (control == null)
                return;
            // Only direct children whose exact type is LayoutGroup count, since the GetType
            // comparison excludes subclasses; null Children yields an empty list.
            var content = control.Children!=null? control.Children.OfType<System.Windows.FrameworkElement>().Where(p => p.GetType() == typeof(DevExpress.Xpf.LayoutControl.LayoutGroup)).ToList():new List<System.Windows.FrameworkElement>();
            for (int i=0; i< content.Count;i++)
            {
                // The first group keeps its margin, and each later group's FormPanel gets -5 top
                // and bottom, pulling the groups closer together.
                if (i == 0)
                    continue;
                var formpanel = content[i].GetLogicalChild<Wpf.Controls.FormPanel>();
                if (formpanel != null)
                {
                    formpanel.Margin = new System.Windows.Thickness(0, -5, 0, -5);
                }
            }
        }
    }
}
