/*
 * Configures the ClearJobLogParameter WPF view: Period uses a spin editor whose minimum is 1.
 */
using CYVIVO.Schedule;

namespace CYVIVO.Wpf.Schedule
{
    class JClearJobLogParameterWPFViewConfig: WPFViewConfig<ClearJobLogParameter>
    {
        protected override void ConfigView()
        {
            View.Property(p => p.Period).UseSpinEditor(e=> { e.MinValue = 1; }).Show();
        }
    }
}
