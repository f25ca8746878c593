/*
 * Caches the facilities returned by the resource controller in a dictionary keyed by ID, and
 * answers planning queries from it. These queries cover facility groupings, default facility
 * lookups, and maps of factory or resource-group IDs to names and sequences. LoadingFacility must
 * run first, because every other method reads DicAllFacility and would hit a null dictionary
 * before then.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.Services;

namespace CYVIVO.APS.AdvancePlan.Simulations.Pool
{
    public class FacilityPool
    {
        /// <summary>
        /// 未定义资源群组
        /// </summary>
        public static string UnDefineResGroupName => "*未指定*";

        public Dictionary<double, Facility> DicAllFacility { get; private set; }

        public void LoadingFacility(List<double> workShopIdList = null)
        {
            var list = AppRuntime.Service.Resolve<WipResourceExController>().GetFacilitys(workShopIdList);
            // Sorts by ProcessTechTypeId then WorkShopName before inserting, and ToDictionary
            // throws if two facilities share an ID.
            list = list.OrderBy(x => x.ProcessTechTypeId).ThenBy(x => x.WorkShopName).ToList();
            DicAllFacility = list.ToDictionary(x => x.ID);
        }

        public bool CheckContains(double foId, IEnumerable<double> lstProTechTypeId)
        {
            var proTechTypeIdList = DicAllFacility.Values.Where(p => p.FactoryID == foId).ToList();
            // Returns false when the factory has no facilities. Otherwise every requested tech
            // type must occur among that factory's facilities: types {1,2} against a request of
            // {1,3} fail on 3, and an empty request returns true.
            if (proTechTypeIdList.Count == 0) return false;

            var lstProcessTech = proTechTypeIdList.Select(x => x.ProcessTechTypeId);

            foreach (var id in lstProTechTypeId)
            {
                if (!lstProcessTech.Contains(id)) return false;
            }

            return true;
        }

        /// <summary>
        /// Keeps visible facilities authorized for planning, narrowed to the given tech types
        /// unless the list is null or empty, and groups them by factory and tech type. With
        /// resGroupGroup set, facilities with a positive GroupID are also split by that group.
        /// </summary>
        public List<FacilityGroup> GetFacilityGroup(bool resGroupGroup, List<double> proTechTypeList)
        {
            var listAllResGroup = DicAllFacility.Values.Where(p => p.Visible && p.Authorized == PermissionType.Planning).ToList();
            if (proTechTypeList != null && proTechTypeList.Count > 0)
            {
                listAllResGroup = listAllResGroup.Where(p => proTechTypeList.Contains(p.ProcessTechTypeId)).ToList();
            }

            if (resGroupGroup)
            {
                var listResGroup = new List<FacilityGroup>();

                var havingGroupList = listAllResGroup.Where(p => p.GroupID > 0)
                    .GroupBy(p => new
                    {
                        p.FactoryID,
                        p.ProcessTechTypeId,
                        p.GroupID
                    }).Select(p => new FacilityGroup
                    {
                        FactoryId = p.Key.FactoryID,
                        ProcessTechTypeId = p.Key.ProcessTechTypeId,
                        ResourceGroupID = p.Key.GroupID,
                        GroupDetailList = p.ToList()
                    })
                    .OrderBy(p => p.FactoryId)
                    .ThenBy(p => p.ResourceGroupID)
                    .ToList();

                listResGroup.AddRange(havingGroupList);

                // Facilities with a null GroupID or one below 1 form groups per factory and tech
                // type, tagged -1. These are appended after the sorted real groups in the order
                // they are met, and are not sorted.
                foreach (var g in listAllResGroup.Where(p => p.GroupID == null || p.GroupID < 1).GroupBy(p => new
                {
                    p.FactoryID,
                    p.ProcessTechTypeId
                }))
                {
                    var resGrp = new FacilityGroup
                    {
                        FactoryId = g.Key.FactoryID,
                        ProcessTechTypeId = g.Key.ProcessTechTypeId,
                        ResourceGroupID = -1,
                        GroupDetailList = g.ToList()
                    };
                    listResGroup.Add(resGrp);
                }

                return listResGroup;
            }

            // Every group here carries -1, so the ThenBy adds no ordering beyond FactoryId.
            return listAllResGroup
                .GroupBy(p => new
                {
                    p.FactoryID,
                    p.ProcessTechTypeId
                }).Select(p => new FacilityGroup
                {
                    FactoryId = p.Key.FactoryID,
                    ProcessTechTypeId = p.Key.ProcessTechTypeId,
                    ResourceGroupID = -1,
                    GroupDetailList = p.ToList()
                })
                .OrderBy(p => p.FactoryId)
                .ThenBy(p => p.ResourceGroupID)
                .ToList();
        }

        /// <summary>
        /// Returns the first facility of the tech type, from any factory when factoryId is null. It
        /// does not check visibility and returns null when nothing matches.
        /// </summary>
        public Facility GetDefaultFacility(double processTechTypeId, double? factoryId)
        {
            var listResGroup = DicAllFacility.Values.Where(p => p.ProcessTechTypeId == processTechTypeId);
            if (factoryId.HasValue)
            {
                listResGroup = listResGroup.Where(p => p.FactoryID == factoryId.Value);
            }

            return listResGroup.FirstOrDefault();
        }

        /// <summary>
        /// Returns the first facility of the factory regardless of visibility or tech type, or null
        /// when the factory has none.
        /// </summary>
        public Facility GetDefaultFacility(double factoryId)
        {
            var listResGroup = DicAllFacility.Values.Where(p => p.FactoryID == factoryId);
            return listResGroup.FirstOrDefault();
        }

        public List<double> GetVisibleFactoryId()
        {
            var listResGroup = DicAllFacility.Values.Where(p => p.Visible);
            return listResGroup.Select(p => p.FactoryID).Distinct().ToList();
        }

        public Facility GetDefaultResourceGroup(double factoryId, double processTechTypeId)
        {
            var listResGroup = DicAllFacility.Values.Where(p => p.Visible && p.FactoryID == factoryId && p.ProcessTechTypeId == processTechTypeId);
            // The default comparer orders null below any value, so a facility without a group is
            // chosen only when no match has a GroupID.
            return listResGroup.OrderByDescending(p => p.GroupID).FirstOrDefault();
        }

        public List<double?> GetVisibleResourceGroupId()
        {
            var listResGroup = DicAllFacility.Values.Where(p => p.Visible);
            var result = listResGroup.Select(p => p.GroupID).Distinct().ToList();
            // -1 is added every time, matching the tag GetFacilityGroup gives ungrouped
            // facilities. The list can also hold null from facilities without a group.
            result.Add(-1);
            return result;
        }

        public Dictionary<double, string> GetFactoryNameDic(bool? visible = true)
        {
            IEnumerable<Facility> listResGroup = DicAllFacility.Values;
            // A null visible takes all facilities, while true or false keeps only facilities with
            // that flag; each factory's name comes from its first facility.
            if (visible != null)
            {
                listResGroup = listResGroup.Where(p => p.Visible == visible.Value);
            }
            return listResGroup.GroupBy(p => p.FactoryID).ToDictionary(p => p.Key, p => p.First().FactoryName);
        }

        public Dictionary<double, string> GetResourceGroupNameDic(bool? visible = true)
        {
            IEnumerable<Facility> listResGroup = DicAllFacility.Values;
            if (visible != null)
            {
                listResGroup = listResGroup.Where(p => p.Visible == visible.Value);
            }
            // Facilities with a null GroupID are left out, and each group's name comes from its
            // first member.
            return listResGroup.Where(p => p.GroupID != null).GroupBy(p => p.GroupID).ToDictionary(p => p.Key.Value, p => p.First().GroupName);
        }

        public Dictionary<double, int> GetFactorySeqDic()
        {
            // The int cast truncates the average Sequence, so sequences 1 and 2 average 1.5 and
            // give 1.
            return DicAllFacility.Values.GroupBy(p => p.FactoryID).ToDictionary(p => p.Key, p => (int)p.Average(q => q.Sequence));
        }
    }
}
