/*
 * Keeps package reservation records (PackingLabelAssign), which tie a package number to an order
 * number and entity type with a current and a previous PackageState. Reads look the records up by
 * package, by order, or by the highest package above a leaf label. Writes create them, change
 * their state or delete them, and then usually call CreateAssignLog to insert a
 * PackingLabelAssignLog copy tagged with a TransType. The import, unbind and serial-delete paths
 * first map leaf labels to their highest packages through PackingLabelExService. They then keep,
 * promote, revert, move or delete each reservation based on counts of serials in the Assign or
 * InStorage state. Key lists go through SplitContains or SplitDataExecute, which run the query
 * once per batch.
 */
using Newtonsoft.Json;
using CYVIVO.Core.Common;
using CYVIVO.Core.Common.Controllers;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Packages;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Services;
using CYVIVO.WMS.Common.Datas;
using CYVIVO.WMS.Labels;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CYVIVO.WMS.Common
{
    public class PackingLabelAssignController : DomainController
    {
        public virtual int GetPackingAssignCount(string pkgNo)
        {
            // Returns 0 when the package has no reservation.
            var query = this.Query<PackingLabelAssign>().Where(p => p.PackageNo == pkgNo);
            return query.Count();
        }

        public virtual int GetPackingAssignCount(List<string> pkgNos)
        {
            // Duplicate package numbers are removed before the expression is built; when
            // CreateContainsExpression gives null, the method returns 0 without querying.
            var exp = pkgNos.Distinct().ToList().CreateContainsExpression<PackingLabelAssign>("x", "PackageNo");
            if(exp == null)
                return 0;

            var query = this.Query<PackingLabelAssign>().Where(exp);
            return query.Count();
        }

        public virtual PackingLabelAssign GetPackingAssign(string pkgNo)
        {
            var query = this.Query<PackingLabelAssign>().Where(p => p.PackageNo == pkgNo);
            // Returns null when no reservation exists; only the first match is loaded, with view
            // properties.
            return query.FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual EntityList<PackingLabelAssign> GetPackingLabelAssigns(List<string> pkgNos, EagerLoadOptions elo = null)
        {
            // Runs once per batch of distinct package numbers and merges the batch results. When
            // elo is null, the captured variable is filled on the first batch, so later batches
            // reuse that same options object.
            return pkgNos.Distinct().SplitContains((pPkgNos) =>
            {
                var query = this.Query<PackingLabelAssign>().Where(p => pPkgNos.Contains(p.PackageNo));
                if(elo == null)
                {
                    elo = new EagerLoadOptions().LoadWithViewProperty();
                }
                return query.ToList(elo: elo);
            });
        }

        public virtual EntityList<PackingLabelAssign> GetPackingLabelAssignByBillNo(string billNo, string entityType)
        {
            var query = this.Query<PackingLabelAssign>();
            query.Where(p => p.OrderNo == billNo && p.EntityType == entityType);
            return query.ToList(elo: new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual EntityList<PackingLabelAssign> GetPackingLabelAssignByBillNo(List<string> billNos, string entityType, PackageState? state = null)
        {
            return billNos.Distinct().SplitContains((pBillNos) =>
            {
                // Each batch matches its order numbers together with the one entity type; the
                // state filter is only added when a state is given.
                var query = this.Query<PackingLabelAssign>().Where(p => pBillNos.Contains(p.OrderNo) && p.EntityType == entityType);
                if(state != null)
                    query.Where(p => p.PackageState == state.Value);              
                return query.ToList(elo: new EagerLoadOptions().LoadWithViewProperty());
            });
        }

        public virtual EntityList<PackingLabelAssign> GetPackingLabelAssignList(List<string> pkgNos, List<string> billNos)
        {
            return pkgNos.Distinct().SplitContains((nos) =>
            {
                var query = this.Query<PackingLabelAssign>().Where(p => nos.Contains(p.PackageNo));
                // billNos must not be null, because Any is called on it. When it is empty, only
                // the package-number filter applies; otherwise every batch is also limited to the
                // distinct order numbers.
                if(billNos.Any())
                {
                    var exp = billNos.Distinct().ToList().CreateContainsExpression<PackingLabelAssign>("t", "OrderNo");
                    if(exp != null)
                        query.Where(exp);
                }
                return query.ToList(elo: new EagerLoadOptions().LoadWithViewProperty());
            });
        }

        public virtual PackingLabelAssign GetHigestLabelAssign(string leafNo)
        {
            // Joins each reservation to the PackingLabelEx row with the same package number, then
            // to labels whose RootId is that row's Id and whose No is leafNo. This yields the
            // reservation of the top package that holds the leaf.
            var query = this.Query<PackingLabelAssign>().Join<PackingLabelEx>((p, h) => p.PackageNo == h.No).Join<PackingLabelEx, PackingLabel>((h, l) => h.Id == l.RootId && l.No == leafNo);
            return query.FirstOrDefault();
        }

        public virtual EntityList<PackingLabelAssign> GetHigestLabelAssigns(List<string> leafNos)
        {
            // The leaf labels are mapped to their highest labels, and the distinct highest numbers
            // are queried in batches without eager loading.
            var datas = Service.Resolve<PackingLabelExService>().GetHighestLabelBaseDatas(leafNos);
            var pkgNos = datas.Select(p => p.No).Distinct().ToList();
            return pkgNos.SplitContains<PackingLabelAssign>((nos) =>
            {
                var query = this.Query<PackingLabelAssign>().Where(p => nos.Contains(p.PackageNo));
                return query.ToList(elo: null);
            });
        }

        public virtual void CreateAssignLog(List<PackingLabelAssign> assigns, TransType transType)
        {
            // An empty list returns early, so no empty batch insert is issued.
            if(!assigns.Any())
                return;
            // Each log copies package, order, entity type and both states from its reservation,
            // and adds the given transType.
            var logs = assigns.Select(p => new PackingLabelAssignLog() {
                PackageNo = p.PackageNo,
                OrderNo = p.OrderNo, 
                EntityType = p.EntityType,
                PackageState = p.PackageState,
                LastState = p.LastState,
                TransType = transType
            });
            var entityList = new EntityList<PackingLabelAssignLog>();
            entityList.AddRange(logs);
            Service.Resolve<CommonController>().BatchInsertSave(entityList);
        }

        public virtual void CreatePackingAssign(List<PackAssignData> datas, TransType transType)
        {
            if(!datas.Any())
                return;
            EntityList<PackingLabelAssign> entityList = new EntityList<PackingLabelAssign>();
            var assignList = datas.Select(p => new PackingLabelAssign() {
                PackageNo = p.PackageNo,
                OrderNo = p.OrderNo, 
                EntityType = p.EntityType,
                PackageState = p.State,
                LastState = p.LastState
            });
            entityList.AddRange(assignList);
            // The same entities that were inserted are then logged with the caller's transType.
            Service.Resolve<CommonController>().BatchInsertSave(entityList);
            CreateAssignLog(entityList.ToList(), transType);
        }

        public virtual void UpdatePackingAssigns(List<string> pkgNos, PackageState state, TransType transType)
        {
            var count = 0;
            pkgNos.Distinct().SplitDataExecute((nos) =>
            {
                // LastState takes the old PackageState before PackageState gets the new value, so
                // the previous state is kept. For example, Assigning moving to Assigned leaves
                // LastState = Assigning. The row count is summed over all batches.
                count += DB.Update<PackingLabelAssign>().Set(p => p.LastState, p => p.PackageState).Set(p => p.PackageState, state).
                Where(p => nos.Contains(p.PackageNo)).Execute(); 
            });
            if(count > 0)
            {
                // The rows are reloaded after the update, so the logs show the new states; nothing
                // is logged when no row changed.
                var entityList = GetPackingLabelAssigns(pkgNos);
                CreateAssignLog(entityList.ToList(), transType);
            }
        }

        public virtual void UpdateHigestLabelAssigns(List<string> leafNos, string orderNo, string entityType)
        {
            // An empty leaf list returns at once; otherwise the leaves are turned into distinct
            // highest package numbers and handled by UpdateHigestLabelAssignsByRoots.
            if(!leafNos.Any())
                return;
            var datas = Service.Resolve<PackingLabelExService>().GetHighestLabelBaseDatas(leafNos);
            UpdateHigestLabelAssignsByRoots(datas.Select(f => f.No).Distinct().ToList(), orderNo, entityType);
        }

        public virtual void UpdateHigestLabelAssignsByRoots(List<string> highestLabels, string orderNo, string entityType)
        {
            if(!highestLabels.Any())
                return;
            // Existing reservations on the given roots are loaded first; the roots that have none
            // get new records further down.
            var assigns = GetPackingLabelAssigns(highestLabels.ToList());
            if(assigns.Any())
            {
                // Only Assigning reservations are promoted to Assigned, but every loaded
                // reservation is saved and logged. For example, with roots A (Assigning), B
                // (Assigned) and C (none), A becomes Assigned with LastState Assigning, B stays as
                // it is but is logged, and C is created below.
                assigns.ForEach(p => {
                    if(p.PackageState == PackageState.Assigning)
                    {
                        p.LastState = p.PackageState;
                        p.PackageState = PackageState.Assigned;
                    }
                });
                RepositoryFactory.Save(assigns);
                CreateAssignLog(assigns.ToList(), TransType.ImportSnUpdated);
            }
            var higestLabels = assigns.Select(p => p.PackageNo).ToList();
            var higestNos = highestLabels.ToList();
            // Roots without a reservation get a new Assigned record for the given order and entity
            // type, with no previous state, logged as ImportSnCreated.
            var newHighestNos = higestNos.Except(higestLabels);
            if(newHighestNos.Any())
            {
                var datas = new List<PackAssignData>();
                newHighestNos.ForEach(p => {
                    var item = new PackAssignData();
                    item.PackageNo = p;
                    item.OrderNo = orderNo; 
                    item.EntityType = entityType;
                    item.State = PackageState.Assigned;
                    item.LastState = null;
                    datas.Add(item);
                });
                CreatePackingAssign(datas, TransType.ImportSnCreated);
            }
        }

        /// <summary>
        /// Copies order, entity type and both states of an existing reservation onto another
        /// package number; the unbind path uses it to hand a bound package's reservation to the
        /// package taken out of it.
        /// </summary>
        private PackAssignData GetPackAssignData(string no, PackingLabelAssign packingLabelAssign)
        { 
            PackAssignData item = new PackAssignData()
            {
                PackageNo = no,
                OrderNo = packingLabelAssign.OrderNo,
                EntityType = packingLabelAssign.EntityType,
                State = packingLabelAssign.PackageState,
                LastState = packingLabelAssign.LastState
            };
            return item;
        }

        /// <summary>
        /// 更新解绑后解绑包装和被绑包装的预分配信息
        /// </summary>
        /// <param name="unBindingNoDic">key：解绑包装号  value：被绑包装号</param>
        /// <param name="rootNos"></param>
        public virtual void UpdateUnBindLabelAssign(Dictionary<string, string> unBindingNoDic, List<string> rootNos, Dictionary<string, LabelCollectData> labelDataDic)
        {
            var sNService = Service.Resolve<PackingLabelSnService>();

            // A null pair dictionary returns before anything is loaded; labelDataDic is still
            // required further on.
            if (unBindingNoDic == null)
            {
                return;
            }
            // An empty EagerLoadOptions loads the roots' reservations without view properties.
            // ToDictionary throws if two reservations share a package number.
            var packingLabelAssigns = GetPackingLabelAssigns(rootNos, new EagerLoadOptions());
            var higestPkgNoAssignDic = packingLabelAssigns.ToDictionary(p => p.PackageNo);
            if (higestPkgNoAssignDic.Count() == 0)
            {
                return;
            }

            // 批量查出资料
            var rootIds = labelDataDic.Select(p => p.Value).Select(p => p.Id).ToList();

            // 批量查出所有标签和序列号组合数量
            var allLabelCountList = sNService.GetLabelSnCountByRootIds(rootIds);
            // Counts rows per root id and serial state under a key such as "7;InStorage", built
            // from the id, a semicolon and the enum name. A missing key makes TryGetValue leave
            // the count at 0.
            var allLabelDic = allLabelCountList.GroupBy(p => p.RootId.ToString() + ";" + p.SNState).ToDictionary(p => p.Key, s => s.Count());

            List<PackingLabelAssign> unBindDelAssigns = new List<PackingLabelAssign>();
            List<string> updatePackageNos = new List<string>();
            List<PackAssignData> submitPacks = new List<PackAssignData>();

            // Each pair maps an unbound package (key) to the package it was bound under (value);
            // the decisions are collected into three lists and applied after the loop.
            unBindingNoDic.ForEach(item =>
            {
                var key = item.Key;
                labelDataDic.TryGetValue(key, out LabelCollectData rootData);
                labelDataDic.TryGetValue(item.Value, out LabelCollectData highestData);
                // Both keys of the pair must be in labelDataDic. A bound package with no
                // reservation among rootNos has nothing to update, so the pair is skipped.
                higestPkgNoAssignDic.TryGetValue(highestData.No, out PackingLabelAssign packingLabelAssign);
                if (packingLabelAssign == null)
                {
                    return;
                }


                //三个状态:分配中,解绑绑定中,绑定中
                if (packingLabelAssign.PackageState == PackageState.Assigning)
                {
                    submitPacks.Add(GetPackAssignData(key, packingLabelAssign));
                    allLabelDic.TryGetValue(highestData.Id.ToString() + ";" + SNState.InStorage, out int allNoCount);
                    if (allNoCount <= 0)
                    {
                        //删除高层
                        unBindDelAssigns.Add(packingLabelAssign);
                    }
                    return;
                }
                // When the root came from Assigning, the unbound package gets Assigned if its own
                // root still has Assign serials, otherwise Assigning.
                if (packingLabelAssign.LastState == PackageState.Assigning)
                {
                    //变为分配前状态
                    PackageState submitPackageState = PackageState.Assigning;
                    //还在分配中
                    allLabelDic.TryGetValue(rootData.Id.ToString() + ";" + SNState.Assign, out int allNoCount);
                    if (allNoCount > 0)
                    {
                        submitPackageState = PackageState.Assigned;

                    }
                    //解绑的保存,需要change一下state
                    PackAssignData packAssignData = GetPackAssignData(key, packingLabelAssign);
                    packAssignData.State = submitPackageState;
                    submitPacks.Add(packAssignData);
                    //更新被绑的高层包装
                }
                else
                {
                    //如果还有分配状态的子层,保存
                    allLabelDic.TryGetValue(rootData.Id.ToString() + ";" + SNState.Assign, out int allNoCount);
                    if (allNoCount > 0)
                    {
                        submitPacks.Add(GetPackAssignData(key, packingLabelAssign));
                    }
                }
                // With no Assign serials left under the bound root, its reservation is deleted
                // when no InStorage serials remain either. Otherwise it is reverted to Assigning
                // through UpdatePackingAssigns, which also saves the old state as LastState.
                allLabelDic.TryGetValue(highestData.Id.ToString() + ";" + SNState.Assign, out int lastNoCount);

                if (lastNoCount <= 0)
                {
                    allLabelDic.TryGetValue(highestData.Id.ToString() + ";" + SNState.InStorage, out lastNoCount);
                    if (lastNoCount <= 0)
                    {
                        unBindDelAssigns.Add(packingLabelAssign);
                    }
                    else
                    {
                        updatePackageNos.Add(packingLabelAssign.PackageNo);
                    }
                }


                return;
            });
        
            // Deletes run first, then state updates, then creation of the reservations for unbound
            // packages; each step logs with its own unbind TransType.
            if (unBindDelAssigns.Any())
            {
                DeletePackingAssign(unBindDelAssigns, TransType.UnBindDel);
            }
            if (updatePackageNos.Any())
            {
                UpdatePackingAssigns(updatePackageNos, PackageState.Assigning, TransType.UnBindUpdated);
            }
            if (submitPacks.Any())
            {
                CreatePackingAssign(submitPacks,  TransType.UnBindCreated);
            }
        }

        /// <summary>
        /// Both log types default to DeleteSnDeleted; callers can pass different ones for deletions
        /// and reverts.
        /// </summary>
        public virtual void DeleteHigestLabelAssigns(List<string> leafLabelNos, TransType deleteType = TransType.DeleteSnDeleted, TransType updateType = TransType.DeleteSnDeleted)
        {
            if(!leafLabelNos.Any())
                return;
            var datas = Service.Resolve<PackingLabelExService>().GetHighestLabelBaseDatas(leafLabelNos);
            var pkgNos = datas.Select(p => p.No).ToList();
            var assignList = GetPackingLabelAssigns(pkgNos);
            if(assignList.Any())
            {
                //看有没有到没有的清除了没有的清掉 有分配状态的修改层级状态
                EntityList<PackingLabelAssign> deletedList = new EntityList<PackingLabelAssign>();
                EntityList<PackingLabelAssign> updatedList = new EntityList<PackingLabelAssign>();
                foreach (var asg in assignList)
                {
                    // A reservation that came from Assigning and has no Assign serials left at the
                    // lowest level goes back to Assigning, with its current state saved as
                    // LastState. A reservation in any other case with no Assign serials is
                    // deleted, and one that still has such serials is left untouched.
                    if (asg.LastState == PackageState.Assigning)
                    {
                        var count = Service.Resolve<PackingLabelExService>().CheckLowestCountBySnState(asg.PackageNo, SNState.Assign);
                        if (count <= 0)
                        {
                            asg.LastState = asg.PackageState;
                            asg.PackageState = PackageState.Assigning;
                            updatedList.Add(asg);
                            
                        }
                    }
                    else
                    {
                        var count = Service.Resolve<PackingLabelExService>().CheckLowestCountBySnState(asg.PackageNo, SNState.Assign);
                        if (count <= 0)
                            deletedList.Add(asg);
                    }
                }
                // Deletions and reverts are stored and logged separately, each with its own
                // TransType.
                if (deletedList.Any())
                    DeletePackingAssign(deletedList.ToList(), deleteType);
                if (updatedList.Any())
                {
                    RepositoryFactory.Save(updatedList);
                    CreateAssignLog(updatedList.ToList(), updateType);
                }
            } // if assignList.Any
        }

        public virtual void DeletePackingAssign(List<string> pkgNos, TransType transType)
        {
            if(!pkgNos.Any())
                return;
            // Reservations are read before the delete so the log can record the removed rows; logs
            // are written only when at least one row was deleted.
            var entityList = GetPackingLabelAssigns(pkgNos);
            var count = 0;
            pkgNos.Distinct().SplitDataExecute((nos) => {
                count += DB.Delete<PackingLabelAssign>().Where(p => nos.Contains(p.PackageNo)).Execute();
            });
            if(count > 0)
            {
                CreateAssignLog(entityList.ToList(), transType);
            }
        }

        public virtual void DeletePackingAssign(List<PackingLabelAssign> assigns, TransType transType)
        {
            if(!assigns.Any())
                return;
            var pkgNos = assigns.Select(p => p.PackageNo).Distinct().ToList();
            var count = 0;
            // The logs use the passed objects as given, without reloading, and only if some row
            // was deleted.
            pkgNos.SplitDataExecute((nos) => {
                count += DB.Delete<PackingLabelAssign>().Where(p => nos.Contains(p.PackageNo)).Execute();
            });
            if(count > 0)
            {
                CreateAssignLog(assigns, transType);
            }
        }

        public virtual void DeletePackingAssign(List<string> orderNos, string entityType, TransType transType)
        {
            // Loads the order's reservations before deleting them, so the log keeps their
            // contents.
            var entityList = GetPackingLabelAssignByBillNo(orderNos, entityType);
            var count = DB.Delete<PackingLabelAssign>().Where(p => orderNos.Contains(p.OrderNo) && p.EntityType == entityType).Execute();
            if(count > 0)
            {
                CreateAssignLog(entityList.ToList(), transType);
            }
        }

        public virtual void ReleasePackingAssign(List<string> pkgNos)
        {
            if(!pkgNos.Any())
                return;
            var entityList = GetPackingLabelAssigns(pkgNos);
            // Every reservation must be Assigned or Assigning, otherwise a ValidationException
            // stops the release before anything changes.
            if(entityList.Any(p => p.PackageState != PackageState.Assigned && p.PackageState != PackageState.Assigning ))
                throw new ValidationException("存在不是预分配或分配状态包装号".L10N());
            // Each distinct package is then checked, and any serial under it not in InStorage
            // state throws, with the package number in the message.
            entityList.GroupBy(a => a.PackageNo).ForEach(p => {
                var count = Service.Resolve<PackingLabelExService>().CheckLowestCountNotBySnState(p.Key, SNState.InStorage);
                if(count > 0)
                    throw new ValidationException("包装[{0}]下存在不是入库状态序列号".L10nFormat(new object[] { p.Key }));
            });
            // The delete and its logs run in a WMS transaction scope; they are committed only when
            // Complete is reached, so an exception leaves them uncommitted.
            using (var ts = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                DeletePackingAssign(entityList.ToList(), TransType.ReleaseAssign);
                ts.Complete();
            }
        }

        public virtual EntityList<PackingLabelEx> GetAssignLabelEx(string orderNo, string entityType)
        {
            // Returns labels whose package number has a reservation for the given order and entity
            // type, with view properties loaded.
            var query = this.Query<PackingLabelEx>().Join<PackingLabelAssign>((p, a) => p.No == a.PackageNo && a.OrderNo == orderNo && a.EntityType == entityType);
            return query.ToList(elo: new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
