/*
 * Extends the IQC bill report row with a ProcessMode value for how a failed incoming lot was
 * handled. It maps the entity to the QMS_FAIL_MODE_REPORT table with phantoms enabled. ProcessMode
 * is the only field declared here; the rest come from PrepareDataForIqcBillReport.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.EventMessages;
using CYVIVO.IQC.Reports;

namespace CYVIVO.QMS.WorkBench.Common
{
    [Serializable]
    [RootEntity]
    [Label("本月来料不合格处理情况")]
    public class PrepareDataForFailProcessModeReport : PrepareDataForIqcBillReport
    {
        [Label("处理方式")]
        public static readonly Property<ProcessMode> ProcessModeProperty = P<PrepareDataForFailProcessModeReport>.Register(e => e.ProcessMode);
        public ProcessMode ProcessMode
        {
            get { return GetProperty(ProcessModeProperty); }
            set { SetProperty(ProcessModeProperty, value); }
        }
    }

    class PrepareDataForFailProcessModeReportConfig : EntityConfig<PrepareDataForFailProcessModeReport>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("QMS_FAIL_MODE_REPORT").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
