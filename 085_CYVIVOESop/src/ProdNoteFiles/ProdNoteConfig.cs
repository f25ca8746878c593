/*
 * Declares validation rules and table mapping for ProdNoteFile. Code is required and capped at 80
 * characters, and FileName and FilePath are capped at 250. The entity maps to PROD_NOTE_FILE with
 * every property except UploadFilePath, and phantom support is enabled.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ESop.Documents;
using CYVIVO.Common.NumberRules;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain.Validation;

namespace CYVIVO.ESop.ProdNoteFiles
{
    public class ProdNoteConfig : EntityConfig<ProdNoteFile>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            rules.AddRule(ProdNoteFile.CodeProperty, new RequiredRule());
            rules.AddRule(ProdNoteFile.CodeProperty, new StringLengthRangeRule { Max = 80 });
            rules.AddRule(ProdNoteFile.FileNameProperty, new StringLengthRangeRule { Max = 250 });
            rules.AddRule(ProdNoteFile.FilePathProperty, new StringLengthRangeRule { Max = 250 });
        }

        protected override void ConfigMeta()
        {
            Meta.MapTable("PROD_NOTE_FILE").MapAllProperties();

            // These column lengths equal the 250-character validation limits, so any value that
            // passes validation fits its column.
            Meta.Property(ProdNoteFile.FileNameProperty).ColumnMeta.HasLength(250);
            Meta.Property(ProdNoteFile.FilePathProperty).ColumnMeta.HasLength(250);
            // UploadFilePath gets no column, so it lives only on the in-memory entity and is not
            // written with the row.
            Meta.Property(ProdNoteFile.UploadFilePathProperty).DontMapColumn();

            Meta.EnablePhantoms();
        }
    }
}
