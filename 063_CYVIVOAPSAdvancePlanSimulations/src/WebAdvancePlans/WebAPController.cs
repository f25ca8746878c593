/*
 * Backs the web advance-planning screens: it reads and writes per-user planning settings, builds a
 * capacity-versus-load grid, and turns matching loading records into a tree of order plans. Every
 * path works through the UIDataCreator kept in UIDatacreator. GetSettingParams, GetUserParams and
 * FetchAPData each build a fresh one, while the update methods and the search helpers reuse
 * whatever an earlier call left there. Setting changes go into the creator's setting dictionaries
 * through the Set helpers and are then saved in batches of entries whose PersistenceStatus is not
 * Unchanged. Order search narrows the creator's loading records, collects their product order ids,
 * and rebuilds OrderPlanList from every record of those orders.
 */
using CYVIVO.APS.AdvancePlan.Simulations.OrderPlans;
using CYVIVO.APS.AdvancePlan.WebAdvancePlans.ViewModels;
using static CYVIVO.APS.AdvancePlan.WebAdvancePlans.WebAPDataClasses;
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.Common.ResourceGroups;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Common.UserParamSettings;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Resources.ProcessTechTypes;
using System;
using System.Collections.Generic;
using System.Linq;
using OperateType = CYVIVO.APS.Common.Schedulings.DBOperateType;

namespace CYVIVO.APS.AdvancePlan.Simulations.WebAdvancePlans
{
    public class WebAPController : DomainController
    {
        #region Properties
        /// <summary>
        /// Shared state for all calls on this controller instance. The Get methods and FetchAPData
        /// replace it, and UpdateSettingParams, UpdateUserParams and the order-plan helpers read it
        /// without creating one, so one of those earlier calls has to have run first.
        /// </summary>
        UIDataCreator UIDatacreator { get; set; }
        /// <summary>
        /// Result buffer for the order search. MappingOrderPlans clears and refills it, and
        /// FetchAssignedOrders returns a sorted copy of it.
        /// </summary>
        public virtual List<OrderPlan> OrderPlanList { get; set; }
        #endregion
        #region UserParamSetting

        /// <summary>
        /// 获得整体设置参数
        /// </summary>
        public virtual APSettingViewModel GetSettingParams()
        {
            // A new creator is built on every call, so settings loaded by an earlier call are
            // discarded. GetSetting runs before any Settings or FaPool value below is read.
            UIDatacreator = new UIDataCreator();
            UIDataCreatorLoader dataLoader = new UIDataCreatorLoader(UIDatacreator);
            dataLoader.GetSetting();
            APSettingViewModel result = new APSettingViewModel();
            result.BeginOffsetWeeks = UIDatacreator.Settings.StartOffsetWeek;
            result.EndOffsetWeeks = UIDatacreator.Settings.EndOffsetWeek;
            result.WarningValue = UIDatacreator.Settings.LevelWarningValue;

            // Null and non-positive group ids are dropped here, so an id such as -1 never reaches
            // ResourceGroupId, even when the pool reports it as visible.
            List<double> resourceIds = UIDatacreator.FaPool.GetVisibleResourceGroupId().Where(p => p.HasValue && p.Value > 0).Select(p => p.Value).ToList();
            List<string> resourceGroupNames;

            if (resourceIds.Count > 0)
            {
                var allResources = UIDatacreator.FaPool.DicAllFacility.Select(p => p.Value).ToList();
                // Maps each group id to the first facility that carries it, because the group name
                // is read from a facility rather than from a ResourceGroup entity. For example,
                // facilities A and B both in group 7 give the single entry 7 → A.
                var allResourceGroup = allResources.Where(p => p.GroupID.HasValue).GroupBy(p => p.GroupID.Value).ToDictionary(p => p.Key, p => p.FirstOrDefault());
                resourceGroupNames = new List<string>();

                Facility tempResourceGroup;
                foreach (var item in resourceIds)
                {
                    // An id with no facility in DicAllFacility keeps its place in ResourceGroupId
                    // but adds no name, so the id list and the name list can differ in length.
                    if (allResourceGroup.TryGetValue(item, out tempResourceGroup))
                    {
                        resourceGroupNames.Add(tempResourceGroup.GroupName);
                    }
                }
                // Both strings stay at the view model's defaults when no positive visible id
                // exists.
                result.ResourceGroupId = string.Join(",", resourceIds);
                result.ResourceGroupId_Display = string.Join(",", resourceGroupNames);
            }


            // Builds the full set of group ids that occur on any facility, with -1 appended once,
            // as the yardstick for the "all" label below.
            List<double> visibleIds = UIDatacreator.FaPool.DicAllFacility.Values.Where(p => p.GroupID.HasValue && p.GroupID.Value > 0).Select(p => p.GroupID.Value).Distinct().ToList();
            if (!visibleIds.Contains(-1D))
            {
                visibleIds.Add(-1D);
            }
            //特殊处理一下
            if (visibleIds.Count == resourceIds.Count)
            {
                // Only the counts are compared, not the members. When the number of selected ids
                // equals the size of the full set built above, the display text becomes the
                // localised "all" label instead of the list of names.
                result.ResourceGroupId_Display = "全部".L10N();
            }


            // A process tech type whose name lookup comes back empty stays in the id list but gets
            // no display name.
            List<double> processTechTypeIds = UIDatacreator.GetVisibleProcessTechType();
            List<string> processTechTypeNames = new List<string>();
            string tempTechTypeName;
            foreach (var item in processTechTypeIds)
            {
                tempTechTypeName = UIDatacreator.GetProcessTechType(item);
                if (tempTechTypeName.IsNotEmpty())
                {
                    processTechTypeNames.Add(tempTechTypeName);
                }
            }
            // The ids and names are written only when both lists have entries. If every looked-up
            // name is empty, the fields keep their defaults.
            if (processTechTypeIds.Count > 0 && processTechTypeNames.Count > 0)
            {
                result.ProcessTechTypeId = string.Join(",", processTechTypeIds);
                result.ProcessTechTypeId_Display = string.Join(",", processTechTypeNames);
            }

            // The distinct count of known process tech types is compared with the visible count. A
            // match replaces the name list with the localised "all" label, and it also fires when
            // both counts are zero.
            if (UIDatacreator.DicProcessTechType.Values.Distinct().Count() == processTechTypeIds.Count)
            {
                result.ProcessTechTypeId_Display = "全部".L10N();
            }


            //显示周期
            result.DisplayCycle = UIDatacreator.Settings.Cycle;
            //显示资源组
            result.ShowResourceGroup = UIDatacreator.HasResourceGroup();

            //获取WEB参数
            result.Width = 110D;
            result.Height = 120D;
            // Width and height start at 110 and 120, and a stored ShowRange value replaces each
            // one. Double.Parse uses the current culture and throws on text that is not a number.
            UserParamSetting tempUserParamSetting;

            if (UIDatacreator.Settings.ShowRangeDic.TryGetValue("Width", out tempUserParamSetting))
            {
                result.Width = Double.Parse(tempUserParamSetting.Value);
            }
            if (UIDatacreator.Settings.ShowRangeDic.TryGetValue("Height", out tempUserParamSetting))
            {
                result.Height = Double.Parse(tempUserParamSetting.Value);
            }
            return result;
        }

