/*
 * Counter-based code algorithm that formats each value as zero-padded decimal, or in base 16 (HEX)
 * or base 32 (DUO) using a digit table kept in its context. The table maps 0–9 to '0'–'9' and
 * higher digits to letters from 'A' onward, skipping any letter listed in the config's
 * comma-separated DisableChars. Its counter row is the Sequence returned by
 * AlgorithmController.GetSequence for the context's DetailId and KeySegment. SequenceAlgorithm
 * reserves the values and calls ConvertValue for each one.
 */
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CYVIVO.Common.Algorithm
{
    /// <summary>
    /// 普通序列编码算法
    /// </summary>
    [Serializable, Algorithm("普通序列生成算法", typeof(_NormalSequence_.NormalSequenceConfig), AlgorithmType.Common), RootEntity]
    public class NormalSequence : SequenceAlgorithm
    {
        /// <summary>
        /// Context overrides the base property, so the NormalSequenceContext assigned here is the
        /// one every member reads, including base-class code, rather than the base's CommonContext.
        /// </summary>
        public NormalSequence() : base()
        {
            this.Context = new _NormalSequence_.NormalSequenceContext();
        }

        public override IContext Context { get; }

        public _NormalSequence_.NormalSequenceContext GetContext()
        {
            return this.Context as _NormalSequence_.NormalSequenceContext;
        }

        protected override string ConvertValue(int value, SequenceBase SequenceBase)
        {
            if (SequenceBase.Detail.Length < 1)
            {
                throw new ValidationException("编码长度：{0} 不能小于 1".L10nFormat(SequenceBase.Detail.Length));
            }

            string result = null;

            var config = GetConfig() as _NormalSequence_.NormalSequenceConfig;
            if (config == null)
            {
                throw new ValidationException("算法配置类为 Null".L10N());
            }

            // HEX gives radix 16 and DUO gives radix 32; every other system type falls through to
            // decimal formatting.
            if (config.SystemType == SystemType.HEX || config.SystemType == SystemType.DUO)
            {
                // Fills the digit table on first use; after that the table is reused.
                ComputeValueChar();//计算值
                int radix = 16;
                if (config.SystemType == SystemType.DUO)
                {
                    radix = 32;
                }
                result = ComputeResultByDic(value, radix, SequenceBase);
            }
            else
            {
                result = ("{0:D" + SequenceBase.Detail.Length.ToString() + "}").FormatArgs(value);
            }

            // Only the last Length characters are kept, so extra high digits are dropped: with
            // Length 3, decimal 7 becomes "007" and 12345 becomes "345".
            return result.Substring(result.Length - SequenceBase.Detail.Length);
        }

        /// <summary>
        /// Converts by repeated division and pushes each remainder's character; popping the stack
        /// yields the most significant digit first. For example, 255 in base 16 gives 15 then 15,
        /// which is "FF", padded to "00FF" for Length 4. A value of 0 skips the loop and becomes
        /// all '0's.
        /// </summary>
        protected virtual string ComputeResultByDic(int value, int divisor, SequenceBase sequence)
        {
            var resultSt = new Stack<char>();
            if (divisor <= 1)
            {
                throw new ArgumentException("除数不能小于等于1".L10N());
            }

            // The table is the one ComputeValueChar stored in the context.
            var dicValueChar = GetContext()?.DicValueChar;

            if (dicValueChar.IsNullOrEmpty())
            {
                throw new ValidationException("字典不能为空".L10N());
            }

            while (value != 0)
            {
                var vvv = value % divisor;
                if (dicValueChar.ContainsKey(vvv))
                {
                    resultSt.Push(dicValueChar[vvv]);
                }
                value /= divisor;
            }
            StringBuilder ss = new StringBuilder();
            while(resultSt.Count>0)
            {
                ss.Append(resultSt.Pop());
            }
            return ss.ToString().PadLeft(sequence.Detail.Length, '0');
        }

        /// <summary>
        /// Runs only while the table is empty, so DisableChars is read once for each context. HEX
        /// needs 6 letters and DUO needs 22 of the 26 from 'A' to 'Z', so DUO throws once more than
        /// 4 letters are disabled.
        /// </summary>
        protected virtual void ComputeValueChar()
        {
            var context = GetContext();
            var config = GetConfig() as _NormalSequence_.NormalSequenceConfig;
            if (context.DicValueChar.IsNullOrEmpty())
            {
                if (context.DicValueChar == null)
                {
                    context.DicValueChar = new Dictionary<int, char>();
                }

                // Entries are not trimmed, so "I, O" yields " O", which never matches a single
                // letter.
                var disableChars = config.DisableChars?.Split(',').ToList();
                if (config.SystemType == SystemType.HEX || config.SystemType == SystemType.DUO)
                {
                    char number = 'A';//定义起始字母
                    char maxChar = 'Z';
                    int radix = 16;
                    if (config.SystemType == SystemType.DUO)
                    {
                        radix = 32;
                    }
                    int i = 0;
                    while (i < radix)
                    {
                        if (i < 10)
                        {
                            context.DicValueChar.Add(i, (char)('0' + i)); //0- 9
                            i++;
                        }
                        else
                        {

                            if (number > maxChar)
                            {
                                throw new ValidationException("字符超出范围，请检查无效字符是否过多。".L10N());
                            }
                            // A disabled letter is skipped without advancing i, so the next
                            // allowed letter takes that digit value.
                            if (disableChars?.Contains(number.ToString()) == true)
                            {
                                number++;
                            }
                            else
                            {
                                context.DicValueChar.Add(i, number);
                                number++;
                                i++;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Requires a NormalSequenceConfig specifically, not just any SequenceConfig.
        /// </summary>
        protected override SequenceConfig GetConfig()
        {
            var result = Context.Config as _NormalSequence_.NormalSequenceConfig;
            if (result == null)
            {
                throw new ValidationException("算法配置类为 Null".L10N());
            }
            return result;
        }

        /// <summary>
        /// Resolves AlgorithmController from AppRuntime.Service, then finds or creates the Sequence
        /// row for this detail and key.
        /// </summary>
        protected override SequenceBase GetSequenceBase(int startValue)
        {
            var key = GetSequenceKey();
            var contrl = ((IServiceResolver)AppRuntime.Service).Resolve<AlgorithmController>();
            return contrl.GetSequence(Context.DetailId, startValue, key);
        }

        /// <summary>
        /// 编码段值范围
        /// </summary>
        protected virtual string GetSequenceKey()
        {
            // Gives null when Context or KeySegment is null; GetSequence then looks up the empty
            // key.
            return Context?.KeySegment;
        }
    }
}
