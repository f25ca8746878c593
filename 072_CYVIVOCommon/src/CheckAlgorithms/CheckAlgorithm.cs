/*
 * Base for check-bit algorithms: GenerateCheckBitCode validates the code, asks the subclass for
 * the bit through GetCheckBit, and places it with InsertCheckBit according to Context.Config. The
 * constructor creates an empty CheckContext, so Config has to be assigned before generating,
 * because InsertCheckBit reads InsertType and Position from it.
 */
namespace CYVIVO.Common.CheckAlgorithms
{
    using System;

    using CYVIVO.Common.CheckAlgorithms.Configs;
    using CYVIVO.Domain;

    [Serializable]
    [RootEntity]
    public abstract class CheckAlgorithm : ICheckAlgorithm
    {
        public ICheckContext Context { get; }

        protected abstract string GetCheckBit(string code);

        protected CheckAlgorithm()
        {
            this.Context = new CheckContext();
        }

        /// <summary>
        /// 根据条码、配置参数组装带校验位的条码
        /// </summary>
        public string GenerateCheckBitCode(string code)
        {
            // A null or empty code throws; a code that OnValidateCode rejects comes back
            // unchanged, with no check bit.
            if (!this.ValidateCode(code))
            {
                return code;
            }
            var checkBit = this.GetCheckBit(code);
            return this.InsertCheckBit(code, checkBit);
        }

        protected bool ValidateCode(string code)
        {
            if (code.IsNullOrEmpty())
            {
                throw new CYVIVO.Domain.Validation.ValidationException("编码不能为空。".L10N());
            }
            return this.OnValidateCode(code);
        }

        protected virtual bool OnValidateCode(string code)
        {
            return true;
        }

        protected virtual string InsertCheckBit(string code, string checkBit)
        {
            var newFullCode = code;
            var config = this.Context.Config;
            // Position counts from 1. With Front it is counted from the end: for code "12345" and
            // Position 3 the index is 5 - 2 = 3, giving "123" + bit + "45"; otherwise it is
            // counted from the start, giving "12" + bit + "345".
            var checkPosition = config.Position - 1;
            if (config.InsertType == InsertType.Front)
            {
                // A code no longer than the offset gets the bit at the far end of the counting
                // direction; Position 1 or less falls to the last branch, which puts the bit at
                // the near end.
                if (code.Length <= checkPosition)
                {
                    newFullCode = checkBit + newFullCode;
                }
                else if (checkPosition > 0)
                {
                    newFullCode = newFullCode.Insert(code.Length - checkPosition, checkBit);
                }
                else
                {
                    newFullCode += checkBit;
                }
            }
            else
            {
                if (code.Length <= checkPosition)
                {
                    newFullCode = newFullCode + checkBit;
                }
                else if (checkPosition > 0)
                {
                    newFullCode = newFullCode.Insert(checkPosition, checkBit);
                }
                else
                {
                    newFullCode = checkBit + newFullCode;
                }
            }

            return newFullCode;

        }
    }
}
