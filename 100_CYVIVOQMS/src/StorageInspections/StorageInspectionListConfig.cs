/*
 * Configures InspectionDetail rows, the children in StorageInspection.InspectionDetailList,
 * despite the class name. It maps them to table QMS_Stor_Ins_List and enables phantoms.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.StorageInspections
{
    /// <summary>
    /// 入仓检验子页签
    /// </summary>
    internal class StorageInspectionListConfig : EntityConfig<InspectionDetail>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
        }

        protected override void ConfigMeta()
        {
            Meta
                .MapTable("QMS_Stor_Ins_List")
                .MapAllProperties();
            // After the blanket mapping, Remark is mapped again explicitly with a column length of
            // 500.
            Meta.Property(InspectionDetail.RemarkProperty)
                .MapColumn().HasLength(500);
            Meta.EnablePhantoms();
        }
    }
}
