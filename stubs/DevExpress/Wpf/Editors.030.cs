// Stand-in for DevExpress WPF editors (DevExpress.Xpf.Editors, not served): the progress bar that 030's wait dialogs
// use, a WPF progress bar; its style settings only say whether it runs as a marquee (indeterminate).
using System.Windows.Controls;

namespace DevExpress.Xpf.Editors
{
    /// <summary>The progress bar editor: a WPF progress bar.</summary>
    public class ProgressBarEdit : ProgressBar
    {
        private BaseProgressBarStyleSettings _styleSettings;

        /// <summary>The bar's style: a marquee style makes it indeterminate.</summary>
        public BaseProgressBarStyleSettings StyleSettings
        {
            get => _styleSettings;
            set
            {
                _styleSettings = value;
                this.IsIndeterminate = value is ProgressBarMarqueeStyleSettings;
            }
        }
    }

    /// <summary>The style settings of a progress bar.</summary>
    public abstract class BaseProgressBarStyleSettings
    {
    }

    /// <summary>The plain (determinate) progress bar style.</summary>
    public class ProgressBarStyleSettings : BaseProgressBarStyleSettings
    {
    }

    /// <summary>The marquee (indeterminate) progress bar style.</summary>
    public class ProgressBarMarqueeStyleSettings : BaseProgressBarStyleSettings
    {
    }
}
