/*
 * Creates a ReportDefectControl by reflection from a stored type. If the created object is not a
 * ReportDefectControl, it throws a PlatformException naming the type's qualified name.
 */
using System;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports
{
  public static class DefectControlFactory
  {
    private static System.Type DefectControlType = typeof(ReportDefectControl);
    public static ReportDefectControl CreateControl()
    {
      var control = Activator.CreateInstance(DefectControlType) as ReportDefectControl;
      if (control == null)
        throw new PlatformException("{0}没有继承自DefectControl".L10nFormat(DefectControlType.GetQualifiedName()));
      return control;
    }
  }
}
