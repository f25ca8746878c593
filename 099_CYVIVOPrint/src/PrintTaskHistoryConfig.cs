/*
 * Maps PrintTaskHistory to table PRT_TASK_HIS, with every registered property becoming a column.
 * DataTypeName, PrintableTypeName and FilePath get length 240 and Ids gets 2000 explicitly. Unlike
 * the task mapping, phantoms are enabled, and EnableInvOrg is also switched on.
 */
using System.Linq.Expressions;

using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Resources;

namespace CYVIVO.Print {
    class PrintTaskHistoryConfig : EntityConfig<PrintTaskHistory> {
        protected override void ConfigMeta() {
            Meta.MapTable("PRT_TASK_HIS").MapAllProperties();
            Meta.Property(PrintTaskHistory.DataTypeNameProperty).MapColumn().HasLength(240);
            Meta.Property(PrintTaskHistory.IdsProperty).MapColumn().HasLength(2000);
			Meta.Property(PrintTaskHistory.PrintableTypeNameProperty).MapColumn().HasLength(240);
			Meta.Property(PrintTaskHistory.FilePathProperty).MapColumn().HasLength(240);

			Meta.EnablePhantoms();
			Meta.EnableInvOrg();
        }
    }
}
