    /*
     * Builds an in-memory capacity SAM lookup for a set of factories and answers queries by
     * falling back from the most specific match to a wildcard. Load must run first: it groups
     * resource groups and fills a three-level map keyed by process tech id, then a
     * factory/resource-group string, then a model/item string. GetPoSam builds candidate keys for
     * the last two levels in priority order and returns the SAM of the first row found, or null.
     */
    using CYVIVO.APS.AdvancePlan.CapacitySams;
    using CYVIVO.APS.Common.ResourceGroups;
    using System.Collections.Generic;
    using System.Linq;

    namespace CYVIVO.APS.AdvancePlan.Simulations
    {
        public class PoSamPool
        {
            private readonly string KeySeparate = "|";

            /// <summary>
            /// Middle and inner keys have the form "a|b" with -1 for a missing part; the map stays
            /// null until Load runs.
            /// </summary>
            private Dictionary<double, Dictionary<string, Dictionary<string, CapacitySam>>> DicSamData { get; set; }

            public Dictionary<double, List<ResourceGroup>> ResourceGroupList { get; set; }

            public void Load(List<double> factoryIds)
            {
                var prgs = AppRuntime.Service.Resolve<ResourceGroupController>().GetResourceGroupList(factoryIds, null, null);

                ResourceGroupList = prgs.GroupBy(x => x.ProcessTechTypeId).ToDictionary(x => x.Key, y => y.ToList());

                DicSamData = new Dictionary<double, Dictionary<string, Dictionary<string, CapacitySam>>>();
                var datas = AppRuntime.Service.Resolve<CapacitySamController>().GetCapacitySamList(factoryIds);

                var rules = datas.GroupBy(p => p.ProcessTechId);

                foreach (var rule1 in rules)
                {
                    var rule1FoResg = new Dictionary<string, Dictionary<string, CapacitySam>>();

                    // Missing ids are grouped as -1, which CreateKey1 later writes as the "-1" key
                    // part.
                    var r1f = rule1.GroupBy(p => new { FactoryId = p.FactoryId.HasValue ? p.FactoryId : -1, ResourceGroupId = p.ResourceGroupId.HasValue ? p.ResourceGroupId : -1 });

                    foreach (var rule1Fo in r1f)
                    {
                        var rule1Fr2 = new Dictionary<string, CapacitySam>();

                        var foId = rule1Fo.Key.FactoryId;
                        var r1g = rule1Fo.Key.ResourceGroupId;

                        // A resource group overrides the factory: factory 3 with group 7 gives
                        // "-1|7", while factory 3 alone gives "3|-1". Different factories can
                        // therefore share one key, so an existing inner map is reused below.
                        if (r1g > 0) foId = null;

                        var rule1Fo_key = CreateKey1(foId, r1g);

                        if (rule1FoResg.ContainsKey(rule1Fo_key)) rule1Fr2 = rule1FoResg[rule1Fo_key];
                        else rule1FoResg[rule1Fo_key] = rule1Fr2;

                        var r1ml = rule1Fo.GroupBy(p => new { ProductModelId = p.ProductModelId.HasValue ? p.ProductModelId : -1, ItemId = p.ItemId.HasValue ? p.ItemId : -1 });
                        foreach (var rule1Fr in r1ml)
                        {

                            var modelId = rule1Fr.Key.ProductModelId;
                            var itemId = rule1Fr.Key.ItemId;

                            // Likewise an item overrides the model: model 5 with item 12 gives
                            // "-1|12", while model 5 alone gives "5|-1".
                            if (itemId > 0) modelId = null;

                            var rule2Qe_key = CreateKey2(modelId, itemId);

                            // Within a group the first row is used; a later group that shares the
                            // key replaces it.
                            rule1Fr2[rule2Qe_key] = rule1Fr.First();

                        }
                    }
                    DicSamData[rule1.Key] = rule1FoResg;
                }
            }

            public decimal? GetPoSam(double? foId, double? resGroupId, double processTechId, double? productModelId, double? itemId)
            {
                Dictionary<string, Dictionary<string, CapacitySam>> rule1FoResg = null;
                Dictionary<string, CapacitySam> rule1Fr2 = null;
                CapacitySam rulerQe = null;

                // Candidates run from most to least specific and end in the "-1|-1" wildcard; null
                // or non-positive ids are skipped.
                List<string> r = new List<string>();
                if (resGroupId > 0) r.Add(CreateKey1(null, resGroupId));
                if (foId > 0) r.Add(CreateKey1(foId, null));
                r.Add(CreateKey1(null, null));

                List<string> lm = new List<string>();
                if (itemId > 0) lm.Add(CreateKey2(null, itemId));
                if (productModelId > 0) lm.Add(CreateKey2(productModelId, null));
                lm.Add(CreateKey2(null, null));

                // Location outranks product: for group 7, factory 3, item 12 and model 5, every
                // product key under "-1|7" is tried before any key under "3|-1". Null comes back
                // when the process tech id is unknown or no pair matches.
                if (DicSamData.TryGetValue(processTechId, out rule1FoResg))
                {
                    foreach (var rule1Fo_k in r)
                    {
                        if (rule1FoResg.TryGetValue(rule1Fo_k, out rule1Fr2))
                        {
                            foreach (var rule1Fr_k in lm)
                            {
                                if (rule1Fr2.TryGetValue(rule1Fr_k, out rulerQe))
                                {
                                    return rulerQe.SAM;
                                }
                            }
                        }
                    }
                }
                return null;
            }

            private string CreateKey1(double? foId, double? resGroupId)
            {
                // Null becomes "-1", matching the -1 that Load substitutes, so both sides build
                // identical strings.
                var A = foId == null ? "-1" : foId.ToString();
                var C = resGroupId == null ? "-1" : resGroupId.ToString();

                return A + KeySeparate + C;
            }
            private string CreateKey2(double? modelId, double? itemId)
            {
                var A = modelId == null ? "-1" : modelId.ToString();
                var C = itemId == null ? "-1" : itemId.ToString();

                return A + KeySeparate + C;
            }
        }
    }
