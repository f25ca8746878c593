/*
 * Produces an empty string for this code segment whether the data is missing or implements
 * ISecuritySegment; only data lacking that interface changes the outcome, raising a
 * ValidationException.
 */
using System;
using CYVIVO.Common.Algorithm;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;

namespace CYVIVO.MES.WOSecuritys.Algorithms {
	[Serializable, RootEntity]
	[Algorithm("防伪-批号编码段", typeof(CodeAlgorithmConfig), AlgorithmType.CustomeCode | AlgorithmType.Preset)]
	public class LotSegmentAlgorithm : EntityCodeAlgorithm {
		public override string GetCode() {
			var entity = this.Context.Data;
			if (entity == null) return "";
			if (entity is ISecuritySegment) {
				var sec = (ISecuritySegment)entity;
				return "";
			} else
				throw new ValidationException("{0}编码段无法生成编码。实体[{0}]未实现编码段接口[{1}]。".L10nFormat(entity.GetType().FullName, typeof(ISecuritySegment).FullName));
		}
	}
}
