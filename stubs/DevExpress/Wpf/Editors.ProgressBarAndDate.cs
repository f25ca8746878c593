// Stand-in for DevExpress WPF editors (DevExpress.Xpf.Editors, not served): the progress bar that 030's wait dialogs
// use, a WPF progress bar; its style settings only say whether it runs as a marquee (indeterminate); the date editor of
// 030's production-note report forms, a WPF date picker whose DateTime is the picked date.
using System;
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

    /// <summary>The date editor: a WPF date picker; DateTime (and EditValue) is the picked date.</summary>
    public class DateEdit : DatePicker
    {
        public DateEdit()
        {
            this.SelectedDateChanged += (s, e) => this.EditValueChanged?.Invoke(this,
                new EditValueChangedEventArgs(e.RemovedItems.Count > 0 ? e.RemovedItems[0] : null, this.SelectedDate));
        }

        /// <summary>The picked date; DateTime.MinValue when none is picked.</summary>
        public DateTime DateTime
        {
            get => this.SelectedDate ?? DateTime.MinValue;
            set => this.SelectedDate = value;
        }

        /// <summary>The edited value (the picked date).</summary>
        public object EditValue
        {
            get => this.SelectedDate;
            set => this.SelectedDate = value as DateTime?;
        }

        /// <summary>Raised when the picked date changes.</summary>
        public event EditValueChangedEventHandler EditValueChanged;
    }
}
