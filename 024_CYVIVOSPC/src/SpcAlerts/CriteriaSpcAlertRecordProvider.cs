/*
 * Answers a criteria query for SPC alert records by resolving SpcAlertRecordController from the
 * runtime service container and returning the list it builds from that query, unchanged.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
namespace CYVIVO.SPC.SpcAlerts
{
    public class CriteriaSpcAlertRecordProvider : ICriteriaQueryProvider
    {
        public EntityList GetList(CriteriaQuery query)
        {
            SpcAlertRecordController controller = AppRuntime.Service.Resolve<SpcAlertRecordController>();
            EntityList entityList = controller.GetSpcAlertRecords(query);

            return entityList;
        }
    }
}