        public virtual UserParamViewModel GetUserParams()
        {
            UIDatacreator = new UIDataCreator();
            // Only the settings are loaded here, so the facility and loading data that
            // GetSettingParams and FetchAPData rely on stay unloaded in this new creator.
            UIDatacreator.LoadSettings();

            UserParamViewModel result = new UserParamViewModel();
            // Each flag is stored as text: "1" means true, and a missing entry falls back to "0",
            // which means false.
            result.CapaIncludeOut = GetShapSettingValue("InCapacityOutMade", "0") == "1";
            result.CapaIncludeOT = GetShapSettingValue("InCapacityOT", "0") == "1";
            result.DoArrange = GetShapSettingValue("InLoadingArrange", "0") == "1";
            result.IsRealOrder = GetShapSettingValue("InLoadingReal", "0") == "1";

            return result;
        }

        /// <summary>
        /// 更新整体设置参数
        /// </summary>
        /// <param name="oldSetting">为NULL时不更新</param>
        /// <param name="newSetting">为NULL时不更新</param>
        public virtual void UpdateSettingParams(APSettingViewModel oldSetting, APSettingViewModel newSetting)
        {
            // Both snapshots are required, because every step below compares an old value with its
            // new value.
            if (oldSetting == null || newSetting == null) return;

            // The cheap string comparison runs first. AreDifferent then works on the parsed sets,
            // so a reordered list such as "1,2" versus "2,1" yields false and nothing is written.
            if (oldSetting.ResourceGroupId != newSetting.ResourceGroupId && AreDifferent(oldSetting.ResourceGroupId, newSetting.ResourceGroupId, out Dictionary<double, bool> addResourceId))
            {
                // Each changed id must exist as a ResourceGroup. Otherwise the dictionary indexer
                // on the next lines throws KeyNotFoundException.
                var resourceIdFacilityIdDic = this.Query<ResourceGroup>().Where(r => addResourceId.Keys.Contains(r.Id)).ToList().ToDictionary(p => p.Id, p => p.EnterpriseId);
                // Config keys are built as enterprise id + ApSetting.KeySeparate + group id.
                // Removed groups are turned off first, then added groups are turned on.
                addResourceId.Where(p => !p.Value).Select(p => resourceIdFacilityIdDic[p.Key].ToString() + ApSetting.KeySeparate + p.Key.ToString()).ForEach(p => SetResourceGroupConfigValue(p, false));
                addResourceId.Where(p => p.Value).Select(p => resourceIdFacilityIdDic[p.Key].ToString() + ApSetting.KeySeparate + p.Key.ToString()).ForEach(p => SetResourceGroupConfigValue(p, true));

                EntityList<UserParamSetting> resourceGroupConfigList = new EntityList<UserParamSetting>();
                // Only entries that were added or modified are saved. Untouched entries in the
                // dictionary are skipped by the PersistenceStatus filter.
                resourceGroupConfigList.AddRange(UIDatacreator.Settings.ResourceGroupConfigDic.Where(p => p.Value.PersistenceStatus != PersistenceStatus.Unchanged).Select(p => p.Value).ToList());
                if (resourceGroupConfigList.Count > 0)
                {
                    RepositoryFactory.Save(resourceGroupConfigList);
                }
            }

            // The offset weeks and the warning value are stored as text in ShowRangeDic with the
            // default ShowRange type, while width and height below use WebUsing.
            if (oldSetting.BeginOffsetWeeks != newSetting.BeginOffsetWeeks)
            {
                SetShowRangeValue("StartOffsetWeek", newSetting.BeginOffsetWeeks.ToString(), "开始偏移周数");
            }
            if (oldSetting.EndOffsetWeeks != newSetting.EndOffsetWeeks)
            {
                SetShowRangeValue("EndOffsetWeek", newSetting.EndOffsetWeeks.ToString(), "结束偏移周数");
            }
            if (oldSetting.WarningValue != newSetting.WarningValue)
            {
                SetShowRangeValue("LevelWarningValue", newSetting.WarningValue.ToString(), "水平预警值(%)");
            }
            EntityList<UserParamSetting> showRangeList = new EntityList<UserParamSetting>();
            //WEB图形宽度
            if (oldSetting.Width != newSetting.Width)
            {
                SetShowRangeValue("Width", newSetting.Width.ToString(), "WEB图形宽度", UserParamType.WebUsing);
            }
            //WEB图形高度
            if (oldSetting.Height != newSetting.Height)
            {
                SetShowRangeValue("Height", newSetting.Height.ToString(), "WEB图形高度", UserParamType.WebUsing);
            }
            // One save covers all five ShowRange values changed above. Nothing is saved when the
            // filter finds no pending entry.
            showRangeList.AddRange(UIDatacreator.Settings.ShowRangeDic.Where(p => p.Value.PersistenceStatus != PersistenceStatus.Unchanged).Select(p => p.Value).ToList());
            if (showRangeList.Count > 0)
            {
                RepositoryFactory.Save(showRangeList);
            }

            // Process tech type visibility is keyed by the type's Name, not its id, so the query
            // maps each changed id to a name first. An id with no matching ProcessTechType makes
            // the indexer throw.
            if (oldSetting.ProcessTechTypeId != newSetting.ProcessTechTypeId && AreDifferent(oldSetting.ProcessTechTypeId, newSetting.ProcessTechTypeId, out Dictionary<double, bool> addTypeId))
            {
                var typeIdNameDic = this.Query<ProcessTechType>().Where(r => addTypeId.Keys.Contains(r.Id)).ToList().ToDictionary(p => p.Id, p => p.Name);
                addTypeId.Where(p => !p.Value).Select(p => typeIdNameDic[p.Key]).ForEach(p => SetMenuConfigValue(p, false));
                addTypeId.Where(p => p.Value).Select(p => typeIdNameDic[p.Key]).ForEach(p => SetMenuConfigValue(p, true));

                EntityList<UserParamSetting> menuConfigList = new EntityList<UserParamSetting>();
                menuConfigList.AddRange(UIDatacreator.Settings.MenuConfigDic.Where(p => p.Value.PersistenceStatus != PersistenceStatus.Unchanged).Select(p => p.Value).ToList());
                if (menuConfigList.Count > 0)
                {
                    RepositoryFactory.Save(menuConfigList);
                }
            }

            if (oldSetting.ShowResourceGroup != newSetting.ShowResourceGroup)
            {
                // The resource-group column toggle shares MenuConfigDic with the type and cycle
                // flags, under the code UIDataCreator.ResGroup.
                SetMenuConfigValue(UIDataCreator.ResGroup, newSetting.ShowResourceGroup);
            }

            if (oldSetting.DisplayCycle != newSetting.DisplayCycle)
            {
                // Display cycles are stored as one flag per cycle label. The old label is cleared
                // and the new one set, so a single cycle stays marked.
                SetMenuConfigValue(oldSetting.DisplayCycle.ToLabel(), false);
                SetMenuConfigValue(newSetting.DisplayCycle.ToLabel(), true);
            }

            // This final pass saves the resource-group and cycle flags, plus any MenuConfigDic
            // entry still not Unchanged after the earlier type save.
            EntityList<UserParamSetting> list = new EntityList<UserParamSetting>();
            list.AddRange(UIDatacreator.Settings.MenuConfigDic.Where(p => p.Value.PersistenceStatus != PersistenceStatus.Unchanged).Select(p => p.Value).ToList());
            if (list.Count > 0)
            {
                RepositoryFactory.Save(list);
            }
        }

