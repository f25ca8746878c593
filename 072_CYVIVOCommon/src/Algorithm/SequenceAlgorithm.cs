/*
 * Base class for counter-driven code algorithms. GenerateSegment reads the SequenceConfig and gets
 * the counter row from the subclass's GetSequenceBase. It then raises CurrentValue by qty times
 * Step in the database inside an autonomous transaction and formats each reserved value with
 * ConvertValue. GetStartSegment and GetEndSegment only preview values from the current
 * CurrentValue and never change the counter.
 */
using CYVIVO.Common.NumberRules;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CYVIVO.Common.Algorithm
{
    /// <summary>
    /// 自增序列算法
    /// </summary>
    [Serializable, RootEntity]
    public abstract class SequenceAlgorithm : ICodeAlgorithm
    {
        protected abstract SequenceBase GetSequenceBase(int startValue);

        public SequenceAlgorithm()
        {
            this.Context = new CommonContext();
        }

        public virtual IContext Context { get; }

        /// <summary>
        /// The increment is computed in SQL as CurrentValue + qty and then read back in the same
        /// transaction, so the value returned already includes this caller's increment.
        /// </summary>
        private int GetSeqValue<T>(double id, int qty) where T : SequenceBase
        {
            using (var ts = DbAccesserFactory.AutonomousTransactionScope(RepositoryFactory.Find<T>(), IsolationLevel.Unspecified))
            {
                DB.Update<T>().Set(p => p.CurrentValue, p => p.CurrentValue + qty).Where(p => p.Id == id).Execute();
                var result = DB.Query<T>().Select(p => (object)p.CurrentValue).Where(p => p.Id == id).FirstOrDefault<int>();
                ts.Complete();
                return result;
            }
        }

        /// <summary>
        /// Builds GetSeqValue&lt;T&gt; for the runtime type of the row through reflection, because
        /// the DB calls need the concrete entity type. Any exception reaches the caller wrapped in
        /// a TargetInvocationException.
        /// </summary>
        private int GetSeqValue(Type type, double id, int qty)
        {
            var method = new Func<double, int, int>(GetSeqValue<SequenceBase>).Method.GetGenericMethodDefinition().MakeGenericMethod(type);
            var result = method.Invoke(this, new object[] { id, qty });
            return (int)result;
        }

        public virtual IEnumerable<string> GenerateSegment(int qty)
        {
            if (qty < 1)
            {
                throw new ValidationException("生成序列的数量：{0} 不能小于 1".L10nFormat(qty));
            }

            SequenceConfig config = GetConfig();

            SequenceBase sequenceBase = GetSequenceBase(config.StartValue);
            // Worked example: qty 3, Step 2, counter at 10. The counter becomes 16, startValue is
            // 10, and the codes are for 10, 12 and 14. The counter is left on the next unused
            // value, and a new row starts at StartValue, so the first code issued is for
            // StartValue.
            var increment = qty * config.Step;
            int currentValue = GetSeqValue(sequenceBase.GetType(), sequenceBase.Id, increment);

            List<String> result = new List<String>();
            int startValue = currentValue - increment;

            for (int i = 0; i < qty; i++)
            {
                result.Add(ConvertValue(startValue, sequenceBase));
                startValue += config.Step;
            }

            return result;
        }

        /// <summary>
        /// 结束编码段返回
        /// </summary>
        /// <param name="qty"></param>
        /// <returns></returns>
        public virtual string GetEndSegment(int qty)
        {
            if (qty < 1)
            {
                throw new ValidationException("生成序列的数量：{0} 小于 1".L10nFormat(qty));
            }

            SequenceConfig config = GetConfig();
            SequenceBase sequenceBase = GetSequenceBase(config.StartValue);
            // Gives the last value that GenerateSegment(qty) would produce if it ran now: for
            // current 10, Step 2 and qty 3, that is 14. Nothing is reserved.
            var endValue = sequenceBase.CurrentValue + config.Step * (qty - 1);
            return ConvertValue(endValue, sequenceBase);
        }

        public virtual string GetStartSegment()
        {
            SequenceConfig config = GetConfig();
            SequenceBase sequenceBase = GetSequenceBase(config.StartValue);
            return ConvertValue(sequenceBase.CurrentValue, sequenceBase);
        }

        /// <summary>
        /// Formats the value as decimal zero-padded to Length, then keeps the last Length
        /// characters.
        /// </summary>
        protected virtual string ConvertValue(int value, SequenceBase SequenceBase)
        {
            if (SequenceBase.Detail.Length < 1)
            {
                throw new ValidationException("编码长度：{0} 不能小于 1".L10nFormat(SequenceBase.Detail.Length));
            }
            string result = ("{0:D" + SequenceBase.Detail.Length.ToString() + "}").FormatArgs(value);
            return result.Substring(result.Length - SequenceBase.Detail.Length);
        }

        /// <summary>
        /// Throws unless Context.Config is a SequenceConfig.
        /// </summary>
        protected virtual SequenceConfig GetConfig()
        {
            var result = Context.Config as SequenceConfig;
            if (result == null)
            {
                throw new ValidationException("算法配置类为 Null".L10N());
            }
            return result;
        }
    }
}
