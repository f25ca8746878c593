using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.MES.InstrumentDaqs.Properties;
using CYVIVO.MES.Resources;

namespace CYVIVO.MES.InstrumentDaqs
{
    internal class InstrumentDaqConfig : EntityConfig<InstrumentDaq>
    {
        protected override void ConfigMeta()
        {
            // Stored in table INST_DAQ, with every property mapped.
            Meta.MapTable("INST_DAQ").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
