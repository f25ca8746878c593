/*
 * Read-only queries over assist weight settings, processes and units, each built with Query<T>()
 * and turned into an entity list or a single entity. The two import helpers load every Process or
 * Unit and clear TreePId on the loaded copies before returning them, and nothing here saves
 * changes.
 */
using CYVIVO.Items.AuxWeights;
using CYVIVO.Domain;
using System.Linq;
using CYVIVO.Core.Processs;

namespace CYVIVO.Items.AssistWeights
{
    public class AssistWeightController : DomainController
    {
        /// <summary>
        /// 根据辅材类型和工序查询辅材重量配置
        /// </summary>
        /// <param name="assistType">辅材大类</param>
        /// <param name="proceddId">工序Id</param>
        /// <returns></returns>
        public virtual EntityList<AssistWeight> GetAssistWeights(
            AssistType assistType,double proceddId
           )
        {
            // Both conditions must hold, and ProcessId is compared as a double id value, so
            // callers pass the process id, not a Process entity.
            return Query<AssistWeight>()
                .Where(p => p.AssistType == assistType&&p.ProcessId==proceddId).ToList();

        }
        public virtual EntityList<AssistWeight> GetAssistPartitionWeights(
           double proceddId)
        {
            // Keeps only Partition weights for one process whose Name equals the localized form of
            // "纸板". The literal is localized before the comparison.
            return Query<AssistWeight>()
                .Where(p => p.AssistType == AssistType.Partition && p.ProcessId == proceddId && p.Name == "纸板".L10N()).ToList();

        }


        public virtual EntityList<Process> Getprocesss_Import()
        {
            var data = Query<Process>().ToList();
            // TreePId is cleared only on the in-memory entities handed back, so stored parent
            // links stay unchanged unless a caller saves these objects.
            data.ForEach(x => x.TreePId = null);
            return data;
        }

        public virtual Process Getprocesss()
        {
            // Returns null when no process has Code "QS".
            return Query<Process>().Where(p => p.Code =="QS").FirstOrDefault();
        }


        public virtual EntityList<Unit> Getunit_Import()
        {
          var data = Query<Unit>().ToList();
            data.ForEach(x => x.TreePId = null);
            return data;
        }
        public virtual AssistWeight GetAssistWeight(double ProcessId, string code)
        {
            // The one-row page keeps the query from fetching more than one match, and the
            // eager-load options also request view properties with the entity.
            return Query<AssistWeight>().Where(p => p.ProcessId == ProcessId && p.Code == code).ToList(new PagingInfo(1, 1), new EagerLoadOptions().LoadWithViewProperty()).FirstOrDefault();
        }
    }
}
