/*
 * Maps PrintConfig to the PRT_CONFIG table and then sets the Remark and ProgramPath columns to 240
 * characters, matching their MaxLength rules; it also enables phantoms and calls DisableInvOrg.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.Common.Prints
{
    internal class PrintConfigConfig : EntityConfig<PrintConfig>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("PRT_CONFIG").MapAllProperties();
            this.Meta.Property(PrintConfig.RemarkProperty).MapColumn().HasLength(240);
            this.Meta.Property(PrintConfig.ProgramPathProperty).MapColumn().HasLength(240);
            this.Meta.EnablePhantoms();
            this.Meta.DisableInvOrg();
        }
    }
}