        public virtual void UpdateUserParams(UserParamViewModel oldParams, UserParamViewModel newParams)
        {
            // Either snapshot being null skips all writes, which matches UpdateSettingParams.
            if (oldParams == null || newParams == null) return;

            if (oldParams.CapaIncludeOut != newParams.CapaIncludeOut)
            {
                SetShapSettingValue("InCapacityOutMade", newParams.CapaIncludeOut ? "1" : "0", "产能含外协");
            }
            if (oldParams.CapaIncludeOT != newParams.CapaIncludeOT)
            {
                SetShapSettingValue("InCapacityOT", newParams.CapaIncludeOT ? "1" : "0", "产能含加班");
            }
            if (oldParams.DoArrange != newParams.DoArrange)
            {
                // Turning on arrange mode clears the in-memory InLocked flag before the new value
                // is stored. The real-order switch below does the same.
                if (newParams.DoArrange && UIDatacreator.Settings.InLocked) UIDatacreator.Settings.InLocked = false;
                SetShapSettingValue("InLoadingArrange", newParams.DoArrange ? "1" : "0", "已排/未排");
            }
            if (oldParams.IsRealOrder != newParams.IsRealOrder)
            {
                if (newParams.IsRealOrder && UIDatacreator.Settings.InLocked) UIDatacreator.Settings.InLocked = false;
                SetShapSettingValue("InLoadingReal", newParams.IsRealOrder ? "1" : "0", "实单/非实单");
            }

            // Only ShapeSettingDic entries are gathered here, so this save writes only the four
            // shape flags.
            EntityList<UserParamSetting> list = new EntityList<UserParamSetting>();
            list.AddRange(UIDatacreator.Settings.ShapeSettingDic.Where(p => p.Value.PersistenceStatus != PersistenceStatus.Unchanged).Select(p => p.Value).ToList());
            if (list.Count > 0)
            {
                RepositoryFactory.Save(list);
            }
        }

        /// <summary>
        /// Returns the stored text for a code, or the caller's default when the code has no entry
        /// yet.
        /// </summary>
        private string GetShapSettingValue(string code, string defValue)
        {
            if (UIDatacreator.Settings.ShapeSettingDic.ContainsKey(code))
            {
                return UIDatacreator.Settings.ShapeSettingDic[code].Value;
            }
            return defValue;
        }

        /// <summary>
        /// Gets or creates the MenuConfig entry for a code and stores the flag as "1" or "0". A new
        /// entry is added to MenuConfigDic so that the batch save, which scans that dictionary, can
        /// reach it.
        /// </summary>
        private void SetMenuConfigValue(string code, bool value)
        {
            UserParamSetting setting = null;
            if (UIDatacreator.Settings.MenuConfigDic.ContainsKey(code))
            {
                setting = UIDatacreator.Settings.MenuConfigDic[code];
            }
            else
            {
                setting = new UserParamSetting();
                setting.IdentityId = AppRuntime.IdentityId;
                setting.Code = code;
                setting.Type = UserParamType.MenuConfig;
                setting.Description = "高级计划菜单勾选配置".L10N();
                UIDatacreator.Settings.MenuConfigDic.Add(code, setting);
            }
            setting.Value = value ? "1" : "0";
        }

        /// <summary>
        /// Works the same way as SetMenuConfigValue, but on ResourceGroupConfigDic with the
        /// ResourceGroupConfig type and its own fixed description.
        /// </summary>
        private void SetResourceGroupConfigValue(string code, bool value)
        {
            UserParamSetting setting = null;
            if (UIDatacreator.Settings.ResourceGroupConfigDic.ContainsKey(code))
            {
                setting = UIDatacreator.Settings.ResourceGroupConfigDic[code];
            }
            else
            {
                setting = new UserParamSetting();
                setting.IdentityId = AppRuntime.IdentityId;
                setting.Code = code;
                setting.Type = UserParamType.ResourceGroupConfig;
                setting.Description = "资源组可视配置".L10N();
                UIDatacreator.Settings.ResourceGroupConfigDic.Add(code, setting);
            }
            setting.Value = value ? "1" : "0";
        }

        /// <summary>
        /// The description and type are used only when the entry is created. An existing entry
        /// keeps its original description and type, and only its Value changes.
        /// </summary>
        private void SetShowRangeValue(string code, string value, string description = "", UserParamType type = UserParamType.ShowRange)
        {
            UserParamSetting setting = null;
            if (UIDatacreator.Settings.ShowRangeDic.ContainsKey(code))
            {
                setting = UIDatacreator.Settings.ShowRangeDic[code];
            }
            else
            {
                setting = new UserParamSetting();
                setting.IdentityId = AppRuntime.IdentityId;
                setting.Code = code;
                setting.Type = type;
                setting.Description = description;
                UIDatacreator.Settings.ShowRangeDic.Add(code, setting);
            }
            setting.Value = value;
        }

        /// <summary>
        /// Gets or creates the ShapeSetting entry for a code and overwrites its text value, which
        /// the shape flag methods read back through GetShapSettingValue.
        /// </summary>
        private void SetShapSettingValue(string code, string value, string description = "")
        {
            UserParamSetting setting = null;
            if (UIDatacreator.Settings.ShapeSettingDic.ContainsKey(code))
            {
                setting = UIDatacreator.Settings.ShapeSettingDic[code];
            }
            else
            {
                setting = new UserParamSetting();
                setting.IdentityId = AppRuntime.IdentityId;
                setting.Code = code;
                setting.Type = UserParamType.ShapeSetting;
                setting.Description = description;
                UIDatacreator.Settings.ShapeSettingDic.Add(code, setting);
            }
            setting.Value = value;
        }

