/*
 * Defines one detail row of a QR code parse rule, which maps a parse field to the segment of the
 * scanned code that holds it. FieldIndex counts segments from 1. Each detail belongs to its
 * QrCodeParseRule through a parent reference stored in QrCodeParseRuleId. The config maps every
 * registered property to the entity's table and enables phantoms.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Packages.QrCodeParseRules
{
    /// <summary>
    /// 二维码解析规则明细：一个字段在二维码分段中的序号（从1开始）
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("二维码解析规则明细")]
    public class QrCodeParseRuleDetail : DataEntity
    {
        /// <summary>
        /// This is the parent reference, and its id is read as a non-nullable double through
        /// GetRefId. The sibling references that may be empty use GetRefNullableId instead.
        /// </summary>
        [Label("二维码解析规则")]
        public static readonly IRefIdProperty QrCodeParseRuleIdProperty = P<QrCodeParseRuleDetail>.RegisterRefId(e => e.QrCodeParseRuleId, ReferenceType.Parent);
        public double QrCodeParseRuleId
        {
            get { return (double)GetRefId(QrCodeParseRuleIdProperty); }
            set { SetRefId(QrCodeParseRuleIdProperty, value); }
        }

        public static readonly RefEntityProperty<QrCodeParseRule> QrCodeParseRuleProperty = P<QrCodeParseRuleDetail>.RegisterRef(e => e.QrCodeParseRule, QrCodeParseRuleIdProperty);
        /// <summary>
        /// 二维码解析规则
        /// </summary>
        public QrCodeParseRule QrCodeParseRule
        {
            get { return GetRefEntity(QrCodeParseRuleProperty); }
            set { SetRefEntity(QrCodeParseRuleProperty, value); }
        }

        [Label("解析字段")]
        public static readonly Property<ParseField> ParseFieldProperty = P<QrCodeParseRuleDetail>.Register(e => e.ParseField);
        /// <summary>
        /// 解析字段
        /// </summary>
        public ParseField ParseField
        {
            get { return GetProperty(ParseFieldProperty); }
            set { SetProperty(ParseFieldProperty, value); }
        }

        /// <summary>
        /// The index is one-based, so in a code split into three segments the first segment is 1
        /// and the last is 3.
        /// </summary>
        [Label("段序号")]
        public static readonly Property<int> FieldIndexProperty = P<QrCodeParseRuleDetail>.Register(e => e.FieldIndex);
        /// <summary>
        /// 字段所在的段（从1开始）
        /// </summary>
        public int FieldIndex
        {
            get { return GetProperty(FieldIndexProperty); }
            set { SetProperty(FieldIndexProperty, value); }
        }
    }

    internal class QrCodeParseRuleDetailConfig : EntityConfig<QrCodeParseRuleDetail>
    {
        protected override void ConfigMeta()
        {
            // MapTable is called with no table name here, unlike the EMS entities that pass one
            // explicitly, and MapAllProperties includes the parent id.
            Meta.MapTable().MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
