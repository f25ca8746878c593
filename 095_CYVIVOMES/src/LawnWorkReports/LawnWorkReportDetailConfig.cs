/*
 * Sets up storage and validation for LawnWorkReportDetail. ConfigMeta maps the entity to the
 * MES_Lawn_Work_Detail table, widens the Label column and keeps two properties out of the table.
 * AddValidations makes WorkGuid required before the base rules are added.
 */
using CYVIVO.ZENNOTIA.BaseData;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.ProductNodeVolumns;
using CYVIVO.MES.ProductionNotes.ProductNoteVolumns;
using CYVIVO.MetaModel;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.MES.LawnWorkReports
{
    /// <summary>
    /// 草坪报工明细配置。
    /// </summary>
    class LawnWorkReportDetailConfig : EntityConfig<LawnWorkReportDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("MES_Lawn_Work_Detail").MapAllProperties();

            // A Label value of up to 4000 characters fits in its column.
            Meta.Property(LawnWorkReportDetail.LabelProperty).ColumnMeta.HasLength(4000);

            // MapAllProperties has already mapped every property, so these two are excluded
            // afterwards and get no column to load from or save to.
            Meta.Property(LawnWorkReportDetail.BoxNumDoubleProperty).DontMapColumn();
            Meta.Property(LawnWorkReportDetail.LowAreaProperty).DontMapColumn();

            Meta.EnablePhantoms();
        }

        protected override void AddValidations(IValidationDeclarer rules)
        {
            rules.AddRule(LawnWorkReportDetail.WorkGuidProperty, new RequiredRule
            {
                MessageBuilder =_ => "报工明细Guid不能为空".L10N()
            });
            // The base rules are added after the required WorkGuid rule.
            base.AddValidations(rules);
        }

    }
}
