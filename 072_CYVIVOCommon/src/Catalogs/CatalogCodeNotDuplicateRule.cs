/*
 * Validation rule that rejects a Catalog whose combination of CatalogTypeId and Code already
 * exists, so a code may repeat only across different types; the error message is localized.
 */
namespace CYVIVO.Common.Catalogs
{
    using System.ComponentModel;

    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using ObjectModel;

    [DisplayName("编码不能重复")]
    [Description("同一快码组的编码不能重复")]
    public class CatalogCodeNotDuplicateRule : NotDuplicateRule<Catalog>
    {
        public CatalogCodeNotDuplicateRule()
        {
            this.Properties.Add(Catalog.CatalogTypeIdProperty);
            this.Properties.Add(Catalog.CodeProperty);

            this.MessageBuilder = e =>
            {
                return "编码不能重复".L10N();
            };
        }
    }
}
