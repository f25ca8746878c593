/*
 * Answers a batch of SAM lookups for item, process technology and resource triples, using a
 * freshly built simulation rather than any running one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.EventMessages.APS.PlanTasks;
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.Common.Items;
using CYVIVO.APS.Common.Schedulings;

namespace CYVIVO.APS.Simulations
{
    public class ProcessTechSamController : CYVIVO.DomainController, IProcessTechSam
    {
        public IReadOnlyList<ProcessTechSamInfo> GetProcessTechSam(List<ProcessTechSamCriteriaInfo> criteriaInfos)
        {
            List<ProcessTechSamInfo> processTechSamInfos = new List<ProcessTechSamInfo>();

            List<double> techIds = criteriaInfos.Select(x => x.ProcessTechId).ToList();
            // Facilities are loaded first, then a SAM pool spanning all dates is filled only for
            // the requested process technology IDs.
            var sim = new Simulation();
            sim.LoadingFacility(false, null);

            var perTmp_S_Samset = new SamPool(DateTime.MinValue, DateTime.MaxValue, sim);
            perTmp_S_Samset.SimpleLoad(techIds);

            
            criteriaInfos.ForEach(x => {
                ProcessTechSamInfo dataInfo = new ProcessTechSamInfo();
                dataInfo.ItemId = x.ItemId;
                dataInfo.ProcessTechId = x.ProcessTechId;
                dataInfo.ResourceID = x.ResourceID;
                // The two empty strings leave those rule keys blank. When no rule matches, Sam
                // keeps its default and the entry is still added, so the result has one entry per
                // criterion in input order.
                var samRst = perTmp_S_Samset.GetSamByRuleBase(dataInfo.ItemId, "", "", dataInfo.ProcessTechId, dataInfo.ResourceID);
                if (samRst != null)
                 dataInfo.Sam = samRst.SamValue;

                processTechSamInfos.Add(dataInfo);
            });

            return processTechSamInfos;
        }
    }
}
