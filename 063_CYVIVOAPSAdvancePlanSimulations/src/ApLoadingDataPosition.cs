/*
 * Links each loading record to the records of its next process step, in both directions. The
 * public method groups all records by process tech order id, clears every record's relation maps,
 * then links each record once. Links are filed under the current record's product relation, so
 * each postposition entry has a matching preposition entry under the same key.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Common.AdvancePlans;

namespace CYVIVO.APS.AdvancePlan.Simulations
{
    public class ApLoadingDataPosition
    {
        private Dictionary<double, List<APLoadingData>> DicLoadingData { get; set; }

        public void GenerateDataPosition(List<APLoadingData> apLoadingDatas)
        {
            DicLoadingData = apLoadingDatas.GroupBy(p => p.ProcessTechOrderId).ToDictionary(p => p.Key, p => p.ToList());

            // Every map is cleared before any linking starts because linking one record writes
            // into other records' preposition maps; clearing inside the second loop would wipe
            // links added by earlier records.
            foreach (APLoadingData d in apLoadingDatas)
            {
                d.PrepositionRelationOrders.Clear();
                d.PostpositionRelationOrders.Clear();
            }

            foreach (APLoadingData apLoading in apLoadingDatas)
            {
                GenerateDataPosition(apLoading, DicLoadingData);
            }
        }

        private void GenerateDataPosition(APLoadingData currLoading, Dictionary<double, List<APLoadingData>> dicLoadingData)
        {
            // A null ProductRelation falls back to the enum's default value, so such records are
            // still linked, under that key.
            ProductRelation newLoadingRelationType = default(ProductRelation);
            if (currLoading.ProductRelation.HasValue)
            {
                newLoadingRelationType = currLoading.ProductRelation.Value;
            }

            if (currLoading.NextProcessTechOrderId != null)
            {
                List<APLoadingData> nextLoadings;
                // If no record carries the next order id, nothing is added and no empty list is
                // created. Example: A has next id 5, and B and C have id 5, so A's postposition
                // list under r becomes [B, C] and B and C each get [A] under r.
                if (dicLoadingData.TryGetValue(currLoading.NextProcessTechOrderId.Value, out nextLoadings))
                {
                    List<APLoadingData> postLoadings;
                    if (!currLoading.PostpositionRelationOrders.TryGetValue(newLoadingRelationType, out postLoadings))
                    {
                        postLoadings = new List<APLoadingData>();
                        currLoading.PostpositionRelationOrders[newLoadingRelationType] = postLoadings;
                    }


                    foreach (APLoadingData nextLoading in nextLoadings)
                    {
                        if (!postLoadings.Contains(nextLoading))
                            postLoadings.Add(nextLoading);

                        List<APLoadingData> preLoadings;
                        if (!nextLoading.PrepositionRelationOrders.TryGetValue(newLoadingRelationType, out preLoadings))
                        {
                            preLoadings = new List<APLoadingData>();
                            nextLoading.PrepositionRelationOrders[newLoadingRelationType] = preLoadings;
                        }
                        if (!preLoadings.Contains(currLoading))
                            preLoadings.Add(currLoading);
                    }
                }
            }
        }
    }
}
