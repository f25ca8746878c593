/*
 * Keeps one signed-in user's advanced-planning preferences as UserParamSetting records, split by
 * UserParamType into five dictionaries keyed by Code: display range, resource-group visibility,
 * menu checks, order Gantt layout and capacity-load shapes. Load fetches all these types in one
 * query for AppRuntime.IdentityId and passes the same list to each Load…Dic method, which keeps
 * only its own types. Typed properties read a record's text Value and parse it, falling back to a
 * built-in default when the code is absent; setters edit the existing record or add a new one for
 * the current identity. Nothing is written until a group's Save method sends every record whose
 * status is not Unchanged through RepositoryFactory.Save. Each Reset method deletes that group's
 * stored records and empties its dictionary, so its getters return to their defaults.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CYVIVO.APS.Common.UserParamSettings;
using CYVIVO.Domain;
using System.Drawing;

namespace CYVIVO.APS.Common.AdvancePlans
{
    /// <summary>
    /// 高级计划配置
    /// </summary>
    public class ApSetting
    {
        #region 【呈现范围配置】
        /// <summary>
        /// 开始偏移周数
        /// </summary>
        [DefaultValue(-5)]
        public int StartOffsetWeek
        {
            // Reads the stored text, or "-5" when the code is absent, and parses it with
            // int.Parse, so a non-numeric stored value throws FormatException instead of falling
            // back to the default.
            get { return int.Parse(GetShowRangeValue("StartOffsetWeek", "-5")); }
            // Only edits the in-memory record; the value reaches storage only when SaveShowRange
            // is called. The description text is used only if the record is created by this call.
            set { SetShowRangeValue("StartOffsetWeek", value.ToString(), "开始偏移周数"); }
        }

        /// <summary>
        /// 结束偏移周数
        /// </summary>
        [DefaultValue(20)]
        public int EndOffsetWeek
        {
            // Same int.Parse rule as StartOffsetWeek, with 20 as the default when no record
            // exists.
            get { return int.Parse(GetShowRangeValue("EndOffsetWeek", "20")); }
            set { SetShowRangeValue("EndOffsetWeek", value.ToString(), "结束偏移周数"); }
        }

        /// <summary>
        /// 水平预警值(%)
        /// </summary>
        public int LevelWarningValue
        {
            // Whole-number percentage; a stored fraction such as "80.5" fails int.Parse and
            // throws.
            get { return int.Parse(GetShowRangeValue("LevelWarningValue", "80")); }
            set { SetShowRangeValue("LevelWarningValue", value.ToString(), "水平预警值(%)"); }
        }

        /// <summary>
        /// 即时排程数据计算
        /// </summary>
        public bool IsSchedulingCalculation
        {
            // Stored as "1" or "0". int.Parse and then Convert.ToBoolean map any nonzero number to
            // true, so a stored "2" also reads as true, while the text "true" throws
            // FormatException.
            get { return Convert.ToBoolean(int.Parse(GetShowRangeValue("IsSchedulingCalculation", "1"))); }
            set { SetShowRangeValue("IsSchedulingCalculation", value ? "1" : "0", "即时排程数据计算"); }
        }

        /// <summary>
        /// 标准单位计算
        /// </summary>
        public bool IsStandardUnitCalculation
        {
            // Same "1"/"0" encoding as IsSchedulingCalculation, but defaults to false when no
            // record exists.
            get { return Convert.ToBoolean(int.Parse(GetShowRangeValue("IsStandardUnitCalculation", "0"))); }
            set { SetShowRangeValue("IsStandardUnitCalculation", value ? "1" : "0", "标准单位计算"); }
        }

        /// <summary>
        /// Must run before the typed getters can reflect stored values; until then every dictionary
        /// is empty and every getter returns its default.
        /// </summary>
        public void Load()
        {
            // AP_WEBWIDTHANDHEIGHT is fetched here but has no loader of its own; LoadShowRangeDic
            // puts those records into ShowRangeDic together with AP_SHOWRANG.
            List<UserParamType> paramTypes = new List<UserParamType>()
            {
                UserParamType.AP_SHOWRANG,
                UserParamType.AP_SHAPESETTING,
                UserParamType.AP_MENUCONFIG,
                UserParamType.AP_WORKSHOPCONFIG,
                UserParamType.AP_ORDERGANTTCONFIG,
                UserParamType.AP_WEBWIDTHANDHEIGHT
            };

            // One query for all six types. Each loader below clears only its own dictionary and
            // filters this same list by Type, so the loaders do not depend on each other's order.
            EntityList<UserParamSetting> settingList = AppRuntime.Service.Resolve<UserParamSettingController>().GetUserParamSetting(AppRuntime.IdentityId, paramTypes);

            //呈现参数
            LoadShowRangeDic(settingList);
            //产能负载图形化配置
            LoadShapeSettingDic(settingList);
            //高级计划页签菜单勾选状态配置
            LoadMenuConfigDic(settingList);
            //资源组可视化设置的参数
            LoadResourceGroupConfigDic(settingList);
            //订单甘特图配置的参数
            LoadOrderGanttConfigDic(settingList);
        }

        /// <summary>
        /// 呈现范围配置（暂时是只根据登录人）
        /// </summary>
        public Dictionary<string, UserParamSetting> ShowRangeDic { get; private set; } = new Dictionary<string, UserParamSetting>();
        /// <summary>
        /// Refreshes only the display-range group. Only AP_SHOWRANG is requested, so any
        /// AP_WEBWIDTHANDHEIGHT records that Load placed in ShowRangeDic are gone after this call.
        /// </summary>
        public void LoadShowRangeDic()
        {
            EntityList<UserParamSetting> settingList = AppRuntime.Service.Resolve<UserParamSettingController>().GetUserParamSetting(AppRuntime.IdentityId, new List<UserParamType>() { UserParamType.AP_SHOWRANG });
            LoadShowRangeDic(settingList);
        }

        /// <summary>
        /// Clears first so that a reload replaces the contents instead of merging with them. Both
        /// record types share one key space here. When two records have the same code, the first in
        /// list order is kept and later ones are ignored.
        /// </summary>
        protected void LoadShowRangeDic(EntityList<UserParamSetting> settingList)
        {
            ShowRangeDic.Clear();
            settingList.Where(p => p.Type == UserParamType.AP_SHOWRANG || p.Type == UserParamType.AP_WEBWIDTHANDHEIGHT).ForEach(p =>
            {
                if (!ShowRangeDic.ContainsKey(p.Code))
                {
                    ShowRangeDic.Add(p.Code, p);
                }
            });
        }

        /// <summary>
        /// Returns raw text and leaves parsing to the caller, so each default must be written in
        /// the same format its caller parses.
        /// </summary>
        private string GetShowRangeValue(string code, string defValue)
        {
            if (ShowRangeDic.ContainsKey(code))
                return ShowRangeDic[code].Value;
            return defValue;
        }

        /// <summary>
        /// Reuses an existing record whatever its Type, so a code loaded as AP_WEBWIDTHANDHEIGHT
        /// keeps that type. Only a new record gets AP_SHOWRANG, the current IdentityId and the
        /// given description. Adding the new record to the dictionary is what lets later getters
        /// see the value and lets SaveShowRange include it.
        /// </summary>
        private void SetShowRangeValue(string code, string value, string description = "")
        {
            UserParamSetting setting = null;
            if (ShowRangeDic.ContainsKey(code))
            {
                setting = ShowRangeDic[code];
            }
            else
            {
                setting = new UserParamSetting();
                setting.IdentityId = AppRuntime.IdentityId;
                setting.Code = code;
                setting.Type = UserParamType.AP_SHOWRANG;
                setting.Description = description;
                ShowRangeDic.Add(code, setting);
            }

            // Runs after either branch, so an existing record's Description is never changed, only
            // its Value.
            setting.Value = value;
        }

        /// <summary>
        /// Sends every record that is not Unchanged, whether new or edited, in one batch, and skips
        /// the repository call when nothing changed. The records stay in the dictionary after
        /// saving.
        /// </summary>
        public void SaveShowRange()
        {
            EntityList<UserParamSetting> settingList = new EntityList<UserParamSetting>();
            settingList.AddRange(ShowRangeDic.Where(p => p.Value.PersistenceStatus != Domain.PersistenceStatus.Unchanged).Select(p => p.Value).ToList());

            if (settingList.Count > 0)
            {
                RepositoryFactory.Save(settingList);
            }
        }

        /// <summary>
        /// Records with Insert status were never stored. They are left out of the delete batch and
        /// are simply dropped by the Clear below.
        /// </summary>
        public void ResetShowRange()
        {
            EntityList<UserParamSetting> settingList = new EntityList<UserParamSetting>();
            //只有存储的才能进行删除操作
            settingList.AddRange(ShowRangeDic.Where(p => p.Value.PersistenceStatus != Domain.PersistenceStatus.Insert).Select(p => p.Value).ToList());
            // Marks the same objects the dictionary holds, in place, before they are handed to the
            // repository.
            settingList.ForEach(p => p.PersistenceStatus = Domain.PersistenceStatus.Delete);
            if (settingList.Count > 0)
            {
                RepositoryFactory.Save(settingList);
            }

            // After this, every display-range getter returns its default until a setter or a load
            // adds records again.
            ShowRangeDic.Clear();
        }

        /// <summary>
        /// key的拼接符
        /// </summary>
        public static string KeySeparate
        {
            // Returns the same "|" text on every call; being static, it needs no loaded instance.
            get
            {
                return "|";
            }
        }
        #endregion

        #region 【资源组可视化配置】
        /// <summary>
        /// 资源组可视化设置的配置（暂时是只根据登录人设置）
        /// </summary>
        public Dictionary<string, UserParamSetting> ResourceGroupConfigDic { get; private set; } = new Dictionary<string, UserParamSetting>();
        /// <summary>
        /// Same clear-then-fill rule as the display range, limited to AP_WORKSHOPCONFIG records,
        /// keeping the first record for each code.
        /// </summary>
        protected void LoadResourceGroupConfigDic(EntityList<UserParamSetting> settingList)
        {
            ResourceGroupConfigDic.Clear();
            settingList.Where(p => p.Type == UserParamType.AP_WORKSHOPCONFIG).ForEach(p =>
            {
                if (!ResourceGroupConfigDic.ContainsKey(p.Code))
                {
                    ResourceGroupConfigDic.Add(p.Code, p);
                }
            });
        }

        /// <summary>
        /// 获取资源组是否隐藏的结果
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, bool> GetHideResourceGroupDic()
        {
            // Maps each code to its stored flag, "1" to true and "0" to false; a non-numeric Value
            // throws FormatException from Convert.ToInt32. Records that
            // SetResourceGroupConfigValue marked Delete stay in the dictionary until
            // SaveResourceGroupConfig runs, so they are still listed here until then.
            Dictionary<string, bool> dicResult = new Dictionary<string, bool>();

            ResourceGroupConfigDic.Values.ForEach(p =>
            {
                // Add cannot meet a duplicate key here, because every record's Code equals its key
                // in the source dictionary.
                dicResult.Add(p.Code, Convert.ToBoolean(Convert.ToInt32(p.Value)));
            });

            return dicResult;
        }

        /// <summary>
        /// Treats the argument as the complete desired set. Example: the dictionary holds stored A
        /// and unsaved B, and dic is {A:false, C:true}. B is removed outright, A stays and gets
        /// "0", and C is created with "1". If A were also missing from dic, A would stay in the
        /// dictionary marked Delete instead.
        /// </summary>
        public void SetResourceGroupConfigValue(Dictionary<string, bool> dic)
        {
            // ToList takes a snapshot, so the following lines can remove dictionary entries
            // without changing the sequence they iterate.
            List<UserParamSetting> delSettingList = ResourceGroupConfigDic.Values.Where(p => !dic.ContainsKey(p.Code)).ToList();
            //待删除的
            delSettingList.Where(p => p.PersistenceStatus == Domain.PersistenceStatus.Insert).ForEach(p => ResourceGroupConfigDic.Remove(p.Code));
            // Stored records stay in the dictionary marked Delete so that SaveResourceGroupConfig
            // can send the delete. If the same code comes back later, the setter reuses the record
            // and clears its Delete status.
            delSettingList.Where(p => p.PersistenceStatus != Domain.PersistenceStatus.Insert).ForEach(p => ResourceGroupConfigDic[p.Code].PersistenceStatus = Domain.PersistenceStatus.Delete);

            // Each pair goes through the single-code overload, so codes already present are
            // updated in place and missing codes get new records.
            dic.ForEach(p => SetResourceGroupConfigValue(p.Key, p.Value));
        }

        /// <summary>
        /// Sets one resource group's flag, reusing the record held for the code or creating one for
        /// the current identity.
        /// </summary>
        public void SetResourceGroupConfigValue(string code, bool value)
        {
            UserParamSetting setting = null;
            if (ResourceGroupConfigDic.ContainsKey(code))
            {
                setting = ResourceGroupConfigDic[code];
                // A record waiting to be deleted is switched back to Modified, so the pending
                // delete becomes an update carrying the new value.
                if (setting.PersistenceStatus == Domain.PersistenceStatus.Delete)
                    setting.PersistenceStatus = Domain.PersistenceStatus.Modified;
            }
            else
            {
                setting = new UserParamSetting();
                setting.IdentityId = AppRuntime.IdentityId;
                setting.Code = code;
                setting.Type = UserParamType.AP_WORKSHOPCONFIG;
                // The description is passed through L10N, unlike the display-range setter, which
                // stores its given text unchanged.
                setting.Description = "资源组可视配置".L10N();
                ResourceGroupConfigDic.Add(code, setting);
            }

            // Flags are stored as "1"/"0" text, the format GetHideResourceGroupDic parses back.
            setting.Value = value ? "1" : "0";
        }

        /// <summary>
        /// The batch holds inserts, updates and records marked Delete together, so one repository
        /// call applies all pending changes.
        /// </summary>
        public void SaveResourceGroupConfig()
        {
            EntityList<UserParamSetting> settingList = new EntityList<UserParamSetting>();
            settingList.AddRange(ResourceGroupConfigDic.Where(p => p.Value.PersistenceStatus != Domain.PersistenceStatus.Unchanged).Select(p => p.Value).ToList());
            // The codes of deleted records are collected before the save call. Afterwards they are
            // dropped from the dictionary so later reads and saves no longer see them.
            List<string> removeCodeList = ResourceGroupConfigDic.Values.Where(p => p.PersistenceStatus == Domain.PersistenceStatus.Delete).Select(p => p.Code).ToList();

            if (settingList.Count > 0)
            {
                RepositoryFactory.Save(settingList);
            }

            if (removeCodeList.Count > 0)
            {
                removeCodeList.ForEach(p => ResourceGroupConfigDic.Remove(p));
            }
        }

        /// <summary>
        /// Deletes only stored records; unsaved Insert records are just discarded by the Clear
        /// below.
        /// </summary>
        public void ResetResourceGroupConfig()
        {
            EntityList<UserParamSetting> settingList = new EntityList<UserParamSetting>();
            //只有存储的才能进行删除操作
            settingList.AddRange(ResourceGroupConfigDic.Where(p => p.Value.PersistenceStatus != Domain.PersistenceStatus.Insert).Select(p => p.Value).ToList());
            settingList.ForEach(p => p.PersistenceStatus = Domain.PersistenceStatus.Delete);
            if (settingList.Count > 0)
            {
                RepositoryFactory.Save(settingList);
            }

            // From here on GetHideResourceGroupDic returns an empty result until new flags are
            // set.
            ResourceGroupConfigDic.Clear();
        }
        #endregion

        #region 【菜单展开配置】
        /// <summary>
        /// 日期周期类型
        /// </summary>
        public DateCycleType Cycle
        {
            // Checks day, month and quarter in that order and returns the first whose menu record
            // holds "1". Anything else, including an empty dictionary, gives Week. Example: if
            // both 月 and 季 hold "1", the result is Month. There is no setter; the value follows
            // the menu records.
            get
            {
                if (MenuConfigDic.TryGetValue("日", out var value) && value.Value == "1")
                    return DateCycleType.Day;
                if (MenuConfigDic.TryGetValue("月", out value) && value.Value == "1")
                    return DateCycleType.Month;
                if (MenuConfigDic.TryGetValue("季", out value) && value.Value == "1")
                    return DateCycleType.Quarter;
                return DateCycleType.Week;
            }
        }

        /// <summary>
        /// 菜单展开勾选设置的配置（暂时是只根据登录人设置）
        /// </summary>
        public Dictionary<string, UserParamSetting> MenuConfigDic { get; private set; } = new Dictionary<string, UserParamSetting>();
        /// <summary>
        /// Same clear-then-fill rule, limited to AP_MENUCONFIG records, keeping the first record
        /// for each code.
        /// </summary>
        protected void LoadMenuConfigDic(EntityList<UserParamSetting> settingList)
        {
            MenuConfigDic.Clear();

            settingList.Where(p => p.Type == UserParamType.AP_MENUCONFIG).ForEach(p =>
            {
                if (!MenuConfigDic.ContainsKey(p.Code))
                {
                    MenuConfigDic.Add(p.Code, p);
                }
            });
        }

        /// <summary>
        /// 获取所有菜单的配置的结果
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, bool> GetAllMenuConfigValue()
        {
            // Maps each menu code to its "1"/"0" flag. Like the resource-group version, it still
            // lists records marked Delete until SaveMenuConfig runs.
            Dictionary<string, bool> dicResult = new Dictionary<string, bool>();

            MenuConfigDic.Values.ForEach(p =>
            {
                dicResult.Add(p.Code, Convert.ToBoolean(Convert.ToInt32(p.Value)));
            });

            return dicResult;
        }

        /// <summary>
        /// Treats the argument as the complete set of menu flags, with the same rules as
        /// SetResourceGroupConfigValue: unsaved codes missing from dic are removed and stored ones
        /// are marked Delete.
        /// </summary>
        public void SetMenuConfigValue(Dictionary<string, bool> dic)
        {
            List<UserParamSetting> delSettingList = MenuConfigDic.Values.Where(p => !dic.ContainsKey(p.Code)).ToList();
            //待删除的
            delSettingList.Where(p => p.PersistenceStatus == Domain.PersistenceStatus.Insert).ForEach(p => MenuConfigDic.Remove(p.Code));
            // A record marked Delete keeps its Value. Example: stored 日 holds "1" and dic lacks 日,
            // so Cycle still returns Day until SaveMenuConfig removes the record.
            delSettingList.Where(p => p.PersistenceStatus != Domain.PersistenceStatus.Insert).ForEach(p => MenuConfigDic[p.Code].PersistenceStatus = Domain.PersistenceStatus.Delete);

            dic.ForEach(p => SetMenuConfigValue(p.Key, p.Value));
        }

        /// <summary>
        /// Reuses the record held for the code or creates one for the current identity; a record
        /// marked Delete becomes Modified again.
        /// </summary>
        public void SetMenuConfigValue(string code, bool value)
        {
            UserParamSetting setting = null;
            if (MenuConfigDic.ContainsKey(code))
            {
                setting = MenuConfigDic[code];
                if (setting.PersistenceStatus == Domain.PersistenceStatus.Delete)
                    setting.PersistenceStatus = Domain.PersistenceStatus.Modified;
            }
            else
            {
                setting = new UserParamSetting();
                setting.IdentityId = AppRuntime.IdentityId;
                setting.Code = code;
                setting.Type = UserParamType.AP_MENUCONFIG;
                // New records get a localized description; an existing record keeps the one it was
                // loaded or created with.
                setting.Description = "高级计划菜单勾选配置".L10N();
                MenuConfigDic.Add(code, setting);
            }

            // Stored as "1"/"0" text, which Cycle compares against "1" and GetAllMenuConfigValue
            // parses.
            setting.Value = value ? "1" : "0";
        }

        /// <summary>
        /// Saves inserts, updates and deletes in one batch, then drops the deleted codes from the
        /// dictionary.
        /// </summary>
        public void SaveMenuConfig()
        {
            EntityList<UserParamSetting> settingList = new EntityList<UserParamSetting>();
            settingList.AddRange(MenuConfigDic.Where(p => p.Value.PersistenceStatus != Domain.PersistenceStatus.Unchanged).Select(p => p.Value).ToList());
            // Taken before the save call, so the codes still marked Delete at this point are the
            // ones removed afterwards.
            List<string> removeCodeList = MenuConfigDic.Values.Where(p => p.PersistenceStatus == Domain.PersistenceStatus.Delete).Select(p => p.Code).ToList();

            if (settingList.Count > 0)
            {
                RepositoryFactory.Save(settingList);
            }

            if (removeCodeList.Count > 0)
            {
                removeCodeList.ForEach(p => MenuConfigDic.Remove(p));
            }
        }

        /// <summary>
        /// Deletes only stored menu records; after the Clear, Cycle returns Week.
        /// </summary>
        public void ResetMenuConfig()
        {
            EntityList<UserParamSetting> settingList = new EntityList<UserParamSetting>();
            //只有存储的才能进行删除操作
            settingList.AddRange(MenuConfigDic.Where(p => p.Value.PersistenceStatus != Domain.PersistenceStatus.Insert).Select(p => p.Value).ToList());
            settingList.ForEach(p => p.PersistenceStatus = Domain.PersistenceStatus.Delete);
            if (settingList.Count > 0)
            {
                RepositoryFactory.Save(settingList);
            }

            MenuConfigDic.Clear();
        }
        #endregion

        #region 【订单甘特图配置】
        /// <summary>
        /// 行高
        /// </summary>
        public int RowHeight
        {
            // Parsed with int.Parse; 43 when no record exists.
            get { return int.Parse(GetOrderGanttConfigValue("RowHeight", "43")); }
            set { SetOrderGanttConfigValue("RowHeight", value.ToString(), "行高"); }
        }

        /// <summary>
        /// 一天时间宽度
        /// </summary>
        public int WholeDayWidth
        {
            // Parsed with int.Parse; 24 when no record exists. The setter's description text
            // differs from the XML summary but is used only for new records.
            get { return int.Parse(GetOrderGanttConfigValue("WholeDayWidth", "24")); }
            set { SetOrderGanttConfigValue("WholeDayWidth", value.ToString(), "一整天宽度"); }
        }

        /// <summary>
        /// 是否显示计划连线
        /// </summary>
        public bool IsShowConnector
        {
            // "1"/"0" flag, true by default; any nonzero stored number also reads as true.
            get { return Convert.ToBoolean(int.Parse(GetOrderGanttConfigValue("IsShowConnector", "1"))); }
            set { SetOrderGanttConfigValue("IsShowConnector", value ? "1" : "0", "是否显示计划连线"); }
        }

        /// <summary>
        /// 是否信息批注显示
        /// </summary>
        public bool IsShowTaskToolTip
        {
            get { return Convert.ToBoolean(int.Parse(GetOrderGanttConfigValue("IsShowTaskToolTip", "0"))); }
            set { SetOrderGanttConfigValue("IsShowTaskToolTip", value ? "1" : "0", "是否显示信息批注"); }
        }

        /// <summary>
        /// 是否显示工作时间
        /// </summary>
        public bool IsShowWorkingTime
        {
            get { return Convert.ToBoolean(int.Parse(GetOrderGanttConfigValue("IsShowWorkingTime", "1"))); }
            set { SetOrderGanttConfigValue("IsShowWorkingTime", value ? "1" : "0", "是否显示工作时间"); }
        }

        /// <summary>
        /// 订单是否连带移动
        /// </summary>
        public bool IsApAssociateMove
        {
            get { return Convert.ToBoolean(int.Parse(GetOrderGanttConfigValue("IsApAssociateMove", "0"))); }
            set { SetOrderGanttConfigValue("IsApAssociateMove", value ? "1" : "0", "订单是否连带移动"); }
        }

        /// <summary>
        /// 订单甘特图 工作时间背景色
        /// </summary>
        public Color ColorWorkingTime
        {
            // The setter stores the text produced by ColorTranslator.ToHtml and the getter parses
            // it back with FromHtml. The default text is used only when no record exists.
            get { return ColorTranslator.FromHtml(GetOrderGanttConfigValue("ColorWorkingTime", "#EBEBFF")); }
            set { SetOrderGanttConfigValue("ColorWorkingTime", ColorTranslator.ToHtml(value), "订单甘特图 工作时间背景色"); }
        }

        /// <summary>
        /// 订单甘特图 日期背景色
        /// </summary>
        public Color ColorDayBack
        {
            get { return ColorTranslator.FromHtml(GetOrderGanttConfigValue("ColorDayBack", "#FFFFFF")); }
            set { SetOrderGanttConfigValue("ColorDayBack", ColorTranslator.ToHtml(value), "订单甘特图 日期背景色"); }
        }

        /// <summary>
        /// 订单甘特图 生产订单背景色
        /// </summary>
        public Color ColorPoBack
        {
            get { return ColorTranslator.FromHtml(GetOrderGanttConfigValue("ColorPoBack", "#80FFFF")); }
            set { SetOrderGanttConfigValue("ColorPoBack", ColorTranslator.ToHtml(value), "订单甘特图 生产订单背景色"); }
        }

        /// <summary>
        /// 订单甘特图 已排订单的背景色
        /// </summary>
        public Color ColorSchedulingBack
        {
            // Unlike most color defaults here, this default text has eight hex digits.
            get { return ColorTranslator.FromHtml(GetOrderGanttConfigValue("ColorSchedulingBack", "#FF008000")); }
            set { SetOrderGanttConfigValue("ColorSchedulingBack", ColorTranslator.ToHtml(value), "订单甘特图 已排订单的背景色"); }
        }

        /// <summary>
        /// 订单甘特图 生产订单前景色
        /// </summary>
        public Color ColorPoFont
        {
            get { return ColorTranslator.FromHtml(GetOrderGanttConfigValue("ColorPoFont", "#000000")); }
            set { SetOrderGanttConfigValue("ColorPoFont", ColorTranslator.ToHtml(value), "订单甘特图 生产订单前景色"); }
        }

        /// <summary>
        /// 订单甘特图 制程工艺单背景色
        /// </summary>
        public Color ColorPoTechBack
        {
            get { return ColorTranslator.FromHtml(GetOrderGanttConfigValue("ColorPoTechBack", "#FF90EE90")); }
            set { SetOrderGanttConfigValue("ColorPoTechBack", ColorTranslator.ToHtml(value), "订单甘特图 制程工艺单背景色"); }
        }

        /// <summary>
        /// 订单甘特图 制程工艺单前景色
        /// </summary>
        public Color ColorPoTechFont
        {
            get { return ColorTranslator.FromHtml(GetOrderGanttConfigValue("ColorPoTechFont", "#000000")); }
            set { SetOrderGanttConfigValue("ColorPoTechFont", ColorTranslator.ToHtml(value), "订单甘特图 制程工艺单前景色"); }
        }

        /// <summary>
        /// 时间刻度的分割线颜色
        /// </summary>
        public Color ColorHourScaleLine
        {
            get { return ColorTranslator.FromHtml(GetOrderGanttConfigValue("ColorHourScaleLine", "#FFC0C0C0")); }
            set { SetOrderGanttConfigValue("ColorHourScaleLine", ColorTranslator.ToHtml(value), "时间刻度的分割线颜色"); }
        }

        /// <summary>
        /// 任务截止日期线颜色
        /// </summary>
        public Color ColorDeliveryDay
        {
            get { return ColorTranslator.FromHtml(GetOrderGanttConfigValue("ColorDeliveryDay", "#ea3e1c")); }
            set { SetOrderGanttConfigValue("ColorDeliveryDay", ColorTranslator.ToHtml(value), "任务截止日期线颜色"); }
        }

        /// <summary>
        /// 生产线、日期分割线 是否显示为虚线
        /// </summary>
        public bool FacilityLineDashStyle
        {
            // "1"/"0" flag, true by default, read through the same int.Parse and Convert.ToBoolean
            // path as the other flags.
            get { return Convert.ToBoolean(int.Parse(GetOrderGanttConfigValue("FacilityLineDashStyle", "1"))); }
            set { SetOrderGanttConfigValue("FacilityLineDashStyle", value ? "1" : "0", "生产线、日期分割线 是否虚线显示"); }
        }

        /// <summary>
        /// 生产线、日期分割线颜色
        /// </summary>
        public Color ColorFacilityDayLine
        {
            get { return ColorTranslator.FromHtml(GetOrderGanttConfigValue("ColorFacilityDayLine", "#FFC0C0C0")); }
            set { SetOrderGanttConfigValue("ColorFacilityDayLine", ColorTranslator.ToHtml(value), "生产线、日期分割线颜色"); }
        }

        /// <summary>
        /// 订单甘特图配置（暂时是只根据登录人设置）
        /// </summary>
        private Dictionary<string, UserParamSetting> OrderGanttConfigDic = new Dictionary<string, UserParamSetting>();
        /// <summary>
        /// Unlike the other dictionaries, this one is a private field, so outside code reaches it
        /// only through the typed Gantt properties and the Save and Reset methods. It is filled
        /// with AP_ORDERGANTTCONFIG records, keeping the first record for each code.
        /// </summary>
        protected void LoadOrderGanttConfigDic(EntityList<UserParamSetting> settingList)
        {
            OrderGanttConfigDic.Clear();
            settingList.Where(p => p.Type == UserParamType.AP_ORDERGANTTCONFIG).ForEach(p =>
            {
                if (!OrderGanttConfigDic.ContainsKey(p.Code))
                {
                    OrderGanttConfigDic.Add(p.Code, p);
                }
            });
        }

        /// <summary>
        /// Returns the raw stored text or the caller's default; parsing is done by each property.
        /// </summary>
        private string GetOrderGanttConfigValue(string code, string defValue)
        {
            if (OrderGanttConfigDic.ContainsKey(code))
                return OrderGanttConfigDic[code].Value;
            return defValue;
        }

        /// <summary>
        /// Reuses the record held for the code, keeping its description, or creates an
        /// AP_ORDERGANTTCONFIG record for the current identity with the given description.
        /// </summary>
        private void SetOrderGanttConfigValue(string code, string value, string description = "")
        {
            UserParamSetting setting = null;
            if (OrderGanttConfigDic.ContainsKey(code))
            {
                setting = OrderGanttConfigDic[code];
            }
            else
            {
                setting = new UserParamSetting();
                setting.IdentityId = AppRuntime.IdentityId;
                setting.Code = code;
                setting.Type = UserParamType.AP_ORDERGANTTCONFIG;
                setting.Description = description;
                OrderGanttConfigDic.Add(code, setting);
            }

            // Only the in-memory record changes; SaveOrderGanttConfig must run to store it.
            setting.Value = value;
        }

        /// <summary>
        /// Sends every changed Gantt record in one batch; no call is made when nothing changed.
        /// </summary>
        public void SaveOrderGanttConfig()
        {
            EntityList<UserParamSetting> settingList = new EntityList<UserParamSetting>();
            settingList.AddRange(OrderGanttConfigDic.Where(p => p.Value.PersistenceStatus != Domain.PersistenceStatus.Unchanged).Select(p => p.Value).ToList());

            if (settingList.Count > 0)
            {
                RepositoryFactory.Save(settingList);
            }
        }

        /// <summary>
        /// Deletes only stored Gantt records and then clears the dictionary, so every Gantt
        /// property returns its default.
        /// </summary>
        public void ResetOrderGanttConfig()
        {
            EntityList<UserParamSetting> settingList = new EntityList<UserParamSetting>();
            //只有存储的才能进行删除操作
            settingList.AddRange(OrderGanttConfigDic.Where(p => p.Value.PersistenceStatus != Domain.PersistenceStatus.Insert).Select(p => p.Value).ToList());
            settingList.ForEach(p => p.PersistenceStatus = Domain.PersistenceStatus.Delete);
            if (settingList.Count > 0)
            {
                RepositoryFactory.Save(settingList);
            }

            OrderGanttConfigDic.Clear();
        }

        #endregion

        #region 【设备中心图形化】
        /// <summary>
        /// 图形配置参数（暂时是只根据登录人设置）
        /// </summary>
        public Dictionary<string, UserParamSetting> ShapeSettingDic { get; private set; } = new Dictionary<string, UserParamSetting>();

        /// <summary>
        /// 产能含外协
        /// </summary>
        public bool InCapacityOutMade
        {
            // "1"/"0" flag, false by default, parsed like the other flags.
            get { return Convert.ToBoolean(int.Parse(GetShapSettingValue("InCapacityOutMade", "0"))); }
            set { SetShapSettingValue("InCapacityOutMade", value ? "1" : "0", "产能含外协"); }
        }

        /// <summary>
        /// 产能含加班
        /// </summary>
        public bool InCapacityOT
        {
            get { return Convert.ToBoolean(int.Parse(GetShapSettingValue("InCapacityOT", "1"))); }
            set { SetShapSettingValue("InCapacityOT", value ? "1" : "0", "产能含加班"); }
        }

        /// <summary>
        /// 产能含利用率
        /// </summary>
        public bool InCapacityUtilizationRate
        {
            get { return Convert.ToBoolean(int.Parse(GetShapSettingValue("InCapacityUtilizationRate", "1"))); }
            set { SetShapSettingValue("InCapacityUtilizationRate", value ? "1" : "0", "产能含利用率"); }
        }

        /// <summary>
        /// 负载含外协
        /// </summary>
        public bool InLoadingOutMade
        {
            // "1"/"0" flag, false by default.
            get { return Convert.ToBoolean(int.Parse(GetShapSettingValue("InLoadingOutMade", "0"))); }
            set
            {
                // Turning this filter on while InLocked is on switches InLocked off first. Turning
                // it off leaves InLocked unchanged.
                if (value && InLocked)
                    InLocked = false;
                SetShapSettingValue("InLoadingOutMade", value ? "1" : "0", "负载含外协");
            }
        }

        /// <summary>
        /// 实单/非实单
        /// </summary>
        public bool InLoadingReal
        {
            get { return Convert.ToBoolean(int.Parse(GetShapSettingValue("InLoadingReal", "0"))); }
            set
            {
                // Same rule as InLoadingOutMade: switching this on while InLocked is on clears
                // InLocked first.
                if (value && InLocked)
                    InLocked = false;
                SetShapSettingValue("InLoadingReal", value ? "1" : "0", "实单/非实单");
            }
        }

        /// <summary>
        /// 已排/未排
        /// </summary>
        public bool InLoadingArrange
        {
            get { return Convert.ToBoolean(int.Parse(GetShapSettingValue("InLoadingArrange", "0"))); }
            set
            {
                // Same rule again, which keeps the locked view apart from all three loading
                // filters.
                if (value && InLocked)
                    InLocked = false;
                SetShapSettingValue("InLoadingArrange", value ? "1" : "0", "已排/未排");
            }
        }

        /// <summary>
        /// 已锁定/未锁定
        /// </summary>
        public bool InLocked
        {
            get { return Convert.ToBoolean(int.Parse(GetShapSettingValue("InLocked", "0"))); }
            set
            {
                // Turning InLocked on first switches off the three loading filters. Those setters
                // receive false, so they never touch InLocked again and the calls do not recurse.
                // Example: with InLoadingReal on, setting InLocked to true writes "0" for
                // InLoadingReal and then "1" for InLocked.
                if (value)
                {
                    InLoadingReal = false;
                    InLoadingArrange = false;
                    InLoadingOutMade = false;
                }
                // Turning InLocked off does not restore the loading filters it cleared earlier.
                SetShapSettingValue("InLocked", value ? "1" : "0", "已锁定/未锁定");
            }

        }

        /// <summary>
        /// 资源负荷下限(%)
        /// </summary>
        public int LowerLimitLoading
        {
            // Whole-number percentage, 10 by default; a fractional stored text fails int.Parse.
            get { return int.Parse(GetShapSettingValue("LowerLimitLoading", "10")); }
            set { SetShapSettingValue("LowerLimitLoading", value.ToString(), "资源负荷下限(%)"); }
        }

        /// <summary>
        /// 资源负荷上限(%)
        /// </summary>
        public int UpperLimitLoading
        {
            // Whole-number percentage, 120 by default. It is stored separately from
            // LowerLimitLoading.
            get { return int.Parse(GetShapSettingValue("UpperLimitLoading", "120")); }
            set { SetShapSettingValue("UpperLimitLoading", value.ToString(), "资源负荷上限(%)"); }
        }

        /// <summary>
        /// 配额提前天数
        /// </summary>
        public int QuotaAdvanceDays
        {
            // Whole days, 5 by default. The setter's description is shorter than the XML summary
            // and is used only for a new record.
            get { return int.Parse(GetShapSettingValue("QuotaAdvanceDays", "5")); }
            set { SetShapSettingValue("QuotaAdvanceDays", value.ToString(), "提前天数"); }
        }

        /// <summary>
        /// 配额延误天数
        /// </summary>
        public int QuotaDelayDays
        {
            // Whole days, 7 by default, parsed with int.Parse.
            get { return int.Parse(GetShapSettingValue("QuotaDelayDays", "7")); }
            set { SetShapSettingValue("QuotaDelayDays", value.ToString(), "延误天数"); }
        }

        /// <summary>
        /// 配额工序间空隙天数
        /// </summary>
        public int QuotaGapDays
        {
            // Whole days, 3 by default, parsed with int.Parse.
            get { return int.Parse(GetShapSettingValue("QuotaGapDays", "3")); }
            set { SetShapSettingValue("QuotaGapDays", value.ToString(), "工序间空隙天数"); }
        }

        /// <summary>
        /// 低负荷数
        /// </summary>
        public double LowLoadingRate
        {
            // The stored text is parsed as a double, so values saved from a fraction, such as
            // "82.5", round-trip as well as whole numbers.
            get { return double.Parse(GetShapSettingValue("LowLoadingRate", "80")); }
            // Stores value.ToString(), the same text the getter later reads back with
            // double.Parse.
            set { SetShapSettingValue("LowLoadingRate", value.ToString(), "低负荷数(%)"); }
        }

        /// <summary>
        /// Color stored as ColorTranslator.ToHtml text under its code; the description argument is
        /// the only label these color properties carry.
        /// </summary>
        public Color ColorCapacityOutMade
        {
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorCapacityOutMade", "#EFEFEF")); }
            set { SetShapSettingValue("ColorCapacityOutMade", ColorTranslator.ToHtml(value), "外协产能"); }
        }

        public Color ColorCapacityOT
        {
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorCapacityOT", "#EF5AA1")); }
            set { SetShapSettingValue("ColorCapacityOT", ColorTranslator.ToHtml(value), "加班产能"); }
        }

        public Color ColorCapacity
        {
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorCapacity", "#33FF00")); }
            set { SetShapSettingValue("ColorCapacity", ColorTranslator.ToHtml(value), "标准产能"); }
        }

        public Color ColorLoadingOutMade
        {
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorLoadingOutMade", "#ABABAB")); }
            set { SetShapSettingValue("ColorLoadingOutMade", ColorTranslator.ToHtml(value), "外协负载"); }
        }

        public Color ColorLoadingUnReview
        {
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorLoadingUnReview", "#CC6633")); }
            set { SetShapSettingValue("ColorLoadingUnReview", ColorTranslator.ToHtml(value), "未评审负载"); }
        }

        public Color ColorLoadingReview
        {
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorLoadingReview", "#663300")); }
            set { SetShapSettingValue("ColorLoadingReview", ColorTranslator.ToHtml(value), "已评审负载"); }
        }

        public Color ColorLoadingReal
        {
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorLoadingReal", "#FFFF00")); }
            set { SetShapSettingValue("ColorLoadingReal", ColorTranslator.ToHtml(value), "实单负载"); }
        }

        public Color ColorLoadingUnReal
        {
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorLoadingUnReal", "#BFBF00")); }
            set { SetShapSettingValue("ColorLoadingUnReal", ColorTranslator.ToHtml(value), "非实单负载"); }
        }

        public Color ColorLoadingArrange
        {
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorLoadingArrange", "#B8741A")); }
            set { SetShapSettingValue("ColorLoadingArrange", ColorTranslator.ToHtml(value), "已排负载"); }
        }

        public Color ColorDelayLoadingArrange
        {
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorDelayLoadingArrange", "#ff0000")); }
            set { SetShapSettingValue("ColorDelayLoadingArrange", ColorTranslator.ToHtml(value), "已排延期负载"); }
        }

        public Color ColorLoadingUnArrange
        {
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorLoadingUnArrange", "#A30014")); }
            set { SetShapSettingValue("ColorLoadingUnArrange", ColorTranslator.ToHtml(value), "未排负载"); }
        }

        public Color ColorLoadingLocked
        {
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorLoadingLocked", "#AAAAAA")); }
            set { SetShapSettingValue("ColorLoadingLocked", ColorTranslator.ToHtml(value), "已锁定负载"); }
        }

        public Color ColorLoadingUnLocked
        {
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorLoadingUnLocked", "#DDDDDD")); }
            set { SetShapSettingValue("ColorLoadingUnLocked", ColorTranslator.ToHtml(value), "未锁定负载"); }
        }

        public Color ColorOverloadingBorder
        {
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorOverloadingBorder", "#FF0000")); }
            set { SetShapSettingValue("ColorOverloadingBorder", ColorTranslator.ToHtml(value), "超负荷边框"); }
        }

        public Color ColorNormalBorder
        {
            get { return ColorTranslator.FromHtml(GetShapSettingValue("ColorNormalBorder", "#F2F2F2")); }
            set { SetShapSettingValue("ColorNormalBorder", ColorTranslator.ToHtml(value), "正常负荷边框"); }
        }

        /// <summary>
        /// Static layout sizes, shared by all instances and never saved with the user settings; a
        /// change affects every instance for the rest of the process.
        /// </summary>
        public static int LabelRegionHeight { get; set; } = 35;
        public static int SpanWidth { get; set; } = 8;
        public static int PillarInterval { get; set; } = 3;
        public static int BlockWidth { get; set; } = 90;
        public static int BlockHeight { get; set; } = 130;

        /// <summary>
        /// Same clear-then-fill rule, limited to AP_SHAPESETTING records, keeping the first record
        /// for each code.
        /// </summary>
        protected void LoadShapeSettingDic(EntityList<UserParamSetting> settingList)
        {
            ShapeSettingDic.Clear();
            settingList.Where(p => p.Type == UserParamType.AP_SHAPESETTING).ForEach(p =>
            {
                if (!ShapeSettingDic.ContainsKey(p.Code))
                {
                    ShapeSettingDic.Add(p.Code, p);
                }
            });
        }

        /// <summary>
        /// Returns the raw stored text or the caller's default; each shape property does its own
        /// parsing.
        /// </summary>
        private string GetShapSettingValue(string code, string defValue)
        {
            if (ShapeSettingDic.ContainsKey(code))
                return ShapeSettingDic[code].Value;
            return defValue;
        }

        /// <summary>
        /// Reuses the record held for the code, keeping its description, or creates an
        /// AP_SHAPESETTING record for the current identity. The InLocked setters call this several
        /// times in a row, each on its own code.
        /// </summary>
        private void SetShapSettingValue(string code, string value, string description = "")
        {
            UserParamSetting setting = null;
            if (ShapeSettingDic.ContainsKey(code))
            {
                setting = ShapeSettingDic[code];
            }
            else
            {
                setting = new UserParamSetting();
                setting.IdentityId = AppRuntime.IdentityId;
                setting.Code = code;
                setting.Type = UserParamType.AP_SHAPESETTING;
                setting.Description = description;
                ShapeSettingDic.Add(code, setting);
            }

            setting.Value = value;
        }

        /// <summary>
        /// Sends every changed shape record in one batch; the records stay in the dictionary
        /// afterwards.
        /// </summary>
        public void SaveShapeSetting()
        {
            EntityList<UserParamSetting> settingList = new EntityList<UserParamSetting>();
            settingList.AddRange(ShapeSettingDic.Where(p => p.Value.PersistenceStatus != Domain.PersistenceStatus.Unchanged).Select(p => p.Value).ToList());

            if (settingList.Count > 0)
            {
                RepositoryFactory.Save(settingList);
            }
        }

        /// <summary>
        /// Deletes only stored shape records; unsaved ones are dropped by the Clear.
        /// </summary>
        public void ResetShapSetting()
        {
            EntityList<UserParamSetting> settingList = new EntityList<UserParamSetting>();
            //只有存储的才能进行删除操作
            settingList.AddRange(ShapeSettingDic.Where(p => p.Value.PersistenceStatus != Domain.PersistenceStatus.Insert).Select(p => p.Value).ToList());
            settingList.ForEach(p => p.PersistenceStatus = Domain.PersistenceStatus.Delete);
            if (settingList.Count > 0)
            {
                RepositoryFactory.Save(settingList);
            }

            // After this, every shape getter returns its default, and InLocked and the loading
            // filters all read as false.
            ShapeSettingDic.Clear();
        }
        #endregion
    }
}
