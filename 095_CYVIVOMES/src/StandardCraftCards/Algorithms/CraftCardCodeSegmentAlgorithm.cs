/*
 * Builds codes by prefixing each base sequence value with a key made from the entity's process
 * short code and the configured company code. GenerateSegment sets that key first and then calls
 * the base generation; GetSequenceBase passes the same key with the detail id and start value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common.Algorithm;
using CYVIVO.Common.Configs;
using CYVIVO.Core.Algorithms.Processs;
using CYVIVO.Core.Configs;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Services;

namespace CYVIVO.MES.StandardCraftCards.Algorithms
{
    /// <summary>
    /// 标准工艺卡序列生成
    /// </summary>
    [Serializable]
    [RootEntity]
    [Algorithm("标准工艺卡序号算法", typeof(SequenceConfig),AlgorithmType.EntityCodeSegment)]
    public class CraftCardCodeSegmentAlgorithm : SequenceAlgorithm
    {
        protected string Key { get; set; }

        public override IEnumerable<string> GenerateSegment(int qty)
        {
            // Key is set before base generation, since GetSequenceBase also reads it.
            BuildKey();

            var list=base.GenerateSegment(qty);
            // The prefix has no separator: key "AB-C01" and value "0001" give "AB-C010001". Select
            // is lazy, so Key is read when the result is enumerated.
            return list.Select(p=>this.Key+p);
        }

        private void BuildKey()
        {
            var dataEntity = this.Context.Data;
            // Rejects unsupported entities before the cast below.
            if (!(dataEntity is IProcessCodeSegment))
            {
                throw new ValidationException("{0}编码段无法生成编码。实体[{0}]未实现编码段接口[{1}]。"
                    .L10nFormat(dataEntity.GetType().FullName,
                        typeof(IProcessCodeSegment).FullName));
            }

            var crafCard = (IProcessCodeSegment)this.Context.Data;
            //防呆
            var processShortCode = crafCard.GetProcessShortCode();
            if (processShortCode.IsNullOrWhiteSpace())
                throw new ValidationException("工序缩写不能为空！");

            var companyValue = ConfigService.GetConfig(new CompanyCodeConfig());

            if (companyValue == null || companyValue.CompanyCode.IsNullOrWhiteSpace())
            {
                throw new ValidationException("公司代码未配置，请检查全局配置[{0}]"
                    .L10nFormat(typeof(CompanyCodeConfig).FullName));
            }

            // Short code "AB" and company code "C01" give "AB-C01".
            this.Key = processShortCode+"-"+companyValue.CompanyCode;
        }

        protected override SequenceBase GetSequenceBase(int startValue)
        {
            return AppRuntime.Service.Resolve<AlgorithmController>().GetSequence(this.Context.DetailId,startValue, Key);
        }
    }
}
