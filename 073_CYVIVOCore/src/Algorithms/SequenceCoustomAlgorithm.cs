/*
 * Hands out counters kept per sequence type and key in the SEQ_CUSTOM table through the
 * SequenceCustom entity. GetSeqCustomValue runs inside an autonomous transaction: it increments
 * the stored value by qty, inserts the row on first use, then re-reads it and commits. The caller
 * therefore receives the value after its own increment. SequenceCustomConfig maps the entity to
 * the table and indexes the Key column.
 */
using System;
using System.Data;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Core.Algorithms
{
    /// <summary>
    /// 自定义流水号：按序列类型和主键（如前缀）各自计数
    /// </summary>
    public static class SequenceCoustomAlgorithm
    {
        /// <summary>
        /// 取自定义流水号：计数加 qty 后返回新值（首次取时从 0 起加）。
        /// 在独立事务中执行，调用方事务回滚时已取的号不回退。
        /// </summary>
        /// <param name="seqType">序列类型</param>
        /// <param name="key">序列主键</param>
        /// <param name="qty">数量</param>
        public static int GetSeqCustomValue(int seqType, string key, int qty)
        {
            // A null key is normalised to an empty string before both the update and the lookup,
            // so null and empty keys share one counter.
            key = key ?? string.Empty;
            using (var ts = DbAccesserFactory.AutonomousTransactionScope(RepositoryFactory.Find<SequenceCustom>(), IsolationLevel.Unspecified))
            {
                // The increment is done in the database as an UPDATE, working from the stored
                // value rather than one read earlier. Example: with a stored value of 10 and qty
                // 3, the row becomes 13 and 13 is returned.
                var rows = DB.Update<SequenceCustom>().Set(p => p.CurrentValue, p => p.CurrentValue + qty)
                    .Where(p => p.SeqType == seqType && p.Key == key).Execute();
                // Zero affected rows means this type and key has never been used, so the row is
                // created with qty as its value; qty 3 gives 3.
                if (rows == 0)
                {
                    RepositoryFactory.Save(new SequenceCustom { SeqType = seqType, Key = key, CurrentValue = qty });
                }
                // Reading back after the update or insert returns this scope's value; ts.Complete
                // must run before the using block ends or the increment is not committed.
                var sequence = DB.Query<SequenceCustom>().Where(p => p.SeqType == seqType && p.Key == key).FirstOrDefault();
                ts.Complete();
                return sequence.CurrentValue;
            }
        }
    }

    /// <summary>
    /// 自定义序列
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("自定义序列")]
    public class SequenceCustom : DataEntity
    {
        /// <summary>
        /// 序列类型
        /// </summary>
        [Label("序列类型")]
        public static readonly Property<int> SeqTypeProperty = P<SequenceCustom>.Register(e => e.SeqType);

        public int SeqType
        {
            get { return this.GetProperty(SeqTypeProperty); }
            set { this.SetProperty(SeqTypeProperty, value); }
        }

        /// <summary>
        /// 序列主键
        /// </summary>
        [Label("序列主键")]
        public static readonly Property<string> KeyProperty = P<SequenceCustom>.Register(e => e.Key);

        public string Key
        {
            get { return this.GetProperty(KeyProperty); }
            set { this.SetProperty(KeyProperty, value); }
        }

        /// <summary>
        /// 当前值
        /// </summary>
        [Label("当前值")]
        public static readonly Property<int> CurrentValueProperty = P<SequenceCustom>.Register(e => e.CurrentValue);

        public int CurrentValue
        {
            get { return this.GetProperty(CurrentValueProperty); }
            set { this.SetProperty(CurrentValueProperty, value); }
        }
    }

    internal class SequenceCustomConfig : EntityConfig<SequenceCustom>
    {
        protected override void ConfigMeta()
        {
            // Every property becomes a column of SEQ_CUSTOM, and only Key gets an index of its
            // own.
            Meta.MapTable("SEQ_CUSTOM").MapAllProperties();
            Meta.Property(SequenceCustom.KeyProperty).ColumnMeta.HasIndex();
        }
    }
}
