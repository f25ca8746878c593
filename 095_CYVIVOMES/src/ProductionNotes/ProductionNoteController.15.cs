using CYVIVO.Core.Processs.Enums;
using CYVIVO.MES.ProductBatchRecipes;
using CYVIVO.MES.ProductionNotes.Enum;

namespace CYVIVO.MES.ProductionNotes
{
    public partial class ProductionNoteController : DomainController
    {
    }
}