        /// <summary>
        /// 判断2个ID集合是否不一致(关注增加部分)
        /// </summary>
        /// <param name="idsA"></param>
        /// <param name="idsB"></param>
        /// <param name="addResourceId">被添加的ID</param>
        /// <returns></returns>
        private bool AreDifferent(string idsA, string idsB, out Dictionary<double, bool> addResourceId)
        {
            // The dictionary maps each differing id to true when it appears only in idsB (added)
            // and to false when it appears only in idsA (removed).
            addResourceId = new Dictionary<double, bool>();
            // When one side is empty, every id on the other side counts as a difference. An empty
            // idsA makes all of idsB additions, and an empty idsB makes all of idsA removals.
            if (idsA.IsNullOrEmpty() || idsB.IsNullOrEmpty())
            {
                if (idsA.IsNullOrEmpty())
                {
                    foreach (var item in idsB.Split(',').Select(p => double.Parse(p)).ToList())
                    {
                        addResourceId.Add(item, true);
                    }
                }
                else
                {
                    foreach (var item in idsA.Split(',').Select(p => double.Parse(p)).ToList())
                    {
                        addResourceId.Add(item, false);
                    }
                }
                return true;
            }
            else
            {
                // Both lists are parsed with double.Parse, so any non-numeric part of the comma
                // list throws FormatException.
                var listA = idsA.Split(',').Select(p => double.Parse(p)).ToList();
                var listB = idsB.Split(',').Select(p => double.Parse(p)).ToList();
                // The loop walks backwards so that RemoveAt does not shift indices still to be
                // visited. Each shared id cancels one occurrence on each side. For example,
                // "1,2,3" against "2,4" leaves listA = [1,3] and listB = [4].
                for (int i = listA.Count - 1; i >= 0; i--)
                {
                    if (listB.Contains(listA[i]))
                    {
                        listB.Remove(listA[i]);
                        listA.RemoveAt(i);
                    }
                }
                // Equal multisets leave both lists empty, and that is the only way to get false.
                if (listA.Count == 0 && listB.Count == 0)
                {
                    return false;
                }
                else
                {
                    // For the example above this yields {3:false, 1:false, 4:true}. A repeated id
                    // that survives the cancelling makes Dictionary.Add throw ArgumentException.
                    foreach (var item in listA)
                    {
                        addResourceId.Add(item, false);
                    }
                    foreach (var item in listB)
                    {
                        addResourceId.Add(item, true);
                    }
                    return true;
                }

            }
        }

        public virtual EntityList<ResourceGroup> GetResourceGroups()
        {
            var eagerLoadOptions = new EagerLoadOptions();
            // Returns every resource group with view properties eager-loaded. GetProcessTechTypes
            // follows the same pattern.
            return this.Query<ResourceGroup>().ToList(null, eagerLoadOptions.LoadWithViewProperty());
        }

        public virtual EntityList<ProcessTechType> GetProcessTechTypes()
        {
            var eagerLoadOptions = new EagerLoadOptions();
            return this.Query<ProcessTechType>().ToList(null, eagerLoadOptions.LoadWithViewProperty());
        }


        public virtual EntityList<CYVIVO.APS.AdvancePlan.AssignProjects.AssignProject> GetAssignProjects()
        {
            return this.Query<CYVIVO.APS.AdvancePlan.AssignProjects.AssignProject>().ToList();
        }
        #endregion


        #region LoadingPlan

        public virtual HeaderAndData FetchAPData()
        {
            HeaderAndData result = new HeaderAndData();
            // A fresh creator is loaded with the web data set. Sections are the date columns, and
            // each pillar container row becomes one grid row.
            UIDatacreator = new UIDataCreator();

            UIDataCreatorLoader dataLoader = new UIDataCreatorLoader(UIDatacreator);
            dataLoader.LoadUIData_Web();

            List<DateCycle> sections = UIDatacreator.GenerateSections();
            List<PillarContainerRow> pillarContainerRows = UIDatacreator.GeneratePillarContainerRow(sections);
            // With no rows, the result goes back empty, with no header names at all.
            if (pillarContainerRows.Count <= 0)
            {
                return result;
            }

            // A two-part row header means resource groups are hidden (factory and process type
            // only). Otherwise a resource-group column sits between them.
            if (pillarContainerRows.First().RowHeader.Count == 2)
            {
                result.HeaderNames = new List<string> { "工厂", "制程类型" };
            }
            else
            {
                result.HeaderNames = new List<string> { "工厂", "资源组", "制程类型" };
            }

            // After the row-header columns comes a label column for the four statistic names, then
            // one column per section, headed by its start date.
            result.HeaderNames.Add("项目");
            foreach (DateCycle item in sections)
            {
                result.HeaderNames.Add(item.From.ToShortDateString());
            }
            foreach (PillarContainerRow item in pillarContainerRows)
            {
                DataRow dataRow = new DataRow();
                List<ChildRow> childRows = new List<ChildRow>();
                // Each grid row expands into four child rows: capacity, load, remaining and load
                // rate. Each child row's first cell holds its label.
                List<string> statsDataNames = new List<string> { "产能", "负载", "剩余", "负荷率" };
                for (int i = 0; i < 4; i++)
                {
                    childRows.Add(new ChildRow());
                    childRows[i].DynamicData.Add(statsDataNames[i]);
                }
                if (item.Items.Count > 0)
                {
                    // Each child of the row adds one column to all four child rows at once. A row
                    // with no children keeps only its label cells.
                    item.Items.ForEach(c =>
                    {
                        // Starts as four empty strings, so a pillar type that never appears leaves
                        // its slot empty.
                        var datas = new List<string> { string.Empty, string.Empty, string.Empty, string.Empty };
                        if (c.Items.Count > 0)
                        {
                            c.Items.ForEach(p =>
                            {
                                if (p.PillarType == PillarType.PlannedCapacity)
                                {
                                    // Capacity and load are rounded to two decimals before they
                                    // are turned into text. Other pillar types are ignored.
                                    datas[0] = Math.Round(p.TotalValue, 2).ToString();
                                }
                                else if (p.PillarType == PillarType.LoadingValue)
                                {
                                    datas[1] = Math.Round(p.TotalValue, 2).ToString();
                                }
                            });
                        }

                        // The derived values are computed from the rounded text. For example,
                        // capacity 100 and load 85.5 give remaining 14.5 and rate 85.5%. The
                        // remaining value itself is not rounded again.
                        double capa = double.Parse(datas[0]);
                        double load = double.Parse(datas[1]);
                        datas[2] = (capa - load).ToString();
                        datas[3] = Math.Round(load / capa * 100, 2).ToString() + "%";
                        // With zero capacity the division yields infinity or NaN, so the rate cell
                        // is blanked instead.
                        if (capa == 0)
                        {
                            datas[3] = string.Empty;
                        }

                        // Writes one cell into each of the four child rows, keeping them the same
                        // length.
                        AddColumnData(childRows, datas);

                    });
                }

                dataRow.ChildRows.AddRange(childRows);

                // The row's header values are passed through as they stand and line up with the
                // leading header columns chosen above.
                dataRow.HeaderData = item.RowHeader;
                result.DataRows.Add(dataRow);
            }

            return result;
        }

        private void AddColumnData(List<ChildRow> childRows, List<string> datas)
        {
            // Does nothing unless there are exactly four child rows and four values, so a
            // mismatched call adds no partial column.
            if (childRows.Count != 4 || datas.Count != 4)
            {
                return;
            }
            for (int j = 0; j < 4; j++)
            {
                childRows[j].DynamicData.Add(datas[j]);
            }

        }


        #endregion


        #region 

