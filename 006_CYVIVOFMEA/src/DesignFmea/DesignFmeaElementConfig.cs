/*
 * Maps DesignFmeaElement to table FMEA_DSN_ELM, leaving out JoinMemberNames and SelectNode, and
 * turns on phantom records and tree support.
 */
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.FMEA.FmeaElementCore;
using CYVIVO.FMEA.Core;

namespace CYVIVO.FMEA.DesignFmea
{
    class DesignFmeaElementConfig : EntityConfig<DesignFmeaElement>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("FMEA_DSN_ELM").MapAllPropertiesExcept(DesignFmeaElement.JoinMemberNamesProperty,FmeaElementAnalyseBase.SelectNodeProperty);
            Meta.EnablePhantoms();
            Meta.SupportTree();
        }
    }
}
