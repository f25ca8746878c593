/*
 * Maps the inspection root to table QMS_Stor_Ins, mapping every property except
 * ForeignContainerQty, and enables phantoms.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.QMS.StorageInspections
{
    /// <summary>
    /// 监装检验
    /// </summary>
    internal class StorageInspectionConfig : EntityConfig<StorageInspection>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
        }

        protected override void ConfigMeta()
        {
            Meta.MapTable("QMS_Stor_Ins")
                .MapAllProperties();
            // This comes after MapAllProperties, so it takes this one property back out of the
            // blanket mapping.
            Meta.Property(StorageInspection.ForeignContainerQtyProperty)
                .DontMapColumn();
            Meta.EnablePhantoms();
        }
    }
}
