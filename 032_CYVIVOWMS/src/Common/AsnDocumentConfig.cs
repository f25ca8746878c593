/*
 * Maps AsnDocument onto ASN_DOCUMENT, one column per property. It sets the FilePath and FileName
 * columns to a length of 2000 and enables phantoms.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// 送货文档配置
    /// </summary>
    internal class AsnDocumentConfig : EntityConfig<AsnDocument>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("ASN_DOCUMENT").MapAllProperties();
            Meta.Property(AsnDocument.FilePathProperty).ColumnMeta.HasLength(2000);
            Meta.Property(AsnDocument.FileNameProperty).ColumnMeta.HasLength(2000);
            Meta.EnablePhantoms();
        }

    }
}
