/*
 * Maps every registered DiameterStandard property to a column of table QMS_DIAM_STD, then enables
 * phantom support on that metadata.
 */
using System.Linq.Expressions;
using CYVIVO.Common;
using CYVIVO.MetaModel;

namespace CYVIVO.QMS.DiameterStandards
{
    class DiameterStandardConfig : EntityConfig<DiameterStandard>
    {
        protected override void ConfigMeta()
        {           
            this.Meta.MapTable("QMS_DIAM_STD").MapAllProperties();
            EntityMetaPhantomExtension.EnablePhantoms(this.Meta);
        }
    }
}
