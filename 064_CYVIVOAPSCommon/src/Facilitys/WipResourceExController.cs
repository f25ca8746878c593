/*
 * Loads scheduling resources with their factory and resource-group data and maps them into
 * Facility objects. GetWipResources and the private GetWipResourceByIds run the same joined query,
 * keeping rows with ResourceState 1 and ProcessTechTypeId above 0. The first can narrow the rows
 * by workshop ids and the second by resource ids. GetFacilitys and GetFacilityByIds each call one
 * of them and copy the fields, putting -1 or 0 in place of missing ids. GetWipResourcForVfc reads
 * a smaller projection straight from WipResource, with no state filter.
 */
using CYVIVO.Domain;
using System;
using System.Collections.Generic;
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.Resources.WipResources;
using System.Linq;
using CYVIVO.Resources.Enterprises;
using CYVIVO.APS.Common.ResourceGroups;

namespace CYVIVO.APS.Common.Facilitys
{
    public class WipResourceExController : DomainController
    {
        public virtual IList<SchedulingResource> GetWipResources(List<double>  workShopIdList)
        {
            // FactoryName comes from Enterprise joined on FactoryId; the group columns come
            // through ResourceGroupDetail on WipResourceId and then through ResourceGroup.
            var q = Query<SchedulingResourceViewModel>()
                     .LeftJoin<Enterprise>((x, y) => x.FactoryId == y.Id)
                     .LeftJoin<ResourceGroupDetail>((a, b) => a.Id == b.WipResourceId)
                     .LeftJoin<ResourceGroupDetail, ResourceGroup>((c, d) => c.ResourceGroupId == d.Id);
            // A null or empty list adds no workshop filter, so every resource with ResourceState 1
            // and a positive ProcessTechTypeId is returned.
            if (workShopIdList == null || workShopIdList.Count == 0)
            {
                q.Where(p => (int)p.ResourceState == 1 && p.ProcessTechTypeId > 0);
            }
            else
            {
                // The ids are converted to double? so that Contains compares them against
                // WorkShopId with a matching type.
                var tempWorkShopIdList = workShopIdList.Select(p=> (double ?)p).ToList();
                q.Where<Enterprise>((p, y) => (int)p.ResourceState == 1 && p.ProcessTechTypeId > 0 && tempWorkShopIdList.Contains(p.WorkShopId));
            }
            // In the projection, x supplies the resource columns, y the factory name and z the
            // group id, name and code; the rows are then ordered by Sequence.
            var list= q.Select<Enterprise, ResourceGroup>((x,y,z)=> new {Id=x.Id,Code=x.Code,Name= x.Name,AlgorithmMarking = x.AlgorithmMarking, ProcessTechTypeId =x.ProcessTechTypeId,Qty = x.Qty,WorkShopId = x.WorkShopId,WorkShopName= x.WorkShopName,FactoryId = x.FactoryId,FactoryName= y.Name,AutomationType=x.AutomationType,Sequence = x.Sequence,IsOutMade = x.IsOutMade, GroupID = z.Id, GroupName = z.Name, GroupCode = z.Code,ParentResourceId=x.ParentResourceId,ResourceType=x.ResourceType })
                      .OrderBy(p => p.Sequence).ToList<SchedulingResource>();
            // A GroupID of 0 or below is set to -1, so -1 marks a resource with no group id.
            list.Where(x => x.GroupID <= 0).ForEach(x => x.GroupID = -1);
            return list;
        }
        private IList<SchedulingResource> GetWipResourceByIds(List<double> resIds)
        {
            var q = Query<SchedulingResourceViewModel>()
                   .LeftJoin<Enterprise>((x, y) => x.FactoryId == y.Id)
                   .LeftJoin<ResourceGroupDetail>((a, b) => a.Id == b.WipResourceId)
                   .LeftJoin<ResourceGroupDetail, ResourceGroup>((c, d) => c.ResourceGroupId == d.Id);
            // The filters match GetWipResources, narrowed by resource Id instead; a null or empty
            // list loads all qualifying resources, not none.
            if (resIds == null || resIds.Count == 0)
            {
                q.Where(p => (int)p.ResourceState == 1 && p.ProcessTechTypeId > 0);
            }
            else
            {
                q.Where<Enterprise>((p, y) => (int)p.ResourceState == 1 && p.ProcessTechTypeId > 0 && resIds.Contains(p.Id));
            }
            var list = q.Select<Enterprise, ResourceGroup>((x, y, z) => new {
                Id = x.Id, Code = x.Code, Name = x.Name, AlgorithmMarking = x.AlgorithmMarking, ProcessTechTypeId = x.ProcessTechTypeId,
                Qty = x.Qty, WorkShopId = x.WorkShopId, WorkShopName = x.WorkShopName, FactoryId = x.FactoryId,
                FactoryName = y.Name, AutomationType = x.AutomationType, Sequence = x.Sequence,
                IsOutMade = x.IsOutMade, GroupID = z.Id, GroupName = z.Name, GroupCode = z.Code,
                ParentResourceId = x.ParentResourceId, ResourceType = x.ResourceType
            }).OrderBy(p => p.Sequence).ToList<SchedulingResource>();
            list.Where(x => x.GroupID <= 0).ForEach(x => x.GroupID = -1);
            return list;
        }
        public virtual IList<FacilityVerification> GetWipResourcForVfc(List<double> resIds)
        {
            // No ResourceState or ProcessTechTypeId filter is applied here, so every listed
            // resource comes back with its State.
            var list = Query<WipResource>().Where(x=> resIds.Contains(x.Id)).Select(p => new
            {
                ID = p.Id,
                FactoryId = p.FactoryId,
                ProcessTechTypeId = p.ProcessTechTypeId,
                IsOutMade=p.IsOutMade,
                State = p.ResourceState
            }).ToList<FacilityVerification>();
            return list;
        }
        public virtual List<Facility> GetFacilitys(List<double> workShopIdList)
        {
            var list = new List<Facility>();
            IList<SchedulingResource> wips = GetWipResources(workShopIdList);
            // Resources without a FactoryId are skipped here; GetFacilityByIds keeps them and
            // gives them FactoryID -1.
            foreach (var item in wips.Where(p=>p.FactoryId.HasValue))
            {
                Facility resource = new Facility { ID = item.Id, FacilityName = item.Name, WorkShopName = item.WorkShopName};
                // Missing workshop and factory ids become -1; a workshop id of -1 later receives
                // the placeholder name.
                resource.WorkShopID = item.WorkShopId ?? -1;
                resource.FactoryID = item.FactoryId ?? -1;
                resource.FactoryName = item.FactoryName;
                resource.WorkQty = item.Qty;
                resource.AlgorithmMarking = item.AlgorithmMarking;
                resource.ProcessTechTypeId = item.ProcessTechTypeId;
                resource.Code = item.Code;
                resource.Visible = true;
                // Each facility is set visible with Edit permission; no per-user check happens
                // here.
                resource.Authorized = PermissionType.Edit;
                resource.AutomationType = item.AutomationType;
                resource.Sequence = item.Sequence;
                resource.IsOutMade = item.IsOutMade;
                resource.GroupID = item.GroupID == 0 ? -1 : item.GroupID;
                resource.GroupName = item.GroupName;
                resource.GroupCode = item.GroupCode;
                // A missing parent resource id becomes 0, not the -1 used for the workshop and
                // factory ids.
                resource.ParentId = item.ParentResourceId ?? 0;
                resource.ResourceType = item.ResourceType;
                list.Add(resource);
                // A negative workshop id, which means none was stored, replaces the workshop name
                // with a fixed placeholder.
                if (resource.WorkShopID < 0) resource.WorkShopName = "NONE DEFINE!";
            }
            return list;
        }
        public virtual List<Facility> GetFacilityByIds(List<double> resIds)
        {
            var list = new List<Facility>();
            IList<SchedulingResource> wips = GetWipResourceByIds(resIds);
            // The mapping is the same as in GetFacilitys, except that no resource is skipped for a
            // missing FactoryId.
            foreach (var item in wips)
            {
                Facility resource = new Facility { ID = item.Id, FacilityName = item.Name, WorkShopName = item.WorkShopName };
                resource.WorkShopID = item.WorkShopId ?? -1;
                resource.FactoryID = item.FactoryId ?? -1;
                resource.FactoryName = item.FactoryName;
                resource.WorkQty = item.Qty;
                resource.AlgorithmMarking = item.AlgorithmMarking;
                resource.ProcessTechTypeId = item.ProcessTechTypeId;
                resource.Code = item.Code;
                resource.Visible = true;
                resource.Authorized = PermissionType.Edit;
                resource.AutomationType = item.AutomationType;
                resource.Sequence = item.Sequence;
                resource.IsOutMade = item.IsOutMade;
                resource.GroupID = item.GroupID == 0 ? -1 : item.GroupID;
                resource.GroupName = item.GroupName;
                resource.GroupCode = item.GroupCode;
                resource.ParentId = item.ParentResourceId ?? 0;
                resource.ResourceType = item.ResourceType;
                list.Add(resource);
                if (resource.WorkShopID < 0) resource.WorkShopName = "NONE DEFINE!";
            }
            return list;
        }
    }

}
