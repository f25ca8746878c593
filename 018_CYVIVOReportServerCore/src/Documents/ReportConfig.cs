/*
 * Registers entity configuration for Report with only the inherited default settings.
 */
namespace CYVIVO.ReportServerCore.Documents
{
    class ReportConfig : global::CYVIVO.MetaModel.EntityConfig<CYVIVO.ReportServerCore.Documents.Report>
    {

    }
}
