/*
 * Creates the defect-entry control by instantiating the stored ReportDefectControl type through
 * Activator. If the created object is not a ReportDefectControl, it throws a localized
 * PlatformException that names that type.
 */
namespace CYVIVO.Wpf.MES.TaskManagement.Reports.Editors
{
    using CYVIVO;
    using System;

    public static class DefectControlFactory
    {
        private static Type DefectControlType = typeof(ReportDefectControl);

        public static ReportDefectControl CreateControl()
        {
            ReportDefectControl control = Activator.CreateInstance(DefectControlType) as ReportDefectControl;
            if (control == null)
            {
                throw new PlatformException("{0}没有继承自DefectControl".L10nFormat(new object[] { DefectControlType.GetQualifiedName() }));
            }
            return control;
        }
    }
}
