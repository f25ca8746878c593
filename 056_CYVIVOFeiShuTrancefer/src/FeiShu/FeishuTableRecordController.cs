/*
 * Reads Feishu table data kept as three linked entities: a table config, its records, and each
 * record's field values. Every lookup first finds a config by app token and table id, then takes
 * records whose TableConfigId matches it, then field values whose TableRecordId is among those
 * records. A missing config or an empty record set gives an empty collection, never null. The
 * paged overload also writes the total into the caller's PagingInfo. A caller can page records
 * with GetRecordsBy and then load only that page's values with GetFieldValuesByRecordIds.
 */
using CYVIVO.Domain;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.FeiShu.Trancefer.FeiShu
{
    /// <summary>
    /// Because the constructor is protected, outside code cannot create this controller with new;
    /// it is built through derived or framework code.
    /// </summary>
    public class FeishuTableRecordController : DomainController
    {
        protected FeishuTableRecordController()
        {

        }

        /// <summary>
        /// Gathers the config's record ids into an in-memory list first. It then returns every
        /// field value whose TableRecordId is in that list, so the values of all records come back
        /// in one flat list.
        /// </summary>
        public virtual EntityList<FeishuTableFieldValue> GetBy(string appToken, string tableId)
        {
            // If several configs share the same token and table id, only the first one returned is
            // used.
            FeishuTableConfig config = Query<FeishuTableConfig>().Where(c => c.AppToken == appToken && c.TableId == tableId).FirstOrDefault();
            if (config == null) return new EntityList<FeishuTableFieldValue>();

            var recordIds = Query<FeishuTableRecord>().Where(r => r.TableConfigId == config.Id).Select(r => new {Id = r.Id}).ToList().Select(x => x.Id).ToList();
            // Returning here skips the field-value query when the config has no records.
            if (recordIds.Count == 0) return new EntityList<FeishuTableFieldValue>();

            return Query<FeishuTableFieldValue>().Where(fv => recordIds.Contains(fv.TableRecordId)).ToList();
        }

        /// <summary>
        /// 获取指定配置的所有记录（用于控制层筛选）
        /// </summary>
        public virtual EntityList<FeishuTableRecord> GetRecordsBy(string appToken, string tableId)
        {
            FeishuTableConfig config = Query<FeishuTableConfig>().Where(c => c.AppToken == appToken && c.TableId == tableId).FirstOrDefault();
            if (config == null) return new EntityList<FeishuTableRecord>();

            // Loads every record of the config with no paging, so the whole set is held in memory.
            return Query<FeishuTableRecord>().Where(r => r.TableConfigId == config.Id).ToList();
        }

        /// <summary>
        /// 获取指定配置的记录（支持分页和多字段关键词筛选）
        /// </summary>
        public virtual EntityList<FeishuTableRecord> GetRecordsBy(string appToken, string tableId, PagingInfo pagingInfo, string keyword = null)
        {
            FeishuTableConfig config = Query<FeishuTableConfig>().Where(c => c.AppToken == appToken && c.TableId == tableId).FirstOrDefault();
            if (config == null)
            {
                // Resetting the count keeps the caller's paging from showing a total left over
                // from an earlier call.
                pagingInfo.TotalCount = 0;
                return new EntityList<FeishuTableRecord>();
            }

            // A keyword that is null, empty or only whitespace takes the unfiltered branch.
            if (!string.IsNullOrWhiteSpace(keyword))
            {
                // 先获取所有匹配关键词的记录ID
                var matchedRecordIds = Query<FeishuTableFieldValue>().Where(fv =>
                    fv.TableRecord.TableConfig.AppToken == appToken &&
                    fv.TableRecord.TableConfig.TableId == tableId &&
                    fv.FieldValue.Contains("%" + keyword.Trim() + "%")
                ).Select(fv => new { Table_Record_Id = fv.TableRecordId }).ToList().Select(x => x.TableRecordId).Distinct().ToList();

                // When nothing matches, the count is zeroed and the record query is skipped.
                if (matchedRecordIds.Count == 0)
                {
                    pagingInfo.TotalCount = 0;
                    return new EntityList<FeishuTableRecord>();
                }

                // 设置总数
                pagingInfo.TotalCount = matchedRecordIds.Count;

                // 获取分页后的记录
                var result = Query<FeishuTableRecord>().Where(r =>
                    r.TableConfigId == config.Id &&
                    matchedRecordIds.Contains(r.Id)
                ).OrderBy(r => r.Id).ToList(pagingInfo);
                // The total is the number of distinct matched record ids, not the size of the
                // page. For example, 25 matches with a page size of 10 gives a total of 25 and a
                // page of at most 10 records.
                result.SetTotalCount(matchedRecordIds.Count);

                return result;
            }
            else
            {
                // 无关键词搜索，直接分页查询
                int recordCount = Query<FeishuTableRecord>().Where(r =>
                    r.TableConfigId == config.Id).Count();

                // The count runs as its own query before the page query. Ordering by Id keeps page
                // boundaries stable between requests.
                pagingInfo.TotalCount = recordCount;
                var result = Query<FeishuTableRecord>().Where(r =>
                    r.TableConfigId == config.Id).OrderBy(r => r.Id).ToList(pagingInfo);
                result.SetTotalCount(recordCount);
                return result;
            }
        }

        /// <summary>
        /// 根据记录ID列表获取字段值
        /// </summary>
        public virtual EntityList<FeishuTableFieldValue> GetFieldValuesByRecordIds(List<double> recordIds)
        {
            // A null or empty id list returns at once without querying.
            if (recordIds == null || recordIds.Count == 0)
                return new EntityList<FeishuTableFieldValue>();

            return Query<FeishuTableFieldValue>()
                .Where(fv => recordIds.Contains(fv.TableRecordId)).ToList();
        }

        /// <summary>
        /// 获取指定配置的所有不重复FIELD_NAME，按DISPLAY_ORDER排序
        /// </summary>
        public virtual List<string> GetDistinctFieldNames(string appToken, string tableId)
        {
            // Uses the same config lookup as the other methods, including taking only the first
            // match.
            FeishuTableConfig config = Query<FeishuTableConfig>().Where(c => c.AppToken == appToken && c.TableId == tableId).FirstOrDefault();
            if (config == null) return new List<string>();

            // 获取该配置下所有记录的ID
            var recordIds = Query<FeishuTableRecord>()
                .Where(r => r.TableConfigId == config.Id).Select(r => new {Id = r.Id}).ToList().Select(x=>x.Id).ToList();

            if (recordIds.Count == 0) return new List<string>();

            // 获取所有相关字段值，只选择FIELD_NAME和DISPLAY_ORDER字段以提高性能
            var fieldValues = Query<FeishuTableFieldValue>()
                .Where(fv => recordIds.Contains(fv.TableRecordId))
                .Select(fv => new { FIELD_NAME = fv.FieldName, DISPLAY_ORDER = fv.DisplayOrder }).ToList();

            // 创建字段名到最小DISPLAY_ORDER的映射，确保按显示顺序排序
            var fieldNameOrderMap = new Dictionary<string, int>();

            // Each name keeps its smallest order. For example, "Status" seen with orders 3 and
            // then 1 ends up mapped to 1. Null or empty names are skipped.
            foreach (var fieldValue in fieldValues)
            {
                if (!string.IsNullOrEmpty(fieldValue.FieldName))
                {
                    // 如果字段名尚未记录，或者当前记录的显示顺序更小，则更新
                    if (!fieldNameOrderMap.ContainsKey(fieldValue.FieldName) ||
                        fieldValue.DisplayOrder < fieldNameOrderMap[fieldValue.FieldName])
                    {
                        fieldNameOrderMap[fieldValue.FieldName] = fieldValue.DisplayOrder;
                    }
                }
            }

            // 按DISPLAY_ORDER排序后返回字段名
            var sortedFields = fieldNameOrderMap.OrderBy(kv => kv.Value).Select(kv => kv.Key).ToList();

            // Each name appears once, in ascending order of its smallest display order.
            return sortedFields;
        }
    }
}
