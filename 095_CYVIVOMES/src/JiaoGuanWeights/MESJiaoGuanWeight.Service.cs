/*
 * Reads current balance weights from SCADA collection points and stores a new weighing row for
 * each device whose reading has changed. It loads the ScadaDataCollect entries whose parameter
 * name and app method match. For each one it fetches the real-time value through a resolved
 * IReportingDetail service and compares it with the newest stored JiaoGuanWeight for the same
 * device code. All new rows are saved in one batch at the end.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Security;
using CYVIVO.Services;
using CYVIVO.EMS.ScadaDataCollects;
using ScadarAppMethod = CYVIVO.EMS.ScadaDataCollects.AppMethod;
using CYVIVO.Packages;

namespace CYVIVO.MES.JiaoGuanWeights
{
	public class JiaoGuanWeightController : DomainController
	{
        /// <summary>
        /// 保存胶罐称重数据
        /// </summary>
        public virtual void SaveJiaoGuanData()
        {
            // Both the parameter name and the app method must match exactly, or the point is
            // ignored.
            var resources = this.Query<ScadaDataCollect>().Where(p => p.ParamName == "胶罐称重" && p.AppMethod == ScadarAppMethod.写入实时数据).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            if (resources != null && resources.Count > 0)
            {
                EntityList<JiaoGuanWeight> jiaoGuanWeights = new EntityList<JiaoGuanWeight>();
                foreach (var resource in resources)
                {
                    var currentWeight = AppRuntime.Service.Resolve<CYVIVO.EventMessages.MES.DispatchTasks.IReportingDetail>().GetScadarEaltimeInfo(resource.ScadaTableName, resource.DataCollectPoint, CYVIVO.ZENNOTIA.BaseData.Enums.InfType.天平称重, CYVIVO.ZENNOTIA.BaseData.Enums.CallDirection.Out);
                    // Zero or negative readings are skipped, and no row is written for them.
                    if (currentWeight > 0)
                    { 
                        // Runs one query per resource. Rows added earlier in this loop are not
                        // saved yet, so two resources with the same WipResourceCode compare
                        // against the same stored row.
                        var lastWeight = this.Query<JiaoGuanWeight>().Where(p => p.AssectCode == resource.WipResourceCode).OrderByDescending(p => p.WeightTime).FirstOrDefault();
                        decimal weight = 0;
                        if (lastWeight != null)
                        {
                            weight = lastWeight.Weight;
                        }
                        // An equal reading counts as unchanged and records nothing. With no
                        // history the baseline is 0, so a first reading of 8 stores DiffWeight -8.
                        if (weight != currentWeight)
                        {
                            JiaoGuanWeight jiaoGuanWeight = new JiaoGuanWeight();
                            jiaoGuanWeight.AssectCode = resource.WipResourceCode;
                            jiaoGuanWeight.WeightTime = DateTime.Now;
                            jiaoGuanWeight.Weight = currentWeight;
                            jiaoGuanWeight.DiffWeight = weight - currentWeight;
                            jiaoGuanWeights.Add(jiaoGuanWeight);
                        }
                    }
                }
                if (jiaoGuanWeights != null && jiaoGuanWeights.Count > 0)
                {
                    // One save for the whole batch, and nothing is saved when no device changed.
                    RepositoryFactory.Save(jiaoGuanWeights);
                }
            }
        }
    }
}
