/*
 * Supplies the company code as a code segment by reading the global company code configuration and
 * returning its value. It raises a validation error instead of ever returning an empty company
 * part.
 */
using CYVIVO.Common.Algorithm;
using CYVIVO.Domain.Validation;
using CYVIVO.ObjectModel;
using System;

using CYVIVO.Common.Configs;
using CYVIVO.ManagedProperty;
using CYVIVO.Core.Configs;

namespace CYVIVO.Core.Algorithms
{
    [Serializable]
    [Algorithm("公司代码编码段", typeof(SequenceConfig), AlgorithmType.CodeItem)]
    [RootEntity]
    public class CompanyCodeSegmentAlgorithm : EntityCodeAlgorithm
    {

        public override string GetCode()
        {
            var config =ConfigService.GetConfig(new CompanyCodeConfig());
            // A missing config object and a code that is null, empty or only whitespace both raise
            // the same error, which names the config type.
            if (null == config || config.CompanyCode.IsNullOrWhiteSpace())
            {
                throw new ValidationException("公司代码未配置，请检查全局配置[{0}]".L10nFormat(typeof(CompanyCodeConfig).FullName));
            }

            return config.CompanyCode;
        }


    }
}
