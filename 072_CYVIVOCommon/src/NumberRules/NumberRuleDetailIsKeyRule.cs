/*
 * Rejects a number-rule detail that is marked as a key when its segment's algorithm is a sequence
 * algorithm. It finds the loaded module whose assembly name equals the segment's DllName and
 * creates the segment's AlgorithmClass from that assembly. The rule breaks if the instance is a
 * SequenceAlgorithm or a subclass of it.
 */
using System.ComponentModel;
using System.Linq;

using CYVIVO.Common.Algorithm;

using CYVIVO;
using CYVIVO.MetaModel;

namespace CYVIVO.Common.NumberRules
{
    /// <summary>
    /// 序列生成算法的明细规则，不可设置为顺序主键
    /// </summary>
    [DisplayName("编码规则明细主键验证规则")]
    [Description("序列生成算法的编码规则明细，不可作为序列主键")]
    public class NumberRuleDetailIsKeyRule : CYVIVO.Domain.Validation.EntityRule<NumberRuleDetail>
    {
        public NumberRuleDetailIsKeyRule()
        {
            // Scope combines the Save and Create flags, so the check runs in either status.
            this.Scope = EntityStatusScopes.Save | EntityStatusScopes.Create;
        }

        protected override void Validate(CYVIVO.Domain.IEntity entity, RuleArgs e)
        {
            NumberRuleDetail detail = entity as NumberRuleDetail;

            if (detail.Segment != null)
            {
                if (detail.IsKey == true)
                {
                    var segment = detail.Segment;

                    //'编码段对象所在Dll
                    var _UtilityModule = AppRuntime.GetAllModules()
                        .FirstOrDefault(p => p.Assembly.GetName().Name == segment.DllName);

                    // If no module matches DllName, the type is not found, or the instance is not
                    // an ICodeAlgorithm, the result is null, fails the SequenceAlgorithm test and
                    // reports no error.
                    if (_UtilityModule != null)
                    {

                        //'编码算法类型实例
                        var _utilityImpl = _UtilityModule.Assembly.CreateInstance(segment.AlgorithmClass) as ICodeAlgorithm;

                        //序列算法只能设置规则编码明细为非主键，也就是顺序号属性不参与编码

                        //'获取编码算法类型，如果是序列类型，则不可设置为主键
                        if (_utilityImpl is SequenceAlgorithm)
                        {
                            e.BrokenDescription = "编码段[{0}]是序列生成算法，不可设置为序列主键。".L10nFormat(detail.Segment.Name);
                        }
                    }
                }
            }
        }
    }
}