        public virtual List<OrderPlan> FetchAssignedOrders(AssignedOrderQueryViewModel criteria)
        {
            // A null criteria gives an empty list without touching OrderPlanList or loading any
            // data.
            if (criteria == null) return new List<OrderPlan>();

            if (criteria != null)
            {
                // Only non-empty text criteria and non-null status or date bounds are copied, so
                // unset fields keep the query's own defaults and add no filter.
                OrderPlanQuery query = new OrderPlanQuery();
                if (criteria.ProductOrderCode.IsNotEmpty())
                {
                    query.ProductOrderCode = criteria.ProductOrderCode;
                }
                if (criteria.ItemCode.IsNotEmpty())
                {
                    query.ItemCode = criteria.ItemCode;
                }
                if (criteria.SaleOrderCode.IsNotEmpty())
                {
                    query.SaleNo = criteria.SaleOrderCode;
                }
                if (criteria.ProductModelCodeOrName.IsNotEmpty())
                {
                    query.ProductModel = criteria.ProductModelCodeOrName;
                }

                if (criteria.ReviewStatus != null)
                {
                    query.ReviewStatus = criteria.ReviewStatus;
                }
                if (criteria.CustomerCodeOrName.IsNotEmpty())
                {
                    query.Customer = criteria.CustomerCodeOrName;
                }
                if (criteria.TopOrder.IsNotEmpty())
                {
                    query.TopOrderCode = criteria.TopOrder;
                }
                if (criteria.RequireDelivery != null)
                {
                    if (criteria.RequireDelivery.BeginValue != null)
                    {
                        query.RequireDeliveryStart = (DateTime)criteria.RequireDelivery.BeginValue;
                    }
                    if (criteria.RequireDelivery.EndValue != null)
                    {
                        query.RequireDeliveryEnd = (DateTime)criteria.RequireDelivery.EndValue;
                    }
                }
                if (criteria.PromiseDelivery != null)
                {
                    if (criteria.PromiseDelivery.BeginValue != null)
                    {
                        query.PromiseDeliveryStart = (DateTime)criteria.PromiseDelivery.BeginValue;
                    }
                    if (criteria.PromiseDelivery.EndValue != null)
                    {
                        query.PromiseDeliveryEnd = (DateTime)criteria.PromiseDelivery.EndValue;
                    }
                }

                // Loads data only when no creator exists yet. A creator left by an earlier call on
                // this instance is reused as it is.
                if (UIDatacreator == null)
                {
                    UIDatacreator = new UIDataCreator();
                    UIDataCreatorLoader dataLoader = new UIDataCreatorLoader(UIDatacreator);
                    dataLoader.LoadUIData_Web();
                }
                SearchOrderPlans(query);
            }
            // LINQ's OrderBy is stable, so the final order is by NodeNumber, and ties keep the
            // delivery-date-then-code order from the first sort.
            return OrderPlanList.OrderBy(p => p.RequireDelivery).ThenBy(p => p.Code).ToList().OrderBy(x => x.NodeNumber).ToList();
        }

        private void SearchOrderPlans(OrderPlanQuery orderPlanQuery)
        {
            List<APLoadingData> loadingDatas = new List<APLoadingData>();
            // Plan records and production order records are searched together as one list.
            loadingDatas.AddRange(UIDatacreator.LoadingPool.DicPlanData.Values);
            loadingDatas.AddRange(UIDatacreator.LoadingPool.DicPoData.Values);

            List<double?> resourceGroupIds = UIDatacreator.FaPool.GetVisibleResourceGroupId();
            List<double> factoryIds = UIDatacreator.FaPool.GetVisibleFactoryId();
            // Records outside the visible factories and resource groups are removed first. The
            // group list is nullable, so a record with a null group passes only if that list
            // itself holds null.
            var searchDataList = loadingDatas.Where(p => factoryIds.Contains(p.FacotryId) && resourceGroupIds.Contains(p.ResourceGroupId));

            // The filters build a deferred query. Nothing runs until the Distinct().ToList()
            // below, and by then every filter has been stacked.
            searchDataList = ObscureSearchOrderPlans(searchDataList, orderPlanQuery);


            if (orderPlanQuery.RequireDeliveryStart != null)
            {
                searchDataList = searchDataList.Where(p => p.RequireDelivery >= orderPlanQuery.RequireDeliveryStart);
            }
            if (orderPlanQuery.RequireDeliveryEnd != null)
            {
                searchDataList = searchDataList.Where(p => p.RequireDelivery <= orderPlanQuery.RequireDeliveryEnd);
            }
            if (orderPlanQuery.PromiseDeliveryStart != null)
            {
                searchDataList = searchDataList.Where(p => p.PromiseDelivery >= orderPlanQuery.PromiseDeliveryStart);
            }
            if (orderPlanQuery.PromiseDeliveryEnd != null)
            {
                searchDataList = searchDataList.Where(p => p.PromiseDelivery <= orderPlanQuery.PromiseDeliveryEnd);
            }

            // Only product order ids are kept. A match on any single record selects the whole
            // order.
            List<double> productOrderIds = searchDataList.Select(p => p.ProductOrderId).Distinct().ToList();

            // MappingOrderPlans reloads every record of the chosen orders, so process steps that
            // failed the filters still appear under their order.
            MappingOrderPlans(productOrderIds);
        }

        protected virtual bool IsFuzzySearch(string keyword)
        {
            // A leading or trailing % marks a substring search. For example, "%ABC" is fuzzy,
            // while "A%B" is not and is compared literally.
            if (keyword.IsNotEmpty() && (keyword.StartsWith("%") || keyword.EndsWith("%")))
            {
                return true;
            }
            return false;
        }

