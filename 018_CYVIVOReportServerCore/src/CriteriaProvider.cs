/*
 * Routes criteria queries whose entity type is exactly DocumentBase to the container's
 * DocumentController and returns an empty list for every other type.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.ReportServerCore.DataModels;
using CYVIVO.ReportServerCore.Documents;
using CYVIVO.Services;

namespace CYVIVO.ReportServerCore
{
    public class CriteriaProvider : ICriteriaQueryProvider
    {
        public EntityList GetList(CriteriaQuery query)
        {
            // Exact type match, so a query for a DocumentBase subclass also gets the empty list.
            if (query.EntityType == typeof(CYVIVO.ReportServerCore.Documents.DocumentBase))
            {
                return AppRuntime.Service.Resolve<DocumentController>().GetList(query);
            }
            return new EntityList<Entity>();
        }
    }
}
