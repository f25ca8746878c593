/*
 * A non-editable combo box editor whose items come from the static CurrentOptions list, which all
 * instances share. It uses Key as the stored value and Display as the shown text.
 */
using System.Collections.Generic;
using DevExpress.Xpf.Editors.Settings;
using CYVIVO.ManagedProperty;
using CYVIVO.Wpf.Editors;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports.Editors
{
  public class InspectionItemSelectEditor : BaseEditor<ComboxEditorConfig>
  {
    public const string EditorName = "InspectionItemSelectEditor";

    public static List<InspectionItemOption> CurrentOptions { get; set; }

    protected override BaseEditSettings CreateEditSettingsCore()
    {
      var settings = new ComboxEditorSettings
      {
        ItemsSource = CurrentOptions ?? new List<InspectionItemOption>(),
        ValueMember = "Key",
        DisplayMember = "Display",
        IsTextEditable = false
      };

      return settings;
    }
  }
}
