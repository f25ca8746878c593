/*
 * Keeps one identity's scheduler preferences as UserParamSetting entities in seven in-memory
 * dictionaries keyed by Code, one per UserParamType category, and exposes them as typed properties
 * and query methods. Load fetches every category in a single controller call and passes the same
 * list to each Load*Dic method, which keeps only entries of its own type. Getters parse the stored
 * Value text, or fall back to a hard-coded default when the code is absent. Setters reuse the
 * loaded entity or create a new one stamped with AppRuntime.IdentityId, so nothing reaches storage
 * until the matching Save method hands the non-Unchanged entries to RepositoryFactory.Save. Reset
 * methods delete the stored rows and empty the dictionary so defaults apply again, and
 * ClearMemoryData nulls every collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.APS.Common.UserParamSettings;
using CYVIVO.Services;
using System.ComponentModel;
using System.Drawing;


namespace CYVIVO.APS.Common.Schedulings
{
    public class GanttSetting
    {
        /// <summary>
        /// Default text colour used by the four plan font getters (normal, delayed, hard delayed
        /// and early) when no value is stored for them.
        /// </summary>
        private const string COLOR = "#000000";//黑色


        public const string AnnotationLabel = "批注";
        /// <summary>
        /// 内容
        /// </summary>
        public const string ContentLabel = "内容";
        /// <summary>
        /// 日历头中 每天的天宽
        /// </summary>
        public Int32 GanttDayWidth { get; private set; } = 24;
        /// <summary>
        /// 是否显示任务
        /// </summary>
        public Boolean IsShowTask { get; set; } = true;

        #region 字典集合 
        /// <summary>
        /// SHOWRANGE entries behind the height, zoom, date offset and header grouping properties;
        /// filled by LoadShowRangeDic and written only through SetShowRangeValue.
        /// </summary>
        Dictionary<String, UserParamSetting> ShowRangeDic = new Dictionary<String, UserParamSetting>();
        /// <summary>
        /// HIGHLIGHT entries. Unlike the other categories they are handed out as the live
        /// dictionary and edited through AddHighlightConfig, DelHighlightConfig and
        /// SaveHighlightConfig, with no save or reset method for them here.
        /// </summary>
        Dictionary<String, UserParamSetting> HighlightConfigDic = new Dictionary<String, UserParamSetting>();
        /// <summary>
        /// MENUCONFIG entries whose Value is "1" or "0" and whose Code ends in a "(type)" suffix
        /// that GetMenuConfigProperty filters on.
        /// </summary>
        Dictionary<String, UserParamSetting> MenukConfigDic = new Dictionary<String, UserParamSetting>();
        /// <summary>
        /// RULEPARAM entries behind the grouping rule properties, with the same load, get, set,
        /// save and reset cycle as the display range.
        /// </summary>
        Dictionary<String, UserParamSetting> RuleParamDic = new Dictionary<String, UserParamSetting>();
        /// <summary>
        /// SHAPESETTING entries behind the colour, font, flag and interval properties of the board.
        /// </summary>
        Dictionary<String, UserParamSetting> ShapeSettingDic = new Dictionary<String, UserParamSetting>();
        /// <summary>
        /// TASKCONFIG entries whose Value is the integer text of a ShowTaskType.
        /// </summary>
        Dictionary<String, UserParamSetting> TaskConfigDic = new Dictionary<String, UserParamSetting>();
        /// <summary>
        /// Cache of ProductionTask properties built by GetTaskHightLightProperty; it is set to null
        /// whenever a single highlight value is set, so the next call rebuilds it from the
        /// dictionary below.
        /// </summary>
        List<PropertyInfo> HightLightPropertys = new List<PropertyInfo>();
        /// <summary>
        /// TASKHIGHTLIGHT entries, stored as "True"/"False" text rather than the "1"/"0" used by
        /// the menu, rule and shape flags.
        /// </summary>
        Dictionary<String, UserParamSetting> TaskHightLightDic = new Dictionary<String, UserParamSetting>();
        #endregion
        public GanttSetting()
        {
            // Going through the setter stores a "ZoomTimes" entry and computes GanttDayWidth. Load
            // later clears ShowRangeDic and drops that entry, but GanttDayWidth keeps the value
            // computed here until ZoomTimes is assigned again, because the getter never
            // recalculates it.
            ZoomTimes = 1;//缩放倍数默认1倍
        }
        #region GanttSetting_ShowRange
        /// <summary>
        /// 预留显示产能的高度
        /// </summary> 
        [DefaultValue(30)]
        public int GanttLoaingBlockHeight
        {
            get
            {
                // int.Parse throws a FormatException if the stored text is not an integer. With no
                // stored entry the default "60" is returned, not the 30 named in the DefaultValue
                // attribute.
                return int.Parse(GetShowRangeValue("GanttLoaingBlockHeight", "60"));
            }
            set
            {
                // Raises small values to the minimum before storing: assigning 30 stores "50",
                // while 80 is stored unchanged.
                if (value < 50) { value = 50; }
                SetShowRangeValue("GanttLoaingBlockHeight", value.ToString(), "预留显示产能的高度");
            }
        }
        /// <summary>
        /// 排产器默认显示 资源线的行高
        /// </summary>
        [DefaultValue(30)]
        public int GanttRowHeight
        {
            get
            {
                // Stored text is parsed as an integer; when absent the default is "40", not the
                // attribute's 30.
                return int.Parse(GetShowRangeValue("GanttRowHeight", "40"));
            }
            set
            {
                // Values under 40 are stored as 40, so a row can never be set lower than its
                // default height.
                if (value < 40) { value = 40; }
                SetShowRangeValue("GanttRowHeight", value.ToString(), "排产器默认显示 资源线的行高");
            }
        }
        /// <summary>
        /// 排产器默认显示 计划高度
        /// </summary>
        [DefaultValue(24)]
        public Int32 GanttTaskPlanHeight
        {
            get
            {
                // Falls back to "23", one less than the DefaultValue attribute of 24.
                return Int32.Parse(GetShowRangeValue("GanttTaskPlanHeight", "23"));
            }
            set
            {
                // Assigning 20 stores "23"; 23 and above are kept as given.
                if (value < 23) value = 23;
                SetShowRangeValue("GanttTaskPlanHeight", value.ToString(), "排产器默认显示 计划高度");
            }
        }
        /// <summary>
        /// 排产器默认显示 计划条的高(并行产线)
        /// </summary>
        [DefaultValue(24)]
        public Int32 GanttTaskHeightParallel
        {
            get
            {
                // Same parsing and default as the plan height, kept under a separate code for
                // parallel lines.
                return int.Parse(GetShowRangeValue("GanttTaskHeightParallel", "23"));
            }
            set
            {
                // Same lower bound of 23 as GanttTaskPlanHeight.
                if (value < 23) { value = 23; }
                SetShowRangeValue("GanttTaskHeightParallel", value.ToString(), "排产器默认显示 计划条的高(并行产线)");
            }
        }
        /// <summary>
        /// 排产器默认列头高度
        /// </summary>
        [DefaultValue(33)]
        public Int32 GanttHeaderHeight
        {
            get
            {
                // Default "40" is used when absent; the attribute says 33.
                return int.Parse(GetShowRangeValue("GanttHeaderHeight", "40"));
            }
            set
            {
                // Unlike the other height properties, no lower bound is applied here, so any
                // integer, including zero or a negative one, is stored.
                SetShowRangeValue("GanttHeaderHeight", value.ToString(), "排产器默认列头高度");
            }
        }
        /// <summary>
        /// 缩放倍数
        /// </summary>
        public Int32 ZoomTimes
        {
            get
            {
                // Only reads the stored factor; GanttDayWidth is derived solely in the setter and
                // is not refreshed by this getter.
                return Int32.Parse(GetShowRangeValue("ZoomTimes", "1"));
            }
            set
            {
                // The factor is stored first and the day width is derived afterwards, making this
                // setter the only place GanttDayWidth changes.
                SetShowRangeValue("ZoomTimes", value.ToString(), "缩放倍数");
                // hour is the factor times 24, and day (hour / 24) equals the factor again as a
                // float.
                int hour = value * 24;
                float day = hour / (float)24;
                // t stays -1 while hour is below 1440, that is for factors under 60; larger
                // factors pick 2, 4, 6 or 12 as the number of parts a day is split into.
                float t = -1;
                if (hour >= 7200) t = 12; else if (hour >= 3600) t = 6; else if (hour >= 2880) t = 4; else if (hour >= 1440) t = 2;//天的份数
                // Dividing and truncating rounds the factor down to a multiple of t. Factor 1:
                // hour 24, t -1, v -1, width 24. Factor 61: hour 1464, t 2, v 30, width 1440.
                // Factor 125: hour 3000, t 4, v 31, width 2976.
                int v = (int)(day / t);
                // For factors under 60 the two negatives cancel, so the width is the factor times
                // 24 (factor 5 gives 120).
                GanttDayWidth = (int)(v * t * 24);
            }
        }
        /// <summary>
        /// 排产器默认显示 开始日期偏移天数
        /// </summary>
        public Int32 DaysBeforeNow
        {
            get
            {
                // The default is negative (-10) and the value is stored as given with no range
                // check; the sign is kept as is.
                return Int32.Parse(GetShowRangeValue("DaysBeforeNow", "-10"));
            }
            set
            {
                SetShowRangeValue("DaysBeforeNow", value.ToString(), "排产器默认显示 开始日期偏移天数");
            }
        }
        /// <summary>
        /// 排产器默认显示 结束日期偏移天数
        /// </summary>
        public Int32 DaysAfterNow
        {
            get
            {
                // Default 200, stored without any range check.
                return Int32.Parse(GetShowRangeValue("DaysAfterNow", "200"));
            }
            set
            {
                SetShowRangeValue("DaysAfterNow", value.ToString(), "排产器默认显示 结束日期偏移天数");
            }
        }
        /// <summary>
        /// 微调区 当前日期向左偏移天数
        /// </summary>
        public Int32 LeftShiftDay
        {
            get
            {
                // Default -3, a negative offset, stored without clamping.
                return Int32.Parse(GetShowRangeValue("LeftShiftDay", "-3"));
            }
            set
            {
                SetShowRangeValue("LeftShiftDay", value.ToString(), "微调区 当前日期向左偏移天数");
            }
        }
        /// <summary>
        /// 微调区 当前日期向右偏移天数
        /// </summary>
        public Int32 RightShiftDay
        {
            get
            {
                // Default 7, stored without clamping.
                return Int32.Parse(GetShowRangeValue("RightShiftDay", "7"));
            }
            set
            {
                SetShowRangeValue("RightShiftDay", value.ToString(), "微调区 当前日期向右偏移天数");
            }
        }
        /// <summary>
        /// 是否录入变更原因
        /// </summary>
        public Boolean IsSaveReasons
        {
            // Parses the text itself with Convert.ToBoolean, so it expects "True"/"False" as
            // written by bool.ToString in the setter. A stored "1" would throw a FormatException,
            // unlike the rule and shape flags, which store "1"/"0".
            get { return Convert.ToBoolean(GetShowRangeValue("IsSaveReasons", "false")); }
            set { SetShowRangeValue("IsSaveReasons", value.ToString(), "录入变更原因"); }
        }

        /// <summary>
        /// 行头分组显示样式。0不显示 1 精简加号样式 2标准加减号样式
        /// </summary>
        public Int32 LineHearGroupView
        {
            // The summary lists 0, 1 and 2; any other integer is stored and returned unchecked.
            get { return Int32.Parse(GetShowRangeValue("LineHearGroupView", "0")); }
            set { SetShowRangeValue("LineHearGroupView", value.ToString(), "行头分组显示样式"); }
        }




        #endregion
        #region GanttSettingLoad
        /// <summary>
        /// 加载所有分类
        /// </summary>
        public void Load()
        {
            // Seven types, one for each settings dictionary, so one round trip fills them all.
            var types = new List<UserParamType>() { UserParamType.SHOWRANGE, UserParamType.SHAPESETTING, UserParamType.RULEPARAM, UserParamType.TASKCONFIG, UserParamType.MENUCONFIG, UserParamType.HIGHLIGHT, UserParamType.TASKHIGHTLIGHT };

            // All settings of the current identity for these categories come back in one list that
            // every loader below filters by its own type.
            var list = AppRuntime.Service.Resolve<UserParamSettingController>().GetUserParamSetting(AppRuntime.IdentityId, types);

            // Each loader clears its dictionary before filling it, so calling Load again replaces
            // unsaved in-memory changes instead of merging with them. The HightLightPropertys
            // cache is not reset here.
            LoadShowRangeDic(list);
            LoadRuleParamDic(list);
            LoadShapeSettingDic(list);
            LoadTaskConfigDic(list);
            LoadMenuConfigDic(list);
            LoadHighlightConfigDic(list);
            LoadTaskHightLightDic(list);

        }
        #endregion
        #region ShowRangeSetting
        /// <summary>
        /// 重加载
        /// </summary>
        public void LoadShowRangeDic()
        {
            // Reloads only the display range category, discarding unsaved changes in ShowRangeDic
            // while the other dictionaries stay as they are.
            var list = AppRuntime.Service.Resolve<UserParamSettingController>().GetUserParamSetting(AppRuntime.IdentityId, new List<UserParamType>() { UserParamType.SHOWRANGE });
            LoadShowRangeDic(list);
        }
        /// <summary>
        /// 加载显示范围到字典
        /// </summary>
        /// <param name="settingList"></param>
        protected void LoadShowRangeDic(EntityList<UserParamSetting> settingList)
        {
            // Clearing first makes a reload drop any entries created or edited in memory since the
            // last load.
            ShowRangeDic.Clear();
            settingList.Where(p => p.Type == UserParamType.SHOWRANGE).ForEach(p =>
            {
                // When the list holds two entries with the same Code, the first one is kept and
                // later ones are ignored, instead of Dictionary.Add throwing on the duplicate key.
                if (!ShowRangeDic.ContainsKey(p.Code))
                {
                    ShowRangeDic.Add(p.Code, p);
                }
            });
        }
        /// <summary>
        /// 获取显示范围ILan配置的值
        /// </summary>
        /// <param name="code">唯一KEY</param>
        /// <param name="defValue">默认值</param>
        /// <returns></returns>
        private String GetShowRangeValue(String code, String defValue)
        {
            // The null test lets getters fall back to their defaults after ClearMemoryData has
            // nulled the dictionary.
            if (ShowRangeDic != null && ShowRangeDic.ContainsKey(code))
            {
                // Returns the raw Value text; each property parses it, so a malformed stored value
                // surfaces as an exception in that property's getter.
                return ShowRangeDic[code].Value;
            }
            return defValue;
        }
        /// <summary>
        /// 设置显示范围ILan配置的值
        /// </summary>
        /// <param name="code">唯一KEY</param>
        /// <param name="value">值</param>
        /// <param name="description">描述</param>
        private void SetShowRangeValue(String code, String value, String description = "")
        {
            UserParamSetting setting = null;
            // Unlike the getter, this does not test for null, so it needs the dictionary that
            // ClearMemoryData removes.
            if (ShowRangeDic.ContainsKey(code))
            {
                setting = ShowRangeDic[code];
            }
            else
            {
                // A new entity is created only for codes not loaded yet; Description is set only
                // here, so later assignments to an existing entry leave its description unchanged.
                setting = new UserParamSetting();
                setting.IdentityId = AppRuntime.IdentityId;
                setting.Code = code;
                setting.Type = UserParamType.SHOWRANGE;
                setting.Description = description;
                ShowRangeDic.Add(code, setting);
            }
            // Value is assigned in both branches. Whether the entity then counts as changed is
            // left to its own PersistenceStatus, which SaveShowRange reads.
            setting.Value = value;
        }

        /// <summary>
        /// 保存显示范围设置
        /// </summary>
        public void SaveShowRange()
        {
            var list = new EntityList<UserParamSetting>();
            // Picks every entry whose status is not Unchanged, so both entities created by the
            // setter and loaded ones whose status changed are sent in one batch.
            list.AddRange(ShowRangeDic.Where(p => p.Value.PersistenceStatus != PersistenceStatus.Unchanged).Select(p => p.Value).ToList());

            // Skips the repository call when nothing has changed.
            if (list.Count > 0)
            {
                RepositoryFactory.Save(list);
            }
        }
        /// <summary>
        /// 重置显示范围设置
        /// </summary>
        public void ResetShowRange()
        {
            var list = new EntityList<UserParamSetting>();
            // Only entries that are not Added, that is ones that came from storage, are marked
            // Deleted and saved. Entities created in memory since the load are simply dropped by
            // the Clear below.
            list.AddRange(ShowRangeDic.Where(p => p.Value.PersistenceStatus != PersistenceStatus.Added).Select(p => p.Value).ToList());
            list.ForEach(p => p.PersistenceStatus = PersistenceStatus.Deleted);
            if (list.Count > 0)
            {
                RepositoryFactory.Save(list);
            }
            // With the dictionary empty, every display range getter returns its hard-coded default
            // until a value is set or Load runs again.
            ShowRangeDic.Clear();
        }

        #endregion
        #region GanttSetting_ClearMemoryData
        /// <summary>
        /// 清理内存数据
        /// </summary>
        public virtual void ClearMemoryData()
        {
            // Each collection is cleared and then set to null. Getters that test for null then
            // fall back to defaults, while the setters, loaders, Save, Reset and Get*Value methods
            // use the fields directly.
            if (ShowRangeDic != null)
                ShowRangeDic.Clear();
            ShowRangeDic = null;

            if (HighlightConfigDic != null)
                HighlightConfigDic.Clear();
            HighlightConfigDic = null;

            if (MenukConfigDic != null)
                MenukConfigDic.Clear();
            MenukConfigDic = null;

            if (RuleParamDic != null)
                RuleParamDic.Clear();
            RuleParamDic = null;

            if (ShapeSettingDic != null)
                ShapeSettingDic.Clear();
            ShapeSettingDic = null;

            if (TaskConfigDic != null)
                TaskConfigDic.Clear();
            TaskConfigDic = null;

            // With the cache null, GetTaskHightLightProperty takes its rebuild path on the next
            // call.
            if (HightLightPropertys != null)
                HightLightPropertys.Clear();
            HightLightPropertys = null;

            if (TaskHightLightDic != null)
                TaskHightLightDic.Clear();
            TaskHightLightDic = null;
        }
        #endregion
        #region HighlightConfigSetting

        /// <summary>
        /// 加载突出显示配置到字典
        /// </summary>
        /// <param name="settingList"></param>
        protected void LoadHighlightConfigDic(EntityList<UserParamSetting> settingList)
        {
            // Same clear-then-first-wins loading as the other categories, for HIGHLIGHT entries.
            HighlightConfigDic.Clear();
            settingList.Where(p => p.Type == UserParamType.HIGHLIGHT).ForEach(p =>
            {
                if (!HighlightConfigDic.ContainsKey(p.Code))
                {
                    HighlightConfigDic.Add(p.Code, p);
                }
            });
        }
        /// <summary>
        /// 获取突出显示的配置信息
        /// </summary>
        /// <returns></returns>
        public Dictionary<String, UserParamSetting> GetHighlightConfigDic()
        {
            // Returns the live dictionary, so whatever a caller adds or removes changes this
            // instance's highlight configuration directly.
            return HighlightConfigDic;
        }
        /// <summary>
        /// 添加突出显示配置
        /// </summary>
        /// <param name="p"></param>
        public void AddHighlightConfig(UserParamSetting p)
        {
            // An entry already present for the same Code is kept; the new object is ignored rather
            // than replacing it.
            if (!HighlightConfigDic.ContainsKey(p.Code))
            {
                HighlightConfigDic.Add(p.Code, p);
            }
        }
        /// <summary>
        /// 删除突出显示配置
        /// </summary>
        /// <param name="p"></param>
        public void DelHighlightConfig(UserParamSetting p)
        {
            // Removal is by Code only, so the passed object need not be the instance held in the
            // dictionary.
            if (HighlightConfigDic.ContainsKey(p.Code))
            {
                HighlightConfigDic.Remove(p.Code);
            }
        }
        /// <summary>
        /// 保存突出显示配置
        /// </summary>
        /// <param name="p"></param>
        public void SaveHighlightConfig(UserParamSetting p)
        {
            // Nothing is written to storage here; the dictionary is brought in line with the
            // entity's PersistenceStatus, and a Deleted entity is removed by its Code.
            if (p.PersistenceStatus == PersistenceStatus.Deleted)
            {
                {
                    if (HighlightConfigDic.ContainsKey(p.Code))
                    {
                        HighlightConfigDic.Remove(p.Code);
                    }
                }
            }
            if (p.PersistenceStatus == PersistenceStatus.Modified)
            {
                {
                    // A Modified entity replaces the stored object only when its Code is already
                    // present; a Modified entity with an unknown Code is not added.
                    if (HighlightConfigDic.ContainsKey(p.Code))
                    {
                        HighlightConfigDic.Remove(p.Code);
                        HighlightConfigDic.Add(p.Code, p);
                    }
                }
            }
            // An Added entity is inserted only when its Code is absent; an Unchanged entity, or
            // any status not tested here, leaves the dictionary untouched.
            if (p.PersistenceStatus == PersistenceStatus.Added)
            {
                {
                    if (!HighlightConfigDic.ContainsKey(p.Code))
                    {
                        HighlightConfigDic.Add(p.Code, p);
                    }
                }
            }
        }

        #endregion
        #region MenuConfigSetting
        /// <summary>
        /// 加载菜单配置到字典
        /// </summary>
        /// <param name="settingList"></param>
        protected void LoadMenuConfigDic(EntityList<UserParamSetting> settingList)
        {
            // Same loading pattern for MENUCONFIG entries.
            MenukConfigDic.Clear();
            settingList.Where(p => p.Type == UserParamType.MENUCONFIG).ForEach(p =>
            {
                if (!MenukConfigDic.ContainsKey(p.Code))
                {
                    MenukConfigDic.Add(p.Code, p);
                }
            });
        }
        /// <summary>
        /// 获取菜单配置值
        /// </summary>
        public Dictionary<String, Boolean> GetAllMenuConfigValue()
        {
            var dicResult = new Dictionary<String, Boolean>();
            // Every entry in the dictionary is reported, including ones SetMenuConfigValue marked
            // Deleted that SaveMenuConfig has not yet removed.
            MenukConfigDic.Values.ForEach(p =>
            {
                // "1" parses to 1 and gives true, "0" gives false, and any nonzero integer reads
                // as true; non-numeric text throws a FormatException.
                dicResult.Add(p.Code, Convert.ToBoolean(Convert.ToInt32(p.Value)));
            });
            return dicResult;
        }
        /// <summary>
        /// 获取菜单配置值
        /// </summary>
        /// <param name="menuConfigType">菜单配置</param>
        public List<PropertyInfo> GetMenuConfigProperty(String menuConfigType)
        {
            var result = new List<PropertyInfo>();
            // For menuConfigType "Grid" the suffix searched for is "(Grid)", matching codes such
            // as "Name(Grid)".
            String showType = "(" + menuConfigType + ")";
            // Keeps only enabled entries and cuts each code at its last "(": "Name(Grid)" gives
            // "Name", and "A(B)(Grid)" gives "A(B)" because only the final bracket is cut.
            var menuList = GetAllMenuConfigValue().Where(p => p.Value && p.Key.Contains(showType)).Select(p => p.Key.Substring(0, p.Key.LastIndexOf("("))).ToList();
            // No enabled entries for this menu type yields an empty list without reflecting over
            // ProductionTask.
            if (menuList.Count == 0)
                return result;

            // The stripped menu names are compared with Item3, the attribute caption, not with the
            // property name, so stored menu codes follow the captions declared on ProductionTask.
            var taskList = GetConfigProperty(null).Where(p => menuList.Contains(p.Item3)).ToList();
            if (taskList.Count == 0)
                return result;

            // Property lookup uses ProductionTask, the same type GetConfigProperty substitutes for
            // the null argument above.
            Type type = typeof(ProductionTask);
            foreach (var item in taskList)
            {
                // Item2 has the form "ProductionTask_Property"; taking the text after the first
                // underscore keeps later underscores, so "ProductionTask_A_B" gives "A_B".
                var code = item.Item2.Substring(item.Item2.IndexOf("_") + 1);
                var property = type.GetProperty(code);
                // Names with no matching public property are skipped; the result keeps the order
                // GetConfigProperty returned.
                if (property != null)
                    result.Add(property);
            }
            return result;
        }
        /// <summary>
        /// 设置菜单配置值到字典
        /// </summary>
        public void SetMenuConfigValue(Dictionary<String, Boolean> dic)
        {
            #region 处理存在的配置信息
            // Entries absent from the incoming dictionary are retired; entries present in it are
            // updated further down.
            var removeList = MenukConfigDic.Values.Where(p => !dic.ContainsKey(p.Code)).ToList();
            // Entries never saved (Added) are removed from memory at once, since there is no
            // stored row to delete.
            removeList.Where(p => p.PersistenceStatus == PersistenceStatus.Added).ForEach(p =>
            {
                MenukConfigDic.Remove(p.Code);
            });
            // Stored entries are only marked Deleted here, so SaveMenuConfig sends the deletion
            // and then drops them from the dictionary.
            removeList.Where(p => p.PersistenceStatus != PersistenceStatus.Added).ForEach(p =>
            {
                MenukConfigDic[p.Code].PersistenceStatus = PersistenceStatus.Deleted;
            });
            #endregion
            // Each incoming pair is then written through the single-value overload, which also
            // creates entries for codes not seen before.
            dic.ForEach(p => SetMenuConfigValue(p.Key, p.Value));
        }
        /// <summary>
        /// 设置菜单配置值到字典
        /// </summary>
        public void SetMenuConfigValue(String code, Boolean value)
        {
            UserParamSetting setting = null;
            // Entities created here get no Description, unlike the settings backed by properties.
            if (MenukConfigDic != null && MenukConfigDic.ContainsKey(code))
            {
                setting = MenukConfigDic[code];
            }
            else
            {
                setting = new UserParamSetting();
                setting.IdentityId = AppRuntime.IdentityId;
                setting.Code = code;
                setting.Type = UserParamType.MENUCONFIG;
                MenukConfigDic.Add(code, setting);
            }
            // Stored as "1"/"0", the form GetAllMenuConfigValue parses back.
            setting.Value = value ? "1" : "0";
        }

        /// <summary>
        /// 保存菜单配置
        /// </summary>
        public void SaveMenuConfig()
        {
            var list = new EntityList<UserParamSetting>();
            // The batch holds every changed entity, including those marked Deleted by
            // SetMenuConfigValue, so updates and deletions go in one save.
            list.AddRange(MenukConfigDic.Where(p => p.Value.PersistenceStatus != PersistenceStatus.Unchanged).Select(p => p.Value).ToList());

            // Codes of Deleted entries are collected before Save is called, so this list does not
            // depend on anything Save changes on the entities.
            var lRomve = MenukConfigDic.Values.Where(p => p.PersistenceStatus == PersistenceStatus.Deleted).Select(p => p.Code).ToList();

            if (list.Count > 0)
            {
                RepositoryFactory.Save(list);

            }
            if (lRomve.Count > 0)
            {
                // After saving, deleted entries leave the dictionary, so GetAllMenuConfigValue
                // stops reporting them.
                lRomve.ForEach(p => MenukConfigDic.Remove(p));
            }
        }
        /// <summary>
        /// 重置菜单设置
        /// </summary>
        public void ResetMenuConfig()
        {
            var list = new EntityList<UserParamSetting>();
            // As with the display range, only entries that came from storage are marked Deleted
            // and saved; in-memory additions are just cleared.
            list.AddRange(MenukConfigDic.Where(p => p.Value.PersistenceStatus != PersistenceStatus.Added).Select(p => p.Value).ToList());
            list.ForEach(p => p.PersistenceStatus = PersistenceStatus.Deleted);
            if (list.Count > 0)
            {
                RepositoryFactory.Save(list);
            }
            // After the reset, GetAllMenuConfigValue returns an empty dictionary and
            // GetMenuConfigProperty an empty list.
            MenukConfigDic.Clear();
        }
        #endregion
        #region RuleParamSetting
        /// <summary>
        /// 是否超过制程单数量
        /// </summary>
        public Boolean IsGreaterPTOrderAmount
        {
            // Rule flags are stored as "1"/"0": Int32.Parse then Convert.ToBoolean, so any nonzero
            // integer reads as true. The default here is true.
            get { return Convert.ToBoolean(Int32.Parse(GetRuleParamValue("IsGreaterPTOrderAmount", "1"))); }
            set { SetRuleParamValue("IsGreaterPTOrderAmount", value ? "1" : "0", "是否超过制程单数量"); }
        }
        /// <summary>
        /// 超过制程单数量
        /// </summary>
        public Decimal GreaterPTOrderAmout
        {
            // Convert.ToDecimal and the setter's ToString both use the current culture, so the
            // stored text round-trips within one culture. Default 10000.
            get { return Convert.ToDecimal(GetRuleParamValue("GreaterPTOrderAmout", "10000")); }
            set { SetRuleParamValue("GreaterPTOrderAmout", value.ToString(), "超过制程单数量"); }
        }
        /// <summary>
        /// 工厂交货期相同
        /// </summary>
        public Boolean IsPDeliverySame
        {
            get { return Convert.ToBoolean(Int32.Parse(GetRuleParamValue("IsPDeliverySame", "1"))); }
            set { SetRuleParamValue("IsPDeliverySame", value ? "1" : "0", "工厂交期相同"); }
        }
        /// <summary>
        /// 规格型号相同
        /// </summary>
        public Boolean IsSpecModelSame
        {
            get { return Convert.ToBoolean(Int32.Parse(GetRuleParamValue("IsSpecModelSame", "1"))); }
            set { SetRuleParamValue("IsSpecModelSame", value ? "1" : "0", "规格型号相同"); }
        }
        /// <summary>
        /// 客户相同
        /// </summary>
        public Boolean IsCustomerSame
        {
            get { return Convert.ToBoolean(Int32.Parse(GetRuleParamValue("IsCustomerSame", "1"))); }
            set { SetRuleParamValue("IsCustomerSame", value ? "1" : "0", "客户相同"); }
        }
        /// <summary>
        /// 是否小于制程单数量
        /// </summary>
        public Boolean IsLessPTOrderAmount
        {
            get { return Convert.ToBoolean(Int32.Parse(GetRuleParamValue("IsLessPTOrderAmount", "1"))); }
            set { SetRuleParamValue("IsLessPTOrderAmount", value ? "1" : "0", "是否小于制程单数量"); }
        }
        /// <summary>
        /// 小于制程单数量
        /// </summary>
        public Decimal LessPTOrderAmout
        {
            // Same decimal handling as GreaterPTOrderAmout, with a default of 50.
            get { return Convert.ToDecimal(GetRuleParamValue("LessPTOrderAmout", "50")); }
            set { SetRuleParamValue("LessPTOrderAmout", value.ToString(), "小于制程单数量"); }
        }
        /// <summary>
        /// 资源（设备/人）分组优先设置
        /// </summary>
        public Boolean IsResourceGroup
        {
            // Default true, stored under the flag code with its own description text.
            get { return Convert.ToBoolean(Int32.Parse(GetRuleParamValue("IsResourceGroup", "1"))); }
            set { SetRuleParamValue("IsResourceGroup", value ? "1" : "0", "是否考虑资源分组"); }
        }
        /// <summary>
        /// 是否考虑计划数量相同
        /// </summary>
        public Boolean IsPlanAmountSame
        {
            // Unlike the other rule flags, this one defaults to false.
            get { return Convert.ToBoolean(Int32.Parse(GetRuleParamValue("IsPlanAmountSame", "0"))); }
            set { SetRuleParamValue("IsPlanAmountSame", value ? "1" : "0", "是否考虑计划数量相同"); }
        }
        /// <summary>
        /// 适用于制程工艺
        /// </summary>
        public String SelectedTechs
        {
            // The stored text is returned as is; Convert.ToString leaves a string unchanged.
            get { return Convert.ToString(GetRuleParamValue("SelectedTechs", "")); }
            set { SetRuleParamValue("SelectedTechs", value, "适用于制程工艺"); }
        }

        /// <summary>
        /// 加载规则设置到字典
        /// </summary>
        /// <param name="settingList"></param>
        protected void LoadRuleParamDic(EntityList<UserParamSetting> settingList)
        {
            // Same loading pattern for RULEPARAM entries.
            RuleParamDic.Clear();
            settingList.Where(p => p.Type == UserParamType.RULEPARAM).ForEach(p =>
            {
                if (!RuleParamDic.ContainsKey(p.Code))
                {
                    RuleParamDic.Add(p.Code, p);
                }
            });
        }
        /// <summary>
        /// 获取规则设置Ilan配置的值
        /// </summary>
        /// <param name="code">唯一KEY</param>
        /// <param name="defValue">默认值</param>
        /// <returns></returns>
        private String GetRuleParamValue(String code, String defValue)
        {
            // The null test gives defaults after ClearMemoryData, as for the display range.
            if (RuleParamDic != null && RuleParamDic.ContainsKey(code))
            {
                return RuleParamDic[code].Value;
            }
            return defValue;
        }
        /// <summary>
        /// 设置规则设置ILan配置的值
        /// </summary>
        /// <param name="code">唯一KEY</param>
        /// <param name="value">值</param>
        /// <param name="description">描述</param>
        private void SetRuleParamValue(String code, String value, String description = "")
        {
            UserParamSetting setting = null;
            // No null test here; new entries receive the code, the RULEPARAM type and the
            // description passed by the property.
            if (RuleParamDic.ContainsKey(code))
            {
                setting = RuleParamDic[code];
            }
            else
            {
                setting = new UserParamSetting();
                setting.IdentityId = AppRuntime.IdentityId;
                setting.Code = code;
                setting.Type = UserParamType.RULEPARAM;
                setting.Description = description;
                RuleParamDic.Add(code, setting);
            }
            setting.Value = value;
        }

        /// <summary>
        /// 保存规则设置设置
        /// </summary>
        public void SaveRuleParam()
        {
            var list = new EntityList<UserParamSetting>();
            // Saves every entry whose status is not Unchanged.
            list.AddRange(RuleParamDic.Where(p => p.Value.PersistenceStatus != PersistenceStatus.Unchanged).Select(p => p.Value).ToList());
            if (list.Count > 0)
            {
                RepositoryFactory.Save(list);
            }
        }
        /// <summary>
        /// 重置规则设置设置
        /// </summary>
        public void ResetRuleParam()
        {
            var list = new EntityList<UserParamSetting>();
            // Stored entries are marked Deleted and saved; the dictionary is then emptied so rule
            // getters return defaults.
            list.AddRange(RuleParamDic.Where(p => p.Value.PersistenceStatus != PersistenceStatus.Added).Select(p => p.Value).ToList());
            list.ForEach(p => p.PersistenceStatus = PersistenceStatus.Deleted);
            if (list.Count > 0)
            {
                RepositoryFactory.Save(list);
            }
            RuleParamDic.Clear();
        }
        #endregion
        #region ShapSetting
        /// <summary>
        /// 是否显示完工计划
        /// </summary>
        public Boolean IsShowFinishedTask
        {
            // Shape flags use the same "1"/"0" storage and nonzero-is-true reading as the rule
            // flags; this one defaults to true.
            get { return Convert.ToBoolean(Int32.Parse(GetShapSettingValue("IsShowFinishedTask", "1"))); }
            set { SetShapSettingValue("IsShowFinishedTask", value ? "1" : "0", "是否显示已完成计划"); }
        }
        /// <summary>
        /// 是否显示计划连线
        /// </summary>
        public Boolean IsShowConnector
        {
            get { return Convert.ToBoolean(Int32.Parse(GetShapSettingValue("IsShowConnector", "1"))); }
            set { SetShapSettingValue("IsShowConnector", value ? "1" : "0", "是否显示计划连线"); }
        }
        /// <summary>
        /// 是否自动消除空隙
        /// </summary>
        public Boolean IsAutomaticClearance
        {
            // Defaults to false, so the behaviour is off until a user enables it.
            get { return Convert.ToBoolean(Int32.Parse(GetShapSettingValue("IsAutomaticClearance", "0"))); }
            set { SetShapSettingValue("IsAutomaticClearance", value ? "1" : "0", "是否自动消除空隙"); }
        }

        /// <summary>
        /// 是否显示计划信息批注
        /// </summary>
        public Boolean IsShowTaskToolTip
        {
            get { return Convert.ToBoolean(Int32.Parse(GetShapSettingValue("IsShowTaskToolTip", "0"))); }
            set { SetShapSettingValue("IsShowTaskToolTip", value ? "1" : "0", "是否显示信息批注"); }
        }
        /// <summary>
        /// 是否锁定解锁数量
        /// </summary>
        public Boolean IsLockUnLockAbount
        {
            get { return Convert.ToBoolean(Int32.Parse(GetShapSettingValue("IsLockUnLockAbount", "1"))); }
            set { SetShapSettingValue("IsLockUnLockAbount", value ? "1" : "0", "是否显示信息批注"); }
        }
        /// <summary>
        /// 是否显示产线工作时间
        /// </summary>
        public Boolean IsShowWorkingTime
        {
            get { return Convert.ToBoolean(Int32.Parse(GetShapSettingValue("IsShowWorkingTime", "0"))); }
            set { SetShapSettingValue("IsShowWorkingTime", value ? "1" : "0", "是否显示资源工作时间"); }
        }
        /// <summary>
        /// 是否连带移动
        /// </summary>
        public Boolean IsAssociateMove
        {
            get { return Convert.ToBoolean(Int32.Parse(GetShapSettingValue("IsAssociateMove", "0"))); }
            set { SetShapSettingValue("IsAssociateMove", value ? "1" : "0", "计划是否连带移动"); }
        }
        /// <summary>
        /// 是否记录计划步骤
        /// </summary>
        public Boolean IsPlanStep
        {
            get { return Convert.ToBoolean(Int32.Parse(GetShapSettingValue("IsPlanStep", "0"))); }
            set { SetShapSettingValue("IsPlanStep", value ? "1" : "0", "是否记录详细计划步骤"); }
        }
        /// <summary>
        /// 间隔时间：毫秒
        /// </summary>
        public Int32 PlanStepInterval
        {
            // Default 500 milliseconds. The getter does no range check, so a stored value outside
            // 100 to 3000 is returned as is.
            get { return Int32.Parse(GetShapSettingValue("PlanStepInterval", "500")); }
            set
            {
                // The setter clamps to the range 100 to 3000: assigning 50 stores "100" and 5000
                // stores "3000".
                if (value < 100) { value = 100; }
                if (value > 3000) { value = 3000; }
                SetShapSettingValue("PlanStepInterval", value.ToString(), "计划步骤间隔时间(毫秒)");
            }
        }

        /// <summary>
        /// 排产器中假期背景色
        /// </summary>
        public Color ColorDayHoliday
        {
            // FromHtml accepts "#rrggbb", "#aarrggbb" and colour names. ToHtml writes a colour
            // name or "#RRGGBB", so an alpha value set on a colour is not part of the stored text.
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorDayHoliday", "#ffeced")); }
            set { SetShapSettingValue("ColorDayHoliday", ColorTranslator.ToHtml(value), "排产器中假期背景色"); }
        }
        /// <summary>
        /// 当天日期背景色
        /// </summary>
        public Color ColorDayNowDate
        {
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorDayNowDate", "#caf8ff")); }
            set { SetShapSettingValue("ColorDayNowDate", ColorTranslator.ToHtml(value), "当天日期背景色"); }
        }
        /// <summary>
        /// 星期六背景颜色
        /// </summary>
        public Color ColorDaySaturday
        {
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorDaySaturday", "#e2e6ee")); }
            set { SetShapSettingValue("ColorDaySaturday", ColorTranslator.ToHtml(value), "星期六背景色"); }
        }
        /// <summary>
        /// 星期日背景颜色
        /// </summary>
        public Color ColorDaySunday
        {
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorDaySunday", "#e2e6ee")); }
            set { SetShapSettingValue("ColorDaySunday", ColorTranslator.ToHtml(value), "星期日背景色"); }
        }
        /// <summary>
        /// 生产线工作时间
        /// </summary>
        public Color ColorWorkingTime
        {
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorWorkingTime", "#e2e6aa")); }
            set { SetShapSettingValue("ColorWorkingTime", ColorTranslator.ToHtml(value), "资源工作时段背景颜色"); }
        }
        /// <summary>
        /// 正常工作日背景色
        /// </summary>
        public Color ColorDayNormal
        {
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorDayNormal", "#ffffff")); }
            set { SetShapSettingValue("ColorDayNormal", ColorTranslator.ToHtml(value), "正常工作日背景色"); }
        }
        /// <summary>
        /// 休息时间背景色
        /// </summary>
        public Color ColorDaySpecialRest
        {
            // The storage code "ColorDayRestTime" differs from the property name; stored rows are
            // found by this code, so it has to stay the same if the property is renamed.
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorDayRestTime", "#fff9e2")); }
            set { SetShapSettingValue("ColorDayRestTime", ColorTranslator.ToHtml(value), "特殊休息日背景色"); }
        }
        /// <summary>
        /// 加班时间背景色
        /// </summary>
        public Color ColorDaySpecialTime
        {
            // Stored under "ColorDayOverTime", again a code different from the property name.
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorDayOverTime", "#e2fffa")); }
            set { SetShapSettingValue("ColorDayOverTime", ColorTranslator.ToHtml(value), "加班背景色"); }
        }
        /// <summary>
        /// 冻结背景色
        /// </summary>
        public Color ColorDayFreezeArea
        {
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorDayFreezeArea", "#ebeced")); }
            set { SetShapSettingValue("ColorDayFreezeArea", ColorTranslator.ToHtml(value), "冻结日期背景色"); }
        }

        /// <summary>
        /// 任务截止日期线颜色
        /// </summary>
        public Color ColorDeliveryDay
        {
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorDeliveryDay", "#ea3e1c")); }
            set { SetShapSettingValue("ColorDeliveryDay", ColorTranslator.ToHtml(value), "任务截止日期线颜色"); }
        }
        /// <summary>
        /// 生产线之间的分割线颜色
        /// </summary>
        public Color ColorFacilityDayLine
        {
            // The eight-digit default includes an alpha byte of FF; once the colour is set, the
            // saved form written by ToHtml has six digits or a colour name.
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorFacilityDayLine", "#FFC0C0C0")); }
            set { SetShapSettingValue("ColorFacilityDayLine", ColorTranslator.ToHtml(value), "生产线、日期分割线颜色"); }
        }
        /// <summary>
        /// 生产线和日期 分割线是否虚线显示
        /// </summary>
        public Boolean FacilityLineDashStyle
        {
            get { return Convert.ToBoolean(Int32.Parse(GetShapSettingValue("FacilityLineDashStyle", "1"))); }
            set { SetShapSettingValue("FacilityLineDashStyle", value ? "1" : "0", "生产线、日期分割线 是否虚线显示"); }
        }
        /// <summary>
        /// 时间刻度的分割线颜色
        /// </summary>
        public Color ColorHourScaleLine
        {
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorHourScaleLine", "#FFC0C0C0")); }
            set { SetShapSettingValue("ColorHourScaleLine", ColorTranslator.ToHtml(value), "时间刻度的分割线颜色"); }
        }
        /// <summary>
        /// 生产线标题背景颜色
        /// </summary>
        public Color ColorFacilityTitle
        {
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorFacilityTitle", "#DFB626")); }
            set { SetShapSettingValue("ColorFacilityTitle", ColorTranslator.ToHtml(value), "生产线标题背景颜色"); }
        }
        /// <summary>
        /// 生产线的行头背景颜色
        /// </summary>
        public Color ColorFacilityRowHeader
        {
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorFacilityRowHeader", "#DFB626")); }
            set { SetShapSettingValue("ColorFacilityRowHeader", ColorTranslator.ToHtml(value), "生产线行头背景颜色"); }
        }
        /// <summary>
        /// 微调区域的颜色
        /// </summary>
        public Color ColorTrimZone
        {
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorTrimZone", "#ff8000")); }
            set { SetShapSettingValue("ColorTrimZone", ColorTranslator.ToHtml(value), "微调区背景颜色"); }
        }
        /// <summary>
        /// 是否显示连续样式显示
        /// </summary>
        public Boolean IsContinuityView
        {
            get { return Convert.ToBoolean(Int32.Parse(GetShapSettingValue("IsContinuityView", "0"))); }
            set { SetShapSettingValue("IsContinuityView", value ? "1" : "0", "是否连续样式显示"); }
        }
        /// <summary>
        /// 选择的计划样式
        /// </summary>
        public BlockStyle TaskBlockStyleSelected
        {
            // The enum is stored as its integer text, and the cast back does not check that the
            // integer is a defined BlockStyle value.
            get { return (BlockStyle)Convert.ToInt32(GetShapSettingValue("TaskBlockStyleSelected", "0")); }
            set { SetShapSettingValue("TaskBlockStyleSelected", Convert.ToInt32(value).ToString(), "计划样式选择"); }
        }
        /// <summary>
        /// 选中任务字体颜色
        /// </summary>
        public Color GetColorPlanSelectedFont
        {
            // The storage code matches the property name, including its Get prefix.
            get { return ColorTranslator.FromHtml(GetShapSettingValue("GetColorPlanSelectedFont", "#2D62C4")); }
            set { SetShapSettingValue("GetColorPlanSelectedFont", ColorTranslator.ToHtml(value), "选中计划字体颜色"); }
        }
        /// <summary>
        /// 计划字体颜色
        /// </summary>
        public Color ColorPlanNormalFont
        {
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorPlanNormalFont", COLOR)); }
            set { SetShapSettingValue("ColorPlanNormalFont", ColorTranslator.ToHtml(value), "正常计划字体颜色"); }
        }
        /// <summary>
        /// 计划颜色
        /// </summary>
        public Color ColorPlanNormalBack
        {
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorPlanNormalBack", "#55BD0F")); }
            set { SetShapSettingValue("ColorPlanNormalBack", ColorTranslator.ToHtml(value), "正常计划背景颜色"); }
        }
        /// <summary>
        /// 被剪切,剪切计划字体颜色
        /// </summary>
        public Color ColorPlanCuttedFont
        {
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorPlanCuttedFont", "#D77C1A")); }
            set { SetShapSettingValue("ColorPlanCuttedFont", ColorTranslator.ToHtml(value), "剪切计划字体颜色"); }
        }
        /// <summary>
        /// 学习曲线标记线条的颜色
        /// </summary>
        public Color ColorLearnCurLine
        {
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorLearnCurLine", "#E13F0F")); }
            set { SetShapSettingValue("ColorLearnCurLine", ColorTranslator.ToHtml(value), "学习曲线标记线条的颜色"); }
        }
        /// <summary>
        /// 严重延迟的天数，>5
        /// </summary>
        public Int32 HardDelayDays
        {
            // Default 5 days; the setter stores any integer without bounds.
            get { return Convert.ToInt32(GetShapSettingValue("HardDelayDays", "5")); }
            set { SetShapSettingValue("HardDelayDays", value.ToString(), "严重延迟的天数"); }
        }
        /// <summary>
        /// 计划延误颜色
        /// </summary>
        public Color ColorPlanDelay
        {
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorPlanDelay", "#F00014")); }
            set { SetShapSettingValue("ColorPlanDelay", ColorTranslator.ToHtml(value), "计划延迟背景颜色"); }
        }
        public Color ColorPlanFontDelay
        {
            // Falls back to the shared COLOR constant when nothing is stored.
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorPlanFontDelay", COLOR)); }
            set { SetShapSettingValue("ColorPlanFontDelay", ColorTranslator.ToHtml(value), "计划延迟前景颜色"); }
        }
        /// <summary>
        /// 延迟颜色大于5个工作日，以上
        /// </summary>
        public Color ColorPlanHardDelay
        {
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorPlanHardDelay", "#F03C15")); }
            set { SetShapSettingValue("ColorPlanHardDelay", ColorTranslator.ToHtml(value), "计划严重延迟颜色"); }
        }
        public Color ColorPlanFontHardDelay
        {
            // Stored under "ColorPlanFontHarDelay", a code that differs from the property name;
            // rows already saved are found only by this spelling.
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorPlanFontHarDelay", COLOR)); }
            set { SetShapSettingValue("ColorPlanFontHarDelay", ColorTranslator.ToHtml(value), "计划延迟前景颜色"); }
        }
        /// <summary>
        /// 提前天数
        /// </summary>
        public Int32 EarlyDays
        {
            // Default 3; like HardDelayDays, it is stored without a bound check.
            get { return Convert.ToInt32(GetShapSettingValue("EarlyDays", "3")); }
            set { SetShapSettingValue("EarlyDays", value.ToString(), "提前天数"); }
        }
        /// <summary>
        /// 计划提前颜色
        /// </summary>
        public Color ColorPlanEarly
        {
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorPlanEarly", "#71aafd")); }
            set { SetShapSettingValue("ColorPlanEarly", ColorTranslator.ToHtml(value), "计划提前颜色"); }
        }
        /// <summary>
        /// 重度提前的天数
        /// </summary>
        public Int32 HardEarlyDays
        {
            get { return Convert.ToInt32(GetShapSettingValue("HardEarlyDays", "5")); }
            set { SetShapSettingValue("HardEarlyDays", value.ToString(), "严重提前天数"); }
        }
        /// <summary>
        /// 计划重度提前颜色
        /// </summary>
        public Color ColorPlanHardEarly
        {
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorPlanHardEarly", "#1111EE")); }
            set { SetShapSettingValue("ColorPlanHardEarly", ColorTranslator.ToHtml(value), "计划严重提前颜色"); }
        }
        /// <summary>
        /// 计划提前文字颜色
        /// </summary>
        public Color ColorPlanFontEarly
        {
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorPlanFontEarly", COLOR)); }
            set { SetShapSettingValue("ColorPlanFontEarly", ColorTranslator.ToHtml(value), "计划提前前景颜色"); }
        }
        /// <summary>
        /// 选中计划下面的背景留白
        /// </summary>
        public Color ColorPlanSelectedBack
        {
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorPlanSelectedBack", "#FFA9A9A9")); }
            set { SetShapSettingValue("ColorPlanSelectedBack", ColorTranslator.ToHtml(value), "选中的计划背景颜色(阴影颜色)"); }
        }
        /// <summary>
        /// 颜色计划：估计单/实单
        /// </summary>
        public Color ColorPlanNonFirmOrderBack
        {
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorPlanNonFirmOrderBack", "#D3D3D3")); }
            set { SetShapSettingValue("ColorPlanNonFirmOrderBack", ColorTranslator.ToHtml(value), "非实单计划背景颜色"); }
        }
        /// <summary>
        /// 颜色计划：已完成
        /// </summary>
        public Color ColorPlanFinishedBack
        {
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorPlanFinishedBack", "#71aafd")); }
            set { SetShapSettingValue("ColorPlanFinishedBack", ColorTranslator.ToHtml(value), "已完成计划背景颜色"); }
        }
        /// <summary>
        /// 背景颜色的透明度        
        /// </summary>
        public Int32 BackColorAlpha
        {
            // Default 255. The setter does not clamp to 0..255, and this integer is kept apart
            // from the colour settings, whose stored text has no alpha.
            get { return Convert.ToInt32(GetShapSettingValue("BackColorAlpha", "255")); }
            set { SetShapSettingValue("BackColorAlpha", value.ToString(), "计划背景 透明度"); }
        }

        /// <summary>
        /// 计划批注文字颜色
        /// </summary>
        public Color ColorPlanAnnotationFont
        {
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorPlanAnnotationFont", "#ffffff")); }
            set { SetShapSettingValue("ColorPlanAnnotationFont", ColorTranslator.ToHtml(value), "计划批注字体颜色"); }
        }
        /// <summary>
        /// 计划批注背景颜色
        /// </summary>
        public Color ColorPlanAnnotationBack
        {
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorPlanAnnotationBack", "#c0c0c0")); }
            set { SetShapSettingValue("ColorPlanAnnotationBack", ColorTranslator.ToHtml(value), "计划批注背景颜色"); }
        }
        /// <summary>
        /// 转运时间背景颜色
        /// </summary>
        public Color ColorTransferTimeBack
        {
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorTransferTimeBack", "#cfcfcf")); }
            set { SetShapSettingValue("ColorTransferTimeBack", ColorTranslator.ToHtml(value), "前后置背景颜色"); }
        }

        /// <summary>
        /// 后置转运时间背景颜色
        /// </summary>
        public Color ColorBehindTransferTimeBack
        {
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorBehindTransferTimeBack", "#cfcfcf")); }
            set { SetShapSettingValue("ColorBehindTransferTimeBack", ColorTranslator.ToHtml(value), "后置背景颜色"); }
        }
        /// <summary>
        /// 连续样式1显示背景颜色
        /// </summary>
        public Color ContinuityViewColor1
        {
            // Named defaults such as "White" are resolved by FromHtml through its colour-name
            // lookup.
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ContinuityViewColor1", "White")); }
            set { SetShapSettingValue("ContinuityViewColor1", ColorTranslator.ToHtml(value), "连续样式显示背景颜色1"); }
        }
        /// <summary>
        /// 连续样式1显示前景颜色
        /// </summary>
        public Color ContinuityViewFrontColor1
        {
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ContinuityViewFrontColor1", "Black")); }
            set { SetShapSettingValue("ContinuityViewFrontColor1", ColorTranslator.ToHtml(value), "连续样式显示前景颜色1"); }
        }
        /// <summary>
        /// 连续样式2显示背景颜色
        /// </summary>
        public Color ContinuityViewColor2
        {
            // Default "Gray", also resolved by name.
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ContinuityViewColor2", "Gray")); }
            set { SetShapSettingValue("ContinuityViewColor2", ColorTranslator.ToHtml(value), "连续样式显示背景颜色2"); }
        }
        /// <summary>
        /// 连续样式2显示前景颜色
        /// </summary>
        public Color ContinuityViewFrontColor2
        {
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ContinuityViewFrontColor2", "Black")); }
            set { SetShapSettingValue("ContinuityViewFrontColor2", ColorTranslator.ToHtml(value), "连续样式显示前景颜色2"); }
        }
        /// <summary>
        /// 无效计划的背景颜色
        /// </summary>
        public Color ColorInvalidBack
        {
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorInvalidBack", "Gray")); }
            set { SetShapSettingValue("ColorInvalidBack", ColorTranslator.ToHtml(value), "无效计划的背景颜色"); }
        }
        /// <summary>
        /// 计划分割标识的颜色
        /// </summary>
        public Color ColorEventSplit
        {
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorEventSplit", "#F0F000")); }
            set { SetShapSettingValue("ColorEventSplit", ColorTranslator.ToHtml(value), "计划分割标识的颜色"); }
        }
        /// <summary>
        /// 生产中计划进度背景颜色(进度正常)
        /// </summary>
        public Color ColorPlanProductingBack
        {
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorPlanProductingBack", "#B3FFB3")); }
            set { SetShapSettingValue("ColorPlanProductingBack", ColorTranslator.ToHtml(value), "生产中的计划进度背景颜色(进度正常)"); }
        }
        /// <summary>
        /// 生产中计划进度背景颜色(进度落后)
        /// </summary>
        public Color ColorPlanProductingBackWard
        {
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorPlanProductingBackWard", "#FFFF0000")); }
            set { SetShapSettingValue("ColorPlanProductingBackWard", ColorTranslator.ToHtml(value), "生产中的计划进度背景颜色(进度落后)"); }
        }
        /// <summary>
        /// 生产中计划进度背景颜色(进度提前)
        /// </summary>
        public Color ColorPlanProductingBackEarly
        {
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorPlanProductingBackEarly", "#0bb3e8")); }
            set { SetShapSettingValue("ColorPlanProductingBackEarly", ColorTranslator.ToHtml(value), "生产中的计划进度背景颜色(进度提前)"); }
        }


        /// <summary>
        /// 是否性能测试
        /// </summary>
        public Boolean IsPerformanceTesting
        {
            // Default false, stored like the other shape flags.
            get { return Convert.ToBoolean(Int32.Parse(GetShapSettingValue("IsPerformanceTesting", "0"))); }
            set { SetShapSettingValue("IsPerformanceTesting", value ? "1" : "0", "是否性能测试"); }
        }
        /// <summary>
        /// 行头分组宽度
        /// </summary>
        public Int32 LineHearGroupWidth
        {
            get { return Int32.Parse(GetShapSettingValue("LineHearGroupWidth", "60")); }
            set { SetShapSettingValue("LineHearGroupWidth", value.ToString(), "行头分组显示区域宽度"); }
        }
        /// <summary>
        /// 日历头关于月份的文本格式
        /// </summary>
        public String CaHearMonthFontName
        {
            get { return GetShapSettingValue("CaHearMonthFontName", "宋体"); }
            set { SetShapSettingValue("CaHearMonthFontName", value, "日历头关于月份的文本格式"); }
        }
        /// <summary>
        /// 日历头关于月份的文本格式
        /// </summary>
        public Single CaHearMonthFontSize
        {
            // Single.Parse and the setter's ToString both depend on the current culture, so a size
            // with a decimal part round-trips only within the same culture.
            get { return Single.Parse(GetShapSettingValue("CaHearMonthFontSize", "10")); }
            set { SetShapSettingValue("CaHearMonthFontSize", value.ToString(), "日历头关于月份的文本格式"); }
        }
        /// <summary>
        /// 日历头关于月份的文本格式
        /// </summary>
        public Int32 CaHearMonthFontBold
        {
            // The bold flag is kept as integer text rather than a boolean; default 0.
            get { return Int32.Parse(GetShapSettingValue("CaHearMonthFontBold", "0")); }
            set { SetShapSettingValue("CaHearMonthFontBold", value.ToString(), "日历头关于月份的文本格式"); }
        }
        /// <summary>
        /// 排产器默认文本格式
        /// </summary>
        public String SchedulingDefualtFontName
        {
            get { return GetShapSettingValue("SchedulingDefualtFontName", "宋体"); }
            set { SetShapSettingValue("SchedulingDefualtFontName", value, "排产器默认文本格式"); }
        }
        /// <summary>
        /// 排产器默认文本格式
        /// </summary>
        public Single SchedulingDefualtFontSize
        {
            // Default size 9, with the same culture-dependent parsing as the month header font
            // size.
            get { return Single.Parse(GetShapSettingValue("SchedulingDefualtFontSize", "9")); }
            set { SetShapSettingValue("SchedulingDefualtFontSize", value.ToString(), "排产器默认文本格式"); }
        }
        /// <summary>
        /// 排产器默认文本格式
        /// </summary>
        public Int32 SchedulingDefualtFontBold
        {
            get { return Int32.Parse(GetShapSettingValue("SchedulingDefualtFontBold", "0")); }
            set { SetShapSettingValue("SchedulingDefualtFontBold", value.ToString(), "排产器默认文本格式"); }
        }



        /// <summary>
        /// 加载图形设置到字典
        /// </summary>
        /// <param name="settingList"></param>
        protected void LoadShapeSettingDic(EntityList<UserParamSetting> settingList)
        {
            // Same loading pattern for SHAPESETTING entries.
            ShapeSettingDic.Clear();
            settingList.Where(p => p.Type == UserParamType.SHAPESETTING).ForEach(p =>
            {
                if (!ShapeSettingDic.ContainsKey(p.Code))
                {
                    ShapeSettingDic.Add(p.Code, p);
                }
            });
        }
        /// <summary>
        /// 获取计划显示Ilan配置的值
        /// </summary>
        /// <param name="code">唯一KEY</param>
        /// <param name="defValue">默认值</param>
        /// <returns></returns>
        private String GetShapSettingValue(String code, String defValue)
        {
            // Null test for use after ClearMemoryData, as with the other getters.
            if (ShapeSettingDic != null && ShapeSettingDic.ContainsKey(code))
            {
                return ShapeSettingDic[code].Value;
            }
            return defValue;
        }
        /// <summary>
        /// 设置计划设置ILan配置的值
        /// </summary>
        /// <param name="code">唯一KEY</param>
        /// <param name="value">值</param>
        /// <param name="description">描述</param>
        private void SetShapSettingValue(String code, String value, String description = "")
        {
            UserParamSetting setting = null;
            // No null test; a new entry records the description passed by the property, and Value
            // is then assigned to new and existing entries alike.
            if (ShapeSettingDic.ContainsKey(code))
            {
                setting = ShapeSettingDic[code];
            }
            else
            {
                setting = new UserParamSetting();
                setting.IdentityId = AppRuntime.IdentityId;
                setting.Code = code;
                setting.Type = UserParamType.SHAPESETTING;
                setting.Description = description;
                ShapeSettingDic.Add(code, setting);
            }
            setting.Value = value;
        }

        /// <summary>
        /// 保存计划设置设置
        /// </summary>
        public void SaveShapeSetting()
        {
            var list = new EntityList<UserParamSetting>();
            // Sends the changed shape settings in one batch; an empty selection skips the call.
            list.AddRange(ShapeSettingDic.Where(p => p.Value.PersistenceStatus != PersistenceStatus.Unchanged).Select(p => p.Value).ToList());

            if (list.Count > 0)
            {
                RepositoryFactory.Save(list);
            }
        }
        /// <summary>
        /// 重置计划设置设置
        /// </summary>
        public void ResetShapSetting()
        {
            var list = new EntityList<UserParamSetting>();
            // Stored entries are deleted and in-memory additions discarded, after which every
            // colour and flag getter returns its default.
            list.AddRange(ShapeSettingDic.Where(p => p.Value.PersistenceStatus != PersistenceStatus.Added).Select(p => p.Value).ToList());
            list.ForEach(p => p.PersistenceStatus = PersistenceStatus.Deleted);
            if (list.Count > 0)
            {
                RepositoryFactory.Save(list);
            }
            ShapeSettingDic.Clear();
        }
        #endregion
        #region TaskConfigSetting
        /// <summary>
        /// 加载计划配置到字典
        /// </summary>
        /// <param name="settingList"></param>
        protected void LoadTaskConfigDic(EntityList<UserParamSetting> settingList)
        {
            // Same loading pattern for TASKCONFIG entries.
            TaskConfigDic.Clear();
            settingList.Where(p => p.Type == UserParamType.TASKCONFIG).ForEach(p =>
            {
                if (!TaskConfigDic.ContainsKey(p.Code))
                {
                    TaskConfigDic.Add(p.Code, p);
                }
            });
        }
        /// <summary>
        /// 获取计划配置值
        /// </summary>
        public Dictionary<String, ShowTaskType> GetAllTaskConfigValue()
        {
            var dicResult = new Dictionary<String, ShowTaskType>();
            TaskConfigDic.Values.ForEach(p =>
            {
                // Value is parsed as an integer and cast to ShowTaskType without a defined-value
                // check; non-numeric text throws a FormatException.
                dicResult.Add(p.Code, (ShowTaskType)Convert.ToInt32(p.Value));
            });
            return dicResult;
        }
        /// <summary>
        /// 设置计划配置值
        /// </summary>
        public void SetTaskConfigValue(Dictionary<String, ShowTaskType> dic)
        {
            #region 处理存在的配置信息
            // Entries missing from the incoming dictionary are retired: never-saved ones removed
            // at once, stored ones marked Deleted for SaveTaskConfig.
            var removeList = TaskConfigDic.Values.Where(p => !dic.ContainsKey(p.Code)).ToList();
            removeList.Where(p => p.PersistenceStatus == PersistenceStatus.Added).ForEach(p =>
            {
                TaskConfigDic.Remove(p.Code);
            });
            removeList.Where(p => p.PersistenceStatus != PersistenceStatus.Added).ForEach(p =>
            {
                TaskConfigDic[p.Code].PersistenceStatus = PersistenceStatus.Deleted;
            });
            #endregion
            // Each incoming pair then goes through the single-value overload, creating entries for
            // new codes.
            dic.ForEach(p => SetTaskConfigValue(p.Key, p.Value));
        }
        /// <summary>
        /// 设置计划配置值到字典
        /// </summary>
        public void SetTaskConfigValue(String code, ShowTaskType value)
        {
            UserParamSetting setting = null;
            // No null test here; entries created here get no Description.
            if (TaskConfigDic.ContainsKey(code))
            {
                setting = TaskConfigDic[code];
            }
            else
            {
                setting = new UserParamSetting();
                setting.IdentityId = AppRuntime.IdentityId;
                setting.Code = code;
                setting.Type = UserParamType.TASKCONFIG;
                TaskConfigDic.Add(code, setting);
            }
            // The enum is stored as its underlying integer, for example a member with value 2
            // becomes "2".
            setting.Value = ((Int32)value).ToString();
        }

        /// <summary>
        /// 保存计划配置
        /// </summary>
        public void SaveTaskConfig()
        {
            var list = new EntityList<UserParamSetting>();
            // Updates, additions and deletions go to the repository in one batch.
            list.AddRange(TaskConfigDic.Where(p => p.Value.PersistenceStatus != PersistenceStatus.Unchanged).Select(p => p.Value).ToList());

            // Deleted codes are gathered before the save, then removed from the dictionary
            // afterwards so GetAllTaskConfigValue stops returning them.
            var lRomve = TaskConfigDic.Values.Where(p => p.PersistenceStatus == PersistenceStatus.Deleted).Select(p => p.Code).ToList();

            if (list.Count > 0)
            {
                RepositoryFactory.Save(list);
            }
            if (lRomve.Count > 0)
            {
                lRomve.ForEach(p => TaskConfigDic.Remove(p));
            }
        }
        /// <summary>
        /// 重置计划配置
        /// </summary>
        public void ResetTaskConfig()
        {
            var list = new EntityList<UserParamSetting>();
            // Same reset as the other categories: delete stored rows, drop in-memory additions,
            // then clear.
            list.AddRange(TaskConfigDic.Where(p => p.Value.PersistenceStatus != PersistenceStatus.Added).Select(p => p.Value).ToList());
            list.ForEach(p => p.PersistenceStatus = PersistenceStatus.Deleted);
            if (list.Count > 0)
            {
                RepositoryFactory.Save(list);
            }
            TaskConfigDic.Clear();
        }
        #endregion
        #region TaskHightLight配置
        /// <summary>
        /// 加载计划挡板到字典
        /// </summary>
        /// <param name="settingList"></param>
        protected void LoadTaskHightLightDic(EntityList<UserParamSetting> settingList)
        {
            // Same loading pattern for TASKHIGHTLIGHT entries.
            TaskHightLightDic.Clear();
            settingList.Where(p => p.Type == UserParamType.TASKHIGHTLIGHT).ForEach(p =>
            {
                if (!TaskHightLightDic.ContainsKey(p.Code))
                {
                    TaskHightLightDic.Add(p.Code, p);
                }
            });
        }
        /// <summary>
        /// 获取计划挡板配置值
        /// </summary>
        public Dictionary<String, Boolean> GetAllTaskHightLightValue()
        {
            var dicResult = new Dictionary<String, Boolean>();
            TaskHightLightDic.Values.ForEach(p =>
            {
                // Reads "True"/"False" text as written by SetTaskHightLightValue; a stored "1"
                // would throw a FormatException here.
                dicResult.Add(p.Code, Convert.ToBoolean(p.Value));
            });
            return dicResult;
        }
        /// <summary>
        /// 获取计划挡板配置
        /// </summary>
        /// <returns></returns>
        public List<PropertyInfo> GetTaskHightLightProperty()
        {
            // The list is built only when the cache is null or empty, so an empty result is
            // rebuilt on every call.
            if (HightLightPropertys == null || HightLightPropertys.Count == 0)
            {
                var type = typeof(ProductionTask);
                List<PropertyInfo> result = new List<PropertyInfo>();
                // Only enabled codes are used, each cut after its first underscore:
                // "ProductionTask_MouldBarId" gives "MouldBarId".
                var codeList = GetAllTaskHightLightValue().Where(p => p.Value).Select(p => p.Key.Substring(p.Key.IndexOf("_") + 1)).ToList();
                // With nothing enabled, a new list holding the MouldBarId property is returned and
                // the cache is left as it was, so this fallback is produced again on each call.
                if (codeList.Count == 0)
                    return new List<PropertyInfo>() { type.GetProperty("MouldBarId") };

                foreach (var item in codeList)
                {
                    var property = type.GetProperty(item);
                    // Codes with no matching public property on ProductionTask are skipped.
                    if (property != null)
                        result.Add(property);
                }
                // The result is cached until a single highlight value is set or ClearMemoryData
                // runs.
                HightLightPropertys = result;
            }
            return HightLightPropertys;
        }
        /// <summary>
        /// 设置计划挡板配置值到字典
        /// </summary>
        /// <param name="dic"></param>
        public void SetTaskHightLightValue(Dictionary<String, Boolean> dic)
        {
            #region 处理存在的配置信息
            // Same retirement of missing entries as for menu and task configuration: Added ones
            // removed, stored ones marked Deleted.
            var removeList = TaskHightLightDic.Values.Where(p => !dic.ContainsKey(p.Code)).ToList();
            removeList.Where(p => p.PersistenceStatus == PersistenceStatus.Added).ForEach(p =>
            {
                TaskHightLightDic.Remove(p.Code);
            });
            removeList.Where(p => p.PersistenceStatus != PersistenceStatus.Added).ForEach(p =>
            {
                TaskHightLightDic[p.Code].PersistenceStatus = PersistenceStatus.Deleted;
            });
            #endregion
            // Each incoming pair is then written through the single-value overload, which also
            // resets the cache.
            dic.ForEach(p => SetTaskHightLightValue(p.Key, p.Value));
        }

        /// <summary>
        /// 设置计划挡板配置值到字典
        /// </summary>
        /// <param name="code"></param>
        /// <param name="value"></param>
        public void SetTaskHightLightValue(String code, Boolean value)
        {
            // The cache is dropped before the change, so the next GetTaskHightLightProperty call
            // reflects the new flags.
            HightLightPropertys = null;
            UserParamSetting setting = null;
            if (TaskHightLightDic.ContainsKey(code))
            {
                setting = TaskHightLightDic[code];
            }
            else
            {
                setting = new UserParamSetting();
                setting.IdentityId = AppRuntime.IdentityId;
                setting.Code = code;
                setting.Type = UserParamType.TASKHIGHTLIGHT;
                TaskHightLightDic.Add(code, setting);
            }
            // bool.ToString writes "True" or "False", the form GetAllTaskHightLightValue reads
            // back.
            setting.Value = value.ToString();
        }
        /// <summary>
        /// 保存计划挡板配置
        /// </summary>
        public void SaveTaskHightLight()
        {
            var list = new EntityList<UserParamSetting>();
            // All changed entries, including ones marked Deleted, are saved together.
            list.AddRange(TaskHightLightDic.Where(p => p.Value.PersistenceStatus != PersistenceStatus.Unchanged).Select(p => p.Value).ToList());

            // Deleted codes are collected before the save and removed from the dictionary after
            // it.
            var lRomve = TaskHightLightDic.Values.Where(p => p.PersistenceStatus == PersistenceStatus.Deleted).Select(p => p.Code).ToList();

            if (list.Count > 0)
            {
                RepositoryFactory.Save(list);
            }
            if (lRomve.Count > 0)
            {
                lRomve.ForEach(p => TaskHightLightDic.Remove(p));
            }
        }
        #endregion
        /// <summary>
        /// 获取计划配置实体值
        /// </summary>
        /// <param name="taskType"></param>
        /// <param name="displayType">计划显示方式或计划挡板</param>
        /// <returns></returns>
        public static List<Tuple<Int32, String, String>> GetConfigProperty(Type taskType = null, TaskDisplayConfig displayType = TaskDisplayConfig.TASKCONFIG)
        {
            var result = new List<Tuple<Int32, String, String>>();
            // A null type falls back to ProductionTask, the type the menu and highlight lookups
            // resolve names against.
            if (taskType == null)
                taskType = typeof(ProductionTask);

            // Type.GetProperties returns public properties in no guaranteed order, and the result
            // is not sorted; Item1 carries the SortIndex for callers that need ordering.
            var properties = taskType.GetProperties();
            foreach (PropertyInfo propertyInfo in properties)
            {
                var atts = propertyInfo.GetCustomAttributes().ToList();
                // Only the first DisplayConfigAttribute on a property is considered.
                var attItems = atts.OfType<DisplayConfigAttribute>().FirstOrDefault();
                // The flag test needs every bit of displayType. A property marked TASKCONFIG and
                // TASKHIGHTLIGHT appears in both queries, while one marked only TASKHIGHTLIGHT is
                // left out of the default TASKCONFIG query.
                if (attItems != null)
                    if ((attItems.DisplayType & displayType) == displayType)
                    {
                        // Each tuple is (SortIndex, "TypeName_PropertyName", Caption). TypeName
                        // comes from taskType, so a different type passed in changes the prefix.
                        result.Add(Tuple.Create<Int32, String, String>(attItems.SortIndex, taskType.Name + "_" + propertyInfo.Name, attItems.Caption));
                    }
            }
            return result;
        }
        /// <summary>
        /// 获取计划挡板实体值
        /// </summary>
        /// <param name="taskType"></param>
        /// <returns></returns>
        public static List<Tuple<Int32, String, String>> GetHLConfigProperty(Type taskType = null)
        {
            // The same reflection scan, restricted to properties whose attribute includes the
            // TASKHIGHTLIGHT flag.
            return GetConfigProperty(taskType, TaskDisplayConfig.TASKHIGHTLIGHT);
        }
    }
}
