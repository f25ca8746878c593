/*
 * Builds a code segment from the entity in the algorithm's context by asking it, through
 * IProcessCodeSegment, for its process short code. An entity that does not implement the
 * interface, or that returns an empty code, causes a validation error. When there is no entity at
 * all, the segment is an empty string.
 */
using CYVIVO.Common.Algorithm;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.Core.Algorithms.Processs
{
    [Serializable]
    [Algorithm("工序缩写编码段算法", typeof(CodeAlgorithmConfig), AlgorithmType.CodeItem | AlgorithmType.CodeSegment)]
    [RootEntity]
    public class ProcessCodeSegmentAlgorithm : EntityCodeAlgorithm
    {
        public override string GetCode()
        {
            DataEntity entity = Context.Data;
            if (entity == null)
            {
                return "";
            }
            var dataType = entity.GetType();

            if (entity is IProcessCodeSegment)
            {
                IProcessCodeSegment dataEntity = (IProcessCodeSegment)entity;
                var codeValue = dataEntity.GetProcessShortCode();
                // Only null or empty is rejected here, so a short code made only of whitespace
                // passes through unchanged.
                if (codeValue.IsNullOrEmpty())
                    throw new ValidationException("{0}编码段无法生成编码。编码段接口[{1}]实现返回值为空。".L10nFormat(dataType.FullName, typeof(IProcessCodeSegment).FullName));

                return codeValue;
            }
            else
            {
                throw new ValidationException("{0}编码段无法生成编码。实体[{0}]未实现编码段接口[{1}]。".L10nFormat(dataType.FullName, typeof(IProcessCodeSegment).FullName));
            }
        }
    }

    /// <summary>
    /// Implemented by entities that can supply their own process short code to the segment
    /// algorithm.
    /// </summary>
    public interface IProcessCodeSegment
    {
        string GetProcessShortCode();
    }
}
