/*
 * Maps PrintTask to table PRT_TASK, with every registered property becoming a column. The four
 * 240-character string properties then get that length set explicitly. Phantoms are disabled here
 * and EnableInvOrg is switched on.
 */
using System.Linq.Expressions;

using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Resources;

namespace CYVIVO.Print {
    class PrintTaskConfig : EntityConfig<PrintTask> {
        protected override void ConfigMeta() {
            Meta.MapTable("PRT_TASK").MapAllProperties();
            Meta.Property(PrintTask.DataTypeNameProperty).MapColumn().HasLength(240);
            Meta.Property(PrintTask.IdsProperty).MapColumn().HasLength(240);
			Meta.Property(PrintTask.PrintableTypeNameProperty).MapColumn().HasLength(240);
			Meta.Property(PrintTask.FilePathProperty).MapColumn().HasLength(240);

			Meta.DisablePhantoms();
			Meta.EnableInvOrg();

        }
    }
}
