/*
 * Fills one segment of a security code with the data entity's GetDueDate result through
 * ISecuritySegment; no data yields an empty segment, and an entity without that interface raises a
 * ValidationException.
 */
namespace CYVIVO.MES.WOSecuritys.Algorithms {
	using System;
	using CYVIVO.Common.Algorithm;
	using CYVIVO.Domain;
	using CYVIVO.Domain.Validation;

	[Serializable, RootEntity]
	[Algorithm("防伪-到期日期编码段算法", typeof(CodeAlgorithmConfig), AlgorithmType.CustomeCode | AlgorithmType.Preset)]
	public class DueDateSegmentAlgorithm : EntityCodeAlgorithm {
		public override string GetCode() {
			var entity = this.Context.Data;
			if (entity == null) return "";
			if (entity is ISecuritySegment) {
				var sec = (ISecuritySegment) entity;
				return sec.GetDueDate();
			} else
				throw new ValidationException("{0}编码段无法生成编码。实体[{0}]未实现编码段接口[{1}]。".L10nFormat(entity.GetType().FullName, typeof(ISecuritySegment).FullName));
		}
	}
}