        protected virtual IEnumerable<APLoadingData> ObscureSearchOrderPlans(IEnumerable<APLoadingData> searchDataList, OrderPlanQuery orderPlanQuery)
        {
            if (!string.IsNullOrEmpty(orderPlanQuery.ProductOrderCode))
            {
                if (IsFuzzySearch(orderPlanQuery.ProductOrderCode))
                {
                    // The trimmed keyword is written back into the query object. The deferred
                    // lambdas read that property when enumerated, so they see the trimmed value,
                    // and the caller's query is changed too.
                    orderPlanQuery.ProductOrderCode = orderPlanQuery.ProductOrderCode.Trim('%');
                    searchDataList = searchDataList.Where(p => p.ProductOrderCode.Contains(orderPlanQuery.ProductOrderCode));
                }
                else
                {
                    searchDataList = searchDataList.Where(p => p.ProductOrderCode == orderPlanQuery.ProductOrderCode);
                }
            }
            if (!string.IsNullOrEmpty(orderPlanQuery.SaleNo))
            {
                if (IsFuzzySearch(orderPlanQuery.SaleNo))
                {
                    orderPlanQuery.SaleNo = orderPlanQuery.SaleNo.Trim('%');
                    searchDataList = searchDataList.Where(p => p.SaleNo.IsNotEmpty() && p.SaleNo.Contains(orderPlanQuery.SaleNo));
                }
                else
                {
                    searchDataList = searchDataList.Where(p => p.SaleNo.IsNotEmpty() && p.SaleNo.Contains(orderPlanQuery.SaleNo));
                }
            }

            if (!string.IsNullOrEmpty(orderPlanQuery.ItemCode))
            {
                if (IsFuzzySearch(orderPlanQuery.ItemCode))
                {
                    orderPlanQuery.ItemCode = orderPlanQuery.ItemCode.Trim('%');
                    // A fuzzy item keyword matches item codes or names. The resulting ids go into
                    // a dictionary for fast lookup, and a record passes when either its order item
                    // or its process item is among them.
                    List<double> itemIds = UIDatacreator.DicSimpleItemInfo.Values.Where(p => p.ItemCode.Contains(orderPlanQuery.ItemCode)
                    || p.ItemName.Contains(orderPlanQuery.ItemCode)).Select(p => p.ItemId).Distinct().ToList();
                    var dicItemIds = itemIds.ToDictionary(p => p, p => p);
                    searchDataList = searchDataList.Where(p => dicItemIds.ContainsKey(p.ItemId) || (p.ProcessItemId != null && dicItemIds.ContainsKey(p.ProcessItemId.Value)));
                }
                else
                {
                    // An exact search takes only the first matching item. When nothing matches,
                    // FirstOrDefault gives 0, and only records whose item id is 0 pass.
                    double searchItemId = UIDatacreator.DicSimpleItemInfo.Values.Where(p => p.ItemCode == orderPlanQuery.ItemCode
                      || p.ItemName == orderPlanQuery.ItemCode).Select(p => p.ItemId).FirstOrDefault();
                    searchDataList = searchDataList.Where(p => p.ItemId == searchItemId || (p.ProcessItemId != null && p.ProcessItemId.Value == searchItemId));
                }
            }
            if (orderPlanQuery.ReviewStatus.HasValue)
            {
                searchDataList = searchDataList.Where(p => p.ReviewStatus == orderPlanQuery.ReviewStatus);
            }
            if (!string.IsNullOrEmpty(orderPlanQuery.ProductModel))
            {
                List<double?> productModelIds = new List<double?>();
                if (IsFuzzySearch(orderPlanQuery.ProductModel))
                {
                    orderPlanQuery.ProductModel = orderPlanQuery.ProductModel.Trim('%');
                    productModelIds.AddRange(UIDatacreator.DicProductModel.Values.Where(p => p.Code.Contains(orderPlanQuery.ProductModel)
                    || p.Name.Contains(orderPlanQuery.ProductModel)).Select(p => (double?)p.Id).Distinct().ToList());
                }
                else
                {
                    productModelIds.AddRange(UIDatacreator.DicProductModel.Values.Where(p => p.Code == orderPlanQuery.ProductModel || p.Name == orderPlanQuery.ProductModel).Select(p => (double?)p.Id).Distinct().ToList());
                }
                // A record passes when either its process model or its order model is among the
                // matched model ids. An empty match list removes every record.
                searchDataList = searchDataList.Where(p => productModelIds.Contains(p.ProcessModelId) || productModelIds.Contains(p.ModelId));
            }

            if (!string.IsNullOrEmpty(orderPlanQuery.Customer))
            {
                List<double?> customerIds = new List<double?>();
                if (IsFuzzySearch(orderPlanQuery.Customer))
                {
                    orderPlanQuery.Customer = orderPlanQuery.Customer.Trim('%');
                    customerIds.AddRange(UIDatacreator.DicCustomer.Values.Where(p => p.Code.Contains(orderPlanQuery.Customer)
                    || p.Name.Contains(orderPlanQuery.Customer)).Select(p => (double?)p.Id).Distinct().ToList());
                }
                else
                {
                    customerIds.AddRange(UIDatacreator.DicCustomer.Values.Where(p => p.Code == orderPlanQuery.Customer || p.Name == orderPlanQuery.Customer).Select(p => (double?)p.Id).Distinct().ToList());
                }

                // Customer ids are nullable on both sides, so a record with no customer is kept
                // only if the matched list contains null.
                searchDataList = searchDataList.Where(p => customerIds.Contains(p.CustomerId));
            }
            if (!string.IsNullOrEmpty(orderPlanQuery.TopOrderCode))
            {
                if (IsFuzzySearch(orderPlanQuery.TopOrderCode))
                {
                    orderPlanQuery.TopOrderCode = orderPlanQuery.TopOrderCode.Trim('%');
                    searchDataList = searchDataList.Where(p => p.TopOrderCode.Contains(orderPlanQuery.TopOrderCode));
                }
                else
                {
                    searchDataList = searchDataList.Where(p => p.TopOrderCode == orderPlanQuery.TopOrderCode);
                }
            }
            // Returns the still-unevaluated query with every supplied criterion stacked on it.
            return searchDataList;
        }

        /// <summary>
        /// 关联数据
        /// </summary>
        protected virtual void MappingOrderPlans(List<double> productOrderIds)
        {
            // Creating or clearing the list here guarantees AssignOrderPlans sees a non-null
            // OrderPlanList, so it takes the branch that builds the plans.
            if (OrderPlanList == null) OrderPlanList = new List<OrderPlan>(); else OrderPlanList.Clear();

            List<APLoadingData> loadingDatas = new List<APLoadingData>();
            loadingDatas.AddRange(UIDatacreator.LoadingPool.DicPlanData.Values);
            loadingDatas.AddRange(UIDatacreator.LoadingPool.DicPoData.Values);
            // Selects every plan or PO record of the given orders, without the visibility or
            // keyword filters used to pick them.
            List<APLoadingData> searchDataList = loadingDatas.Where(p => productOrderIds.Contains(p.ProductOrderId)).ToList();
            AssignOrderPlans(searchDataList);
        }



        protected virtual void AssignOrderPlans(List<APLoadingData> orderList, bool isAppend = false)
        {
            if (OrderPlanList == null)
            {
                OrderPlanList = new List<OrderPlan>();
            }
            else
            {
                // Unless isAppend is set, the old plans are discarded before the rebuild. With
                // isAppend, the new plans are added after the existing ones.
                if (!isAppend && OrderPlanList != null) OrderPlanList.Clear();

                List<OrderPlan> orderPlans = new List<OrderPlan>();
                // One tree is built per product order. The first record of each group supplies the
                // parent's order-level fields.
                List<IGrouping<double, APLoadingData>> productOrderGroups = orderList.GroupBy(p => p.ProductOrderId).ToList();
                foreach (var productOrderGroup in productOrderGroups)
                {
                    // The parent is added before its children, so the flat list reads parent, then
                    // its process steps, for each order in turn.
                    OrderPlan poOrderPlan = CreatePoOrderPlan(productOrderGroup.First());
                    orderPlans.Add(poOrderPlan);
                    List<OrderPlan> ptOrderPlans = new List<OrderPlan>();
                    foreach (var apLoadingData in productOrderGroup)
                    {
                        List<OrderPlan> ptList = CreatePTOrderPlan(apLoadingData, poOrderPlan);
                        ptOrderPlans.AddRange(ptList);
                    }

                    // A parent counts as changed when any child's OperateType is not Unchanged.
                    if (ptOrderPlans.Any(p => p.OperateType != OperateType.Unchanged)) poOrderPlan.MarkChanged();
                    if (ptOrderPlans.Count > 0)
                    {
                        // The parent's suggested window spans its children: the earliest
                        // CalStartDate to the latest CalEndDate. With no children, the values
                        // copied from the record stay.
                        poOrderPlan.SuggestStart = ptOrderPlans.Min(p => p.CalStartDate);
                        poOrderPlan.SuggestEnd = ptOrderPlans.Max(p => p.CalEndDate);
                    }

                    // A parent counts as scheduled only if every child is. All returns true for an
                    // order with no children.
                    poOrderPlan.IsScheduling = ptOrderPlans.All(p => p.IsScheduling);
                    orderPlans.AddRange(ptOrderPlans);
                }
                OrderPlanRel planRel = new OrderPlanRel(orderPlans);
                planRel.GenerateRel();

                // The plans are added only after OrderPlanRel has processed the complete list for
                // this call.
                OrderPlanList.AddRange(orderPlans);
            }
        }

