/*
 * Registers SupplierId and ItemId together as the combination that must not repeat among
 * InspectionFreeList records. It applies to both added and modified entities.
 */
using System.ComponentModel;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Resources;

namespace CYVIVO.QMS.InspectionFreeLists
{
    [DisplayName("免检清单规则验证")]
    [Description("免检清单中供应商+物料不允许重复")]
    public class InspectionFreeListNotDuplicateRule : NotDuplicateRule<InspectionFreeList>
    {
        public InspectionFreeListNotDuplicateRule()
        {
            this.Properties.Add(InspectionFreeList.SupplierIdProperty);
            this.Properties.Add(InspectionFreeList.ItemIdProperty);
            this.Scope = EntityStatusScopes.AddedAndModified;
            this.MessageBuilder = e =>
            {
                var ifl = e as InspectionFreeList;
                // The message reads Supplier.Code and Item.Code through the navigation properties,
                // so both must be available when the message is built.
                return  string.Format("已经存在[供应商编码]是 {0}、[物料编码]是 {1}的[免检清单]",ifl.Supplier.Code,ifl.Item.Code);
            };
        }

    }
}
