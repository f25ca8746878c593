/*
 * A UI module for the IQC area whose Initialize hooks the app's AllModulesIntialized event through
 * AddNewPropertyEditor. The attached handler runs no statements, so initialization has no further
 * effect.
 */
using DevExpress.Xpf.Grid;
using CYVIVO.IQC.IqcBills;
using CYVIVO.IQC.IqcBills.WaitingInspDashBoards;
using CYVIVO.Modules;
using CYVIVO.Services;
using CYVIVO.Wpf.Common.Diagram;
using CYVIVO.Wpf.QMS.Common.Editors;
using CYVIVO.WorkBenchCommon;
using System;

namespace CYVIVO.Wpf.IQC
{
    public class Module : UIModule
    {
        private static void AddNewPropertyEditor(IApp app)
        {
            app.AllModulesIntialized += delegate(object o, EventArgs e)
            {

            };
        }

        public override void Initialize(IApp app)
        {
            AddNewPropertyEditor(app);
        }
    }
}
