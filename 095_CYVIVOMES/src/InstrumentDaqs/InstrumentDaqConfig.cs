/*
 * Maps InstrumentDaq onto the INST_DAQ table, mapping every property and enabling phantom records.
 */
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.InstrumentDaqs
{
    internal class InstrumentDaqConfig : EntityConfig<InstrumentDaq>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("INST_DAQ").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