        private OrderPlan CreatePoOrderPlan(APLoadingData apLoadingData)
        {
            Dictionary<double, string> factoryNameDic = UIDatacreator.FaPool.GetFactoryNameDic();
            SimpleCustomerViewModel customer = null;
            ProductModel productModel = null;

            OrderPlan result = new OrderPlan();
            result.SetOperateType(apLoadingData);

            // The parent plan describes the whole product order, so OrderId and Code come from the
            // product order, and the process-tech fields are zeroed below.
            result.ProductOrderId = apLoadingData.ProductOrderId;
            result.OrderPlanType = OrderPlanType.ProductOrder;
            result.CustomerName = "";
            result.CustomerId = apLoadingData.CustomerId.GetValueOrDefault();
            result.AppointFactoryId = apLoadingData.AppointFactoryId;
            result.ArrivalDate = apLoadingData.ArrivalDate;
            result.ItemId = apLoadingData.ItemId;

            if ((apLoadingData.CustomerId != null) && (UIDatacreator.DicCustomer.TryGetValue(apLoadingData.CustomerId.Value, out customer) == true) && (customer != null))
            {
                result.CustomerName = customer.Name;
            }
            result.NodeNumber = apLoadingData.NodeNumber;
            result.FacotryName = "";
            result.FacotryId = apLoadingData.FacotryId;
            if (factoryNameDic.ContainsKey(apLoadingData.FacotryId)) result.FacotryName = factoryNameDic[apLoadingData.FacotryId];
            result.ProductOrderState = (ProductOrderState)(apLoadingData.OrderState);
            result.SaleNo = apLoadingData.SaleNo;
            result.RequireDelivery = apLoadingData.RequireDelivery;
            // PromiseDelivery is taken from the calculated end date and keeps its default when no
            // end date is known.
            if (apLoadingData.CalEndDate.HasValue) result.PromiseDelivery = apLoadingData.CalEndDate.Value;

            result.Priority = apLoadingData.Priority;

            result.ReviewStatus = apLoadingData.ReviewStatus;
            result.RealStatus = apLoadingData.RealStatus;
            result.IsScheduling = apLoadingData.IsScheduling;
            result.IsLocked = apLoadingData.IsLocked;

            result.OrderId = apLoadingData.ProductOrderId;
            result.Code = apLoadingData.ProductOrderCode;

            SimpleItemInfo simpleItemInfo = null;
            if (UIDatacreator.DicSimpleItemInfo.TryGetValue(apLoadingData.ItemId, out simpleItemInfo))
            {
                result.ItemCode = simpleItemInfo.ItemCode;
                result.ItemName = simpleItemInfo.ItemName;
            }

            result.ProductModelId = apLoadingData.ModelId;
            result.ProductModel = "";


            if ((apLoadingData.ModelId.HasValue) && (UIDatacreator.DicProductModel.TryGetValue(apLoadingData.ModelId.Value, out productModel) == true) && (productModel != null)) result.ProductModel = productModel.Name;
            result.Qty = apLoadingData.Qty;

            result.ProcessTechTypeId = 0;
            result.ProcessTechTypeName = "";
            result.ProcessTechId = 0;

            result.ProcessTechOrderState = (ProcessTechOrderState)(apLoadingData.ProcessOrderState);
            result.SuggestStart = apLoadingData.SuggestStart;
            result.SuggestEnd = apLoadingData.SuggestEnd;
            result.RawMaterialDate = apLoadingData.RawMaterialDate;
            result.AssignBasis = apLoadingData.AssignBasis;

            result.TopOrderId = apLoadingData.TopOrderId;
            result.TopOrderCode = apLoadingData.TopOrderCode;

            // The parent gets fresh GUIDs for ID and LoadingDataId because it stands for no single
            // record. A ParentID of "-1" marks it as a root.
            result.LoadingDataId = Guid.NewGuid().ToString();
            result.ID = Guid.NewGuid().ToString();
            result.ParentID = "-1";

            return result;
        }

        private List<OrderPlan> CreatePTOrderPlan(APLoadingData apLoadingData, OrderPlan parentOrder)
        {
            OrderPlan result = null;
            Dictionary<double, string> resourceNameDic = UIDatacreator.FaPool.GetResourceGroupNameDic();

            List<OrderPlan> resultList = new List<OrderPlan>();
            //判断是否关键工序
            if (apLoadingData.IsBottleneck)
            {
                //如果PlanLoadingDetail中有数据，则使用
                if (apLoadingData.LoadingDetails != null && apLoadingData.LoadingDetails.Count > 0)
                {
                    // Detail rows are the first choice. Each resource group becomes its own step
                    // plan. For example, group 7 details dated the 3rd and 5th with amounts 10 and
                    // 20 give one plan running from the 3rd to the 5th with quantity 30.
                    var loadingDetailGroup = apLoadingData.LoadingDetails.GroupBy(p => p.ResourceGroupId).ToList();
                    foreach (var detailGroup in loadingDetailGroup)
                    {
                        result = APLoadingDataToPTOrderPlan(apLoadingData);
                        result.ResourceGroupId = detailGroup.Key;
                        if (resourceNameDic.ContainsKey(result.ResourceGroupId)) result.ResourceGroupName = resourceNameDic[result.ResourceGroupId];
                        result.SuggestStart = detailGroup.Min(p => p.LoadingDate);
                        result.SuggestEnd = detailGroup.Max(p => p.LoadingDate);
                        result.Qty = detailGroup.Sum(p => p.PlanAmount);
                        result.ParentID = parentOrder == null ? "-1" : parentOrder.ID;
                        resultList.Add(result);
                    }
                }
                //如果InitLoadingDetail中有数据，则使用
                else if (apLoadingData.InitLoadingDetail != null && apLoadingData.InitLoadingDetail.Count > 0)
                {
                    // Initial details are the second choice. They are still split by resource
                    // group and summed, but the dates come from the process-level suggestions.
                    var initLoadingDetailGroup = apLoadingData.InitLoadingDetail.GroupBy(p => p.ResourceGroupID).ToList();
                    foreach (var detailGroup in initLoadingDetailGroup)
                    {
                        result = APLoadingDataToPTOrderPlan(apLoadingData);
                        result.ResourceGroupId = detailGroup.Key;
                        if (resourceNameDic.ContainsKey(result.ResourceGroupId)) result.ResourceGroupName = resourceNameDic[result.ResourceGroupId];
                        result.SuggestStart = apLoadingData.ProcessSuggestStart;
                        result.SuggestEnd = apLoadingData.ProcessSuggestEnd;
                        result.Qty = detailGroup.Sum(p => p.PlanAmount);
                        result.ParentID = parentOrder == null ? "-1" : parentOrder.ID;
                        resultList.Add(result);
                    }
                }
                //最后使用PlanLoadingTask表 这里仅为计算工序1级来源于PT
                else
                {
                    // With no detail rows, the record yields one plan. A null resource group
                    // becomes 0 here rather than throwing.
                    result = APLoadingDataToPTOrderPlan(apLoadingData);
                    result.ResourceGroupId = apLoadingData.ResourceGroupId.GetValueOrDefault();
                    if (resourceNameDic.ContainsKey(result.ResourceGroupId)) result.ResourceGroupName = resourceNameDic[result.ResourceGroupId];
                    result.SuggestStart = apLoadingData.ProcessSuggestStart;
                    result.SuggestEnd = apLoadingData.ProcessSuggestEnd;
                    result.Qty = apLoadingData.Amount;
                    result.ParentID = parentOrder == null ? "-1" : parentOrder.ID;
                    resultList.Add(result);
                }
            }
            else
            {
                result = APLoadingDataToPTOrderPlan(apLoadingData);
                // A non-bottleneck step requires a resource group: Nullable.Value throws
                // InvalidOperationException when ResourceGroupId is null. Suggested dates are
                // overwritten only when present.
                result.ResourceGroupId = apLoadingData.ResourceGroupId.Value;
                if (resourceNameDic.ContainsKey(result.ResourceGroupId)) result.ResourceGroupName = resourceNameDic[result.ResourceGroupId];
                if (apLoadingData.ProcessSuggestStart.HasValue) result.SuggestStart = apLoadingData.ProcessSuggestStart.Value;
                if (apLoadingData.ProcessSuggestEnd.HasValue) result.SuggestEnd = apLoadingData.ProcessSuggestEnd.Value;
                result.Qty = apLoadingData.Amount;
                result.ParentID = parentOrder == null ? "-1" : parentOrder.ID;
                resultList.Add(result);
            }
            return resultList;
        }

