/*
 * Runs when a WipResource is inserted or updated, and keeps its double-rail child resources in
 * step with it. Outsourced resources cannot be double-rail, and child resources skip the sync
 * logic. For a top-level resource, Invoke loads the related resources and compares the stored
 * record with the submitted entity. When the orbit type changes, it creates, enables or disables
 * the children. When the state, scheme, process tech type, code or name changes, it copies the
 * change onto the children and saves them.
 */
using CYVIVO.CSM;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Elec.Core.Equipments;
using CYVIVO.Elec.Core.Enums;
using CYVIVO.Resources.WipResources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace CYVIVO.Elec.Core.WipResources
{
    ///【完成】生产资源/0/
    [DisplayName("生产资源提交后事件")]
    [Description("生产资源提交后事件")]
    public class WipResourceOnSubmitting : OnSubmitting<WipResource>
    {
        /// <summary>
        ///【完成】生产资源/0/001002 -- 当生产资源标记为单轨生产模式时，禁用标记为双轨生产模式的生产资源；当生产资源标记为双轨生产模式时，创建双轨设备
        ///【完成】生产资源/0/001004 -- 当生产资源标记为单轨生产模式时，将对应的双轨设备的状态标记为禁用，否则不做处理，保存
        ///【完成】生产资源/0/001005 -- 外协设备不能标记为双轨模式
        ///【完成】生产资源/0/001007 -- 双轨可用状态同步
        ///【完成】保存 -- 工艺方案，工艺方案，生产资源(批量)
        ///【完成】生产资源/0/003001 -- 生产资源信息同步处理（单轨修改双轨信息同步
        ///【完成】保存 -- 生产资源(批量)
        ///【完成】生产资源/0/001009 -- 单轨编码名称
        ///【完成】生产资源/0/001008 -- 双轨编码名称
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="e"></param>
        protected override void Invoke(WipResource entity, EntitySubmittingEventArgs e)
        {
            // Only inserts and updates are handled. Deletes pass through unchanged.
            if (e.Action == SubmitAction.Insert || e.Action == SubmitAction.Update)
            {
                ///【必做】001005 - 外协设备不能标记为双轨模式
                if (entity.IsOutMade && (entity.ParentResourceId.HasValue || entity.GetOrbitType() == OrbitType.DoubleRail))
                {
                    // Any outsourced resource that is a child or is marked double-rail is
                    // rejected. Children created below copy IsOutMade from their parent, which has
                    // already passed this check.
                    throw new ValidationException("外协资源不能设置轨道类型为双轨".L10N());
                }

                if (entity.ParentResourceId != null)
                {
                    // Child resources stop here, so saving them runs no child-creation or sync
                    // logic for them.
                    return;
                }

                var wipResourceController = AppRuntime.Service.Resolve<ElecWipResourceController>();///ElecWipResourceController
                var resourceController = AppRuntime.Service.Resolve<WipResourceController>();///WipResourceController

                var orbitType = entity.GetOrbitType();///轨道类型
                // The returned set holds the stored record with entity's Id, if there is one, plus
                // the resources whose ParentResourceId is entity.Id. Later steps compare that
                // record with the submitted entity.
                var wipResourcesDoubleRail = wipResourceController.GetRelevantWipResource(entity.Id);///生产资源集合
                var parentWipResource = wipResourcesDoubleRail.FirstOrDefault(p => p.Id == entity.Id);///上个版本的资源
                var childWipRessource = wipResourcesDoubleRail.Where(p => p.ParentResourceId.HasValue && p.ParentResourceId.Value == entity.Id).ToList();///关联子设备资源

                ///【必做】001002 -- 当生产资源标记为单轨生产模式时，禁用标记为双轨生产模式的生产资源；当生产资源标记为双轨生产模式时，创建双轨设备
                if (parentWipResource == null || parentWipResource.GetOrbitType() != entity.GetOrbitType())
                {
                    if (orbitType == OrbitType.DoubleRail)///双轨生产模式
                    {
                        if (childWipRessource.Count == 0)///当生产资源标记为双轨生产模式时，创建双轨设备
                        {
                            // Two children are created and saved in one batch.
                            var childWipResources = GenerateChildWipResource(entity);
                            RepositoryFactory<WipResource>.Save(childWipResources);
                        }
                        else///"当设备标记为双轨生产模式时，启用标记为双轨生产模式且未使用的设备"
                        {
                            resourceController.EnableWipResource(childWipRessource, true);
                        }
                    }
                    else if (parentWipResource != null && parentWipResource.GetOrbitType() == OrbitType.DoubleRail)///"当设备标记为单轨生产模式时，禁用标记为双轨生产模式且未使用的设备"
                    {
                        // Returning here changes nothing, because the sync block below also needs
                        // at least one child.
                        if (childWipRessource.Count == 0) return;///"无[双轨生产模式]关联的可选设备数"

                        resourceController.DisableWipResource(childWipRessource, true);///"禁用标记为双轨生产模式且未使用的设备数"
                    }
                }
                if (childWipRessource.Count > 0)
                {
                    ///【必做】001007 - 双轨可用状态同步
                    if (parentWipResource.ResourceState != entity.ResourceState && orbitType == OrbitType.DoubleRail)
                    {
                        // An unavailable state goes through DisableWipResource rather than copying
                        // the state; an available state is copied onto the children directly.
                        if (entity.ResourceState == ResourceState.Unavailable)///单轨被标记为不可用时
                        {
                            resourceController.DisableWipResource(childWipRessource, true);
                        }
                        else///单轨被标记为可用时
                        {
                            // The new state is written onto each child and saved, unlike the
                            // Unavailable case above.
                            UpdateWipResource(childWipRessource, entity.ResourceState);
                        }
                    }

                    ///【必做】003001 - 生产资源信息同步处理
                    if (parentWipResource.SchemeId != entity.SchemeId)
                    {
                        // Each of these three changes saves the children separately. If several
                        // fields change in one submit, the children are saved more than once.
                        childWipRessource.ForEach(p => p.SchemeId = entity.SchemeId);
                        var entityList = new EntityList<WipResource>();
                        entityList.AddRange(childWipRessource);
                        RepositoryFactory<WipResource>.Save(entityList);
                    }

                    if (parentWipResource.ProcessTechTypeId != entity.ProcessTechTypeId)
                    {
                        childWipRessource.ForEach(p => p.ProcessTechTypeId = entity.ProcessTechTypeId);
                        var entityList = new EntityList<WipResource>();
                        entityList.AddRange(childWipRessource);
                        RepositoryFactory<WipResource>.Save(entityList);
                    }

                    ///【必做】001008 - 单轨编号名称同步处理
                    ///【必做】001009 - 双轨编号名称同步处理
                    if (parentWipResource.Code != entity.Code || parentWipResource.Name != entity.Name)
                    {
                        ModifyChildWipResourceCode(entity, childWipRessource);
                        var entityList = new EntityList<WipResource>();
                        entityList.AddRange(childWipRessource);
                        RepositoryFactory<WipResource>.Save(entityList);
                    }
                }
            }
        }

        /// <summary>
        /// 【必做】修改生产资源状态
        /// </summary>
        /// <param name="resources"></param>
        /// <param name="state"></param>
        public virtual void UpdateWipResource(List<WipResource> resources, ResourceState state)
        {
            var wipResourceList = new EntityList<WipResource>();
            foreach (var res in resources)
            {
                res.ResourceState = state;
                wipResourceList.Add(res);
            }
            RepositoryFactory<WipResource>.Save(wipResourceList);
        }

        /// <summary>
        /// 【必做】修改双轨设备编码名称
        /// </summary>
        /// <param name="wipRes"></param>
        /// <param name="childResources"></param>
        protected void ModifyChildWipResourceCode(WipResource wipRes, List<WipResource> childResources)
        {
            // Finds existing resources by the parent's code and name. The first two unused "_n"
            // suffixes become the new codes and names of childResources[0] and [1], so the list
            // must hold at least two entries.
            var wipResourceController = AppRuntime.Service.Resolve<ElecWipResourceController>();///ElecWipResourceController
            var wipResources = wipResourceController.GetWipResourceByCode(wipRes.Code, wipRes.Name);
            int resCount = 0;
            int index = 1;
            while (resCount < 2)
            {
                var newCode = GenerateCode(wipRes.Code, index);
                // index advances on every try, used or not, so code and name always share one
                // suffix. For example, if "L1_1" is taken, the children get L1_2 and L1_3.
                var newName = GenerateCode(wipRes.Name, index++);
                if (!wipResources.Any(p => p.Code == newCode || p.Name == newName))
                {
                    childResources[resCount].Code = newCode;
                    childResources[resCount].Name = newName;
                    resCount++;
                }
            }
        }

        /// <summary>
        /// 【必做】生产子资源
        /// </summary>
        /// <param name="wipRes"></param>
        /// <returns></returns>
        protected EntityList<WipResource> GenerateChildWipResource(WipResource wipRes)
        {
            int index = 1;
            var list = new EntityList<WipResource>();
            var wipResourceController = AppRuntime.Service.Resolve<ElecWipResourceController>();///ElecWipResourceController
            var wipResources = wipResourceController.GetWipResourceByCode(wipRes.Code, wipRes.Name);
            while (list.Count < 2)
            {
                var newCode = GenerateCode(wipRes.Code, index);
                var newName = GenerateCode(wipRes.Name, index++);
                if (!wipResources.Any(p => p.Code == newCode || p.Name == newName))
                {
                    var wipResource = GenerateChildWipResource(newCode, newName, wipRes);
                    list.Add(wipResource);
                    // SetDoubleRailIndex runs after Add, so the first child gets index 1 and the
                    // second gets index 2.
                    wipResource.SetDoubleRailIndex(list.Count);
                }
            }
            return list;
        }

        protected WipResource GenerateChildWipResource(string code, string name, WipResource parentWipResource)
        {
            // The child copies the parent's settings, is never marked IsSmallSingle, and is linked
            // back to the parent through ParentResourceId. That link is how the related-resource
            // lookup finds it later.
            var wipResource = new WipResource();
            wipResource.Code = code;
            wipResource.Name = name;
            wipResource.Qty = parentWipResource.Qty;
            wipResource.IsOutMade = parentWipResource.IsOutMade;
            wipResource.ResourceState = parentWipResource.ResourceState;
            wipResource.SchemeId = parentWipResource.SchemeId;
            wipResource.AlgorithmMarking = parentWipResource.AlgorithmMarking;
            wipResource.ProcessTechTypeId = parentWipResource.ProcessTechTypeId;
            wipResource.WorkShopId = parentWipResource.WorkShopId;
            wipResource.FactoryId = parentWipResource.FactoryId;
            wipResource.SourceType = parentWipResource.SourceType;
            wipResource.IsSmallSingle = false;
            wipResource.TaktTime = parentWipResource.TaktTime;
            wipResource.Sequence = parentWipResource.Sequence;
            wipResource.AutomationType = parentWipResource.AutomationType;
            wipResource.ParentResourceId = parentWipResource.Id;
            return wipResource;
        }

        protected string GenerateCode(string str, int index)
        {
            // Joins the text and index with an underscore: ("SMT01", 2) gives "SMT01_2".
            return str + "_" + index;
        }
    }
}
