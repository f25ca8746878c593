/*
 * Imports rows of a fixed nine-column sheet and turns them into saved SilkBackItem entities.
 * CreaetColumnValid registers one validator per column header. Besides rejecting bad cells, the
 * validators fill lookup caches: process ids, item ids and enum label maps.
 * ProcessBusinessDataHandle later reads those caches, so validation must run over the rows before
 * the handling step. Handling groups identical rows and finds or creates the entity keyed by
 * process, silk model, color and compare type. It copies the numeric and optional fields, saves
 * each entity in its own transaction and writes any save error back onto the rows.
 */
using CYVIVO.Common.ImportHelper;
using CYVIVO.Data;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.SilkWorkOrders.Enum;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Services;
using CYVIVO.Tech.Processs;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
namespace CYVIVO.MES.SilkWorkOrders
{
    /// <summary>
    /// With a transient lifetime, each resolution yields a fresh instance, so the caches below
    /// start empty for every import and are not shared between imports.
    /// </summary>
    [Service(FallbackType = typeof(ImportSilkBackItemHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class ImportSilkBackItemHandle : IBusinessImport
    {

        #region 自定义public/private属性
        /// <summary>
        /// Header names in column order. ColIndex reads cells by a header's position in this list,
        /// so incoming rows must carry their columns in exactly this order.
        /// </summary>
        public List<string> ColumnNameList { get; set; } = new List<string>()
        {
            "工序",
            "草丝型号",
            "颜色",
            "比对符号",
            "内控克重",
            "回料比例%（正常）",
            "回料比例%（美加澳）",
            "回料类型",
            "回料料号"
        };
        private const string EMPTY_FORMAT = "{0}为空";
        #endregion

        #region 接口方法
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }
        #endregion

        #region 业务方法
        /// <summary>
        /// An empty cell is reported by throwing ValidationException, never by returning false, so
        /// messageTip is always left empty.
        /// </summary>
        public bool ValidRequire(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            if (obj == null || obj.ToString().IsNullOrEmpty())
                throw new ValidationException(EMPTY_FORMAT.L10nFormat(nameof(obj)));
            return true;
        }


        /// <summary>
        /// Throws for an empty cell and for text that decimal.TryParse rejects, such as "12,5x".
        /// The parsed value is discarded because ProcessBusinessDataHandle converts the string
        /// again with Convert.ToDecimal.
        /// </summary>
        public bool ValidDecimal(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            if (obj == null || obj.ToString().IsNullOrEmpty())
                throw new ValidationException(EMPTY_FORMAT.L10nFormat(nameof(obj)));
            if (!decimal.TryParse(obj.ToString(), out decimal d))
                throw new ValidationException("{0}不为数字类型".L10nFormat(nameof(obj)));
            return true;
        }

        /// <summary>
        /// Label-to-enum map for BackItemType. ValidEnum fills it on first use, and
        /// ProcessBusinessDataHandle reads it again to convert the cell text.
        /// </summary>
        private Dictionary<string, System.Enum> dicBackItemType { get; set; } = new Dictionary<string, System.Enum>();

        /// <summary>
        /// Null is rejected by throwing. An empty or unknown label only returns false, with a tip
        /// listing the allowed labels.
        /// </summary>
        public bool ValidBackItemType(object obj, out string messageTip, DataRow dr)
        {
            if (obj == null)
                throw new ValidationException(EMPTY_FORMAT.L10nFormat(nameof(obj)));
            return ValidEnum<BackItemType>(dicBackItemType, obj.ToString(), out messageTip);
        }

        /// <summary>
        /// ProcessBusinessDataHandle indexes this map directly with each row's compare-type text,
        /// so it depends on validation having filled it.
        /// </summary>
        private Dictionary<string, System.Enum> dicCompareType { get; set; } = new Dictionary<string, System.Enum>();
        public bool ValidCompareType(object obj, out string messageTip, DataRow dr)
        {
            if (obj == null)
                throw new ValidationException(EMPTY_FORMAT.L10nFormat(nameof(obj)));
            return ValidEnum<CompareType>(dicCompareType, obj.ToString(), out messageTip);
        }

        /// <summary>
        /// Loads the enum's labels into the caller's map only while that map is empty, so later
        /// calls reuse the same entries, and lookups match the exact label text. If the map is
        /// still empty after loading, it throws. A label missing from the map returns false with a
        /// tip naming every allowed label joined by 、.
        /// </summary>
        public static bool ValidEnum<T>(Dictionary<string, System.Enum> checkTagRange, string context, out string messageTip)
        {
            bool result = true;

            if (!checkTagRange.Any())
            {
                var temp = ImportExtension.GetEnumLabel(typeof(T), string.Empty);
                if (temp.Any())
                {
                    temp.ForEach(item =>
                    {
                        checkTagRange.Add(item.Key, item.Value);
                    }
                   );
                }
            }

            messageTip = string.Empty;
            if (checkTagRange.Count == 0)
                throw new ValidationException("验证枚举是否有效时，{0}为空".L10nFormat(nameof(checkTagRange)));
            if (!checkTagRange.ContainsKey(context))
            {
                messageTip = "只能选择".L10N() + string.Join("、", checkTagRange.Keys.ToList());
                result = false;
            }
            return result;
        }


        Dictionary<string, double> ItemCodeDic = new Dictionary<string, double>();
        /// <summary>
        /// Blank cells pass without a lookup, including null, since Convert.ToString turns null
        /// into an empty string. An uncached code is resolved once through SilkBackItemController,
        /// and a found id is cached for GetItemId. An unknown code returns false and is not cached,
        /// so it is queried again on every row that carries it.
        /// </summary>
        private bool ValidItem(object obj, out string messageTip, DataRow row)
        {
            var result = true;
            messageTip = string.Empty;
            if (Convert.ToString(obj) == "")
            {
                return result;
            }
            if (ItemCodeDic == null)
            {
                ItemCodeDic = new Dictionary<string, double>();
            }
            if (!ItemCodeDic.ContainsKey(obj.ToString()))
            {
                var entity = AppRuntime.Service.Resolve<SilkBackItemController>().GetItemFromCode(obj.ToString());
                if (entity != null)
                {
                    ItemCodeDic.Add(obj.ToString(), entity.Id);
                }
                else
                {
                    messageTip = "不存在于系统".L10N();
                    result = false;
                }
            }
            return result;
        }



        Dictionary<string, double> ProcessCodeDic = new Dictionary<string, double>();
        /// <summary>
        /// Follows the same pattern as ValidItem, but resolves the cell as a process name and
        /// caches the id for GetProcessId.
        /// </summary>
        private bool ValidProcess(object obj, out string messageTip, DataRow row)
        {
            var result = true;
            messageTip = string.Empty;
            if (Convert.ToString(obj) == "")
            {
                return result;
            }
            if (ProcessCodeDic == null)
            {
                ProcessCodeDic = new Dictionary<string, double>();
            }
            if (!ProcessCodeDic.ContainsKey(obj.ToString()))
            {
                var entity = AppRuntime.Service.Resolve<SilkBackItemController>().GetProcessFromName(obj.ToString());
                if (entity != null)
                {
                    ProcessCodeDic.Add(obj.ToString(), entity.Id);
                }
                else
                {
                    messageTip = "不存在于系统".L10N();
                    result = false;
                }
            }
            return result;
        }


        /// <summary>
        /// IndexOf gives -1 for a header that is not in ColumnNameList.
        /// </summary>
        private int ColIndex(string columnName)
        {
            return this.ColumnNameList.IndexOf(columnName);
        }

        /// <summary>
        /// The 工序 and 回料料号 validators fill the id caches, and the two enum validators fill the
        /// label maps that handling reads. Returns this so the call can be chained.
        /// </summary>
        public IBusinessImport CreaetColumnValid()
        {

            ColumnValidList = new Dictionary<string, ValidColumn>();
            ColumnValidList.Add("工序", new ValidColumn(ImportDataType.Text, false, this.ValidProcess));
            ColumnValidList.Add("草丝型号", new ValidColumn(ImportDataType.Text, true, this.ValidRequire));
            ColumnValidList.Add("颜色", new ValidColumn(ImportDataType.Text, true, this.ValidRequire));
            ColumnValidList.Add("比对符号", new ValidColumn(ImportDataType.Text, false, this.ValidCompareType));
            ColumnValidList.Add("内控克重", new ValidColumn(ImportDataType.Text, true, this.ValidDecimal));
            ColumnValidList.Add("回料比例%（正常）", new ValidColumn(ImportDataType.Text, true, this.ValidDecimal));
            ColumnValidList.Add("回料比例%（美加澳）", new ValidColumn(ImportDataType.Text, true, this.ValidDecimal));
            ColumnValidList.Add("回料类型", new ValidColumn(ImportDataType.Text, false, this.ValidBackItemType));
            ColumnValidList.Add("回料料号", new ValidColumn(ImportDataType.Text, false, ValidItem));

            return this;
        }

        /// <summary>
        /// Returns 0 for any code not in the cache, which is the result for a blank cell; the
        /// handler treats 0 as "no item".
        /// </summary>
        private double GetItemId(string key)
        {
            if (ItemCodeDic.ContainsKey(key))
                return ItemCodeDic[key];
            return 0;
        }
        /// <summary>
        /// Works like GetItemId for process names. A blank process yields 0, which is passed
        /// unchanged to the lookup and stored on a new entity.
        /// </summary>
        private double GetProcessId(string key)
        {
            if (ProcessCodeDic.ContainsKey(key))
                return ProcessCodeDic[key];
            return 0;
        }

        public void ProcessBusinessDataHandle(DataRow[] drs)
        {

            // Grouping on all nine cell values collapses rows identical in every column into one
            // group, so they are saved once. DetailInfo keeps the group's rows so a save error can
            // be written to each of them. Rows differing in any cell stay separate, and each runs
            // its own lookup and save.
            var drsGp = drs.GroupBy(g => new
            {
                ProcessName = g.Field<string>(ColIndex("工序")),
                SilkModel = g.Field<string>(ColIndex("草丝型号")),
                Color = g.Field<string>(ColIndex("颜色")),
                CompareType = g.Field<string>(ColIndex("比对符号")),
                SilkWeight = g.Field<string>(ColIndex("内控克重")),
                BackItemRate = g.Field<string>(ColIndex("回料比例%（正常）")),
                BackItemRateA = g.Field<string>(ColIndex("回料比例%（美加澳）")),
                BackItemType = g.Field<string>(ColIndex("回料类型")),
                ItemCode = g.Field<string>(ColIndex("回料料号")),
            }).Select(inst => new
            {
                inst.Key.ProcessName,
                inst.Key.SilkModel,
                inst.Key.Color,
                inst.Key.CompareType,
                inst.Key.SilkWeight,
                inst.Key.BackItemRate,
                inst.Key.BackItemRateA,
                inst.Key.BackItemType,
                inst.Key.ItemCode,
                DetailInfo = inst
            });


            var silkBackItemControl = AppRuntime.Service.Resolve<SilkBackItemController>();

            foreach (var d in drsGp)
            {
                double itemid = GetItemId(d.ItemCode);
                double processId = GetProcessId(d.ProcessName);
                // Unlike the back-item type below, this cast has no blank check, so the text must
                // be a key that validation loaded into dicCompareType.
                CompareType comTp = (CompareType)dicCompareType[d.CompareType];

                // Looks up by the same four values that SilkBackItemConfig declares unique. When
                // nothing is found, a new entity gets a fresh id and those key values, so a
                // re-import updates rather than duplicates.
                var DeatilMain = silkBackItemControl.GetSilkBackItem(processId, d.SilkModel, d.Color, comTp);

                if (DeatilMain == null)
                {
                    DeatilMain = new SilkBackItem();
                    DeatilMain.GenerateId();
                    DeatilMain.ProcessId = processId;
                    DeatilMain.SilkModel = d.SilkModel;
                    DeatilMain.Color = d.Color;
                    DeatilMain.CompareType = comTp;
                }

                // These three values are overwritten on both new and existing entities; their
                // strings were already checked by ValidDecimal.
                DeatilMain.SilkWeight = Convert.ToDecimal(d.SilkWeight);
                DeatilMain.BackItemRate = Convert.ToDecimal(d.BackItemRate);
                DeatilMain.BackItemRateA = Convert.ToDecimal(d.BackItemRateA);

                // A blank type or a 0 item id leaves the entity's current value in place rather
                // than clearing it.
                if (d.BackItemType != "")
                {
                    BackItemType backItemType = (BackItemType)dicBackItemType[d.BackItemType];
                    DeatilMain.BackItemType = backItemType;
                }
                if (itemid != 0)
                {
                    DeatilMain.ItemId = itemid;
                }

                // Each group gets its own transaction, so a failure rolls back only this entity.
                // Earlier saves stay committed, and the loop moves on to the next group.
                try
                {
                    using (var tran = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
                    {
                        RepositoryFactory.Save(DeatilMain);
                        tran.Complete();
                    }
                }
                catch (Exception ex)
                {
                    // Prefers the inner exception's message when there is one, then appends it to
                    // the message column of every row in the group.
                    var msg = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
                    d.DetailInfo.ToList().BatchAppendText(ImportDataHandle.MessageColumnName, msg);
                }
            }
        }
        #endregion
    }
}