        /// <summary>
        /// Builds the common part of a step plan. The caller fills in resource group, dates,
        /// quantity and ParentID.
        /// </summary>
        private OrderPlan APLoadingDataToPTOrderPlan(APLoadingData apLoadingData)
        {
            Dictionary<double, string> factoryNameDic = UIDatacreator.FaPool.GetFactoryNameDic();
            ProcessTechType processTechType = null;
            SimpleCustomerViewModel customer = null;
            ProductModel productModel = null;

            OrderPlan result = new OrderPlan();
            result.SetOperateType(apLoadingData);
            result.ProductOrderId = apLoadingData.ProductOrderId;
            result.OrderPlanType = OrderPlanType.ProcessTech;
            result.CustomerName = "";
            result.CustomerId = apLoadingData.CustomerId.GetValueOrDefault();
            result.AppointFactoryId = apLoadingData.AppointFactoryId;
            result.ArrivalDate = apLoadingData.ArrivalDate;
            result.ItemId = apLoadingData.ItemId;

            if ((apLoadingData.CustomerId != null) && (UIDatacreator.DicCustomer.TryGetValue(apLoadingData.CustomerId.Value, out customer) == true) && (customer != null))
            {
                result.CustomerName = customer.Name;
            }
            result.NodeNumber = apLoadingData.NodeNumber;
            result.FacotryName = "";
            result.FacotryId = apLoadingData.FacotryId;
            if (factoryNameDic.ContainsKey(apLoadingData.FacotryId)) result.FacotryName = factoryNameDic[apLoadingData.FacotryId];
            result.ProductOrderState = (ProductOrderState)(apLoadingData.OrderState);
            result.SaleNo = apLoadingData.SaleNo;
            result.RequireDelivery = apLoadingData.RequireDelivery;
            if (apLoadingData.CalEndDate.HasValue) result.PromiseDelivery = apLoadingData.CalEndDate.Value;

            result.Priority = apLoadingData.Priority;

            result.ReviewStatus = apLoadingData.ReviewStatus;
            result.RealStatus = apLoadingData.RealStatus;
            result.IsScheduling = apLoadingData.IsScheduling;
            result.IsLocked = apLoadingData.IsLocked;

            // A step plan points at the process-tech order, while the parent uses the product
            // order.
            result.OrderId = apLoadingData.ProcessTechOrderId;
            result.Code = apLoadingData.ProcessTechOrderCode;

            SimpleItemInfo simpleItemInfo = null;
            // Item and model come from the process-level fields, so a step can show a different
            // item than its order.
            if ((apLoadingData.ProcessItemId.HasValue == true) && (UIDatacreator.DicSimpleItemInfo.TryGetValue(apLoadingData.ProcessItemId.Value, out simpleItemInfo) == true))
            {
                result.ItemCode = simpleItemInfo.ItemCode;
                result.ItemName = simpleItemInfo.ItemName;
            }

            result.ProductModelId = apLoadingData.ProcessModelId;
            result.ProductModel = "";
            if ((apLoadingData.ProcessModelId.HasValue) && (UIDatacreator.DicProductModel.TryGetValue(apLoadingData.ProcessModelId.Value, out productModel) == true) && (productModel != null)) result.ProductModel = productModel.Name;
            result.Qty = apLoadingData.Amount;

            // A process tech type that cannot be found leaves the name empty while keeping the id.
            result.ProcessTechTypeId = apLoadingData.ProcessTechTypeId;
            result.ProcessTechTypeName = "";
            if (UIDatacreator.DicProcessTechType.TryGetValue(apLoadingData.ProcessTechTypeId, out processTechType) == true && processTechType != null) result.ProcessTechTypeName = processTechType.Name;
            result.ProcessTechId = apLoadingData.ProcessTechId;

            result.ProcessTechOrderState = (ProcessTechOrderState)(apLoadingData.ProcessOrderState);
            result.StartDate = apLoadingData.Start;
            result.EndDate = apLoadingData.End;
            result.RawMaterialDate = apLoadingData.ProcessRawMaterialDate;
            result.AssignBasis = string.Empty;

            result.TopOrderId = apLoadingData.TopOrderId;
            // TopOrderCode and AssignBasis are left empty on steps, and only TopOrderId is carried
            // over.
            result.TopOrderCode = string.Empty;

            result.NextProcessTechOrderId = apLoadingData.NextProcessTechOrderId;
            result.ProductRelation = apLoadingData.ProductRelation;
            result.CruxCompleteDate = apLoadingData.CruxCompleteDate;
            // A scheduled step uses its assigned resource, or 0 when none is recorded. An
            // unscheduled step gets the default facility for its type and factory, or keeps the
            // default ResId when no such facility exists.
            if (result.IsScheduling) result.ResId = apLoadingData.ResID.GetValueOrDefault();
            else
            {
                Facility defaultFacility = UIDatacreator.FaPool.GetDefaultFacility(result.ProcessTechTypeId, result.FacotryId);
                if (defaultFacility != null) result.ResId = defaultFacility.ID;
            }
            // LoadingDataId links the plan back to its source record, while ID is a new GUID. That
            // lets one record that was split by resource group yield several distinct plans.
            result.LoadingDataId = apLoadingData.ID.ToString();
            result.ID = Guid.NewGuid().ToString();
            return result;
        }


        #endregion
    }
}
