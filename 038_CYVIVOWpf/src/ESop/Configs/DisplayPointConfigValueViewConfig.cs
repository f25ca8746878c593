/*
 * Builds the detail form for the display point settings. It removes the form's commands, fixes the
 * form width at 350, and arranges the fields in two groups: playback timing and retries, and the
 * shortcut key combination.
 */
using System;
using System.Linq;
using CYVIVO.ESop.Configs;
using CYVIVO.Wpf.Editors;
using CYVIVO.Wpf.Resources;

namespace CYVIVO.Wpf.ESop.Configs
{
    internal class DisplayPointConfigValueViewConfig : WPFViewConfig<DisplayPointConfigValue>
    {
        protected override void ConfigDetailsView()
        {
            this.View.ClearCommands(true);
            this.View.UseDetail(width: 350);

            using (this.View.DeclareGroup("播放设置"))
            {
                // The spin editors set lower bounds only: Interval starts at 10 and ReTryCount at
                // 0, so a retry count of zero is allowed.
                this.View.Property(p => p.Interval).UseSpinEditor(p => { p.MinValue = 10; });
                this.View.Property(p => p.ReTryCount).UseSpinEditor(p => { p.MinValue = 0; });
            }

            using (this.View.DeclareGroup("快捷键"))
            {
                // Each drop-down lists every member of its enum, read from the enum type, so
                // members added to ModifierKeys or Key show up without changes here.
                this.View.Property(p => p.ModifierKeys)
                    .UseDropDownEditor(() => { return Enum.GetValues(typeof(CYVIVO.ESop.Displays.ModifierKeys)).Cast<CYVIVO.ESop.Displays.ModifierKeys>().ToList(); });
                this.View.Property(p => p.Key)
                    .UseDropDownEditor(() => { return Enum.GetValues(typeof(CYVIVO.ESop.Displays.Key)).Cast<CYVIVO.ESop.Displays.Key>().ToList(); });
            }
        }
    }
}
