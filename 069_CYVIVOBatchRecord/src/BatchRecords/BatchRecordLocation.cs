/*
 * Defines the storage location entity that batch records and operation history rows point to, with
 * a Code used as its display member and a Name, mapped to MES_BATCH_RECORD_LOC. Its config adds a
 * rule that rejects a Code already used by another location, checked on both add and update.
 */
using CYVIVO.BatchRecord.Configs;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.BatchRecord.BatchRecords
{
    /// <summary>
    /// 批记录库位
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("批记录库位")]
    [DisplayMember(nameof(Code))]
    [EntityWithConfig(typeof(LocLabelTemplateConfig))]
    public class BatchRecordLocation : DataEntity
    {
        #region Code

        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<BatchRecordLocation>.Register(e => e.Code);

        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        #endregion

        #region Name

        [Label("名称")]
        public static readonly Property<string> NameProperty = P<BatchRecordLocation>.Register(e => e.Name);

        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        #endregion
    }

    internal class BatchRecordLocationConfig : EntityConfig<BatchRecordLocation>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("MES_BATCH_RECORD_LOC").MapAllProperties();

            Meta.EnablePhantoms();
        }

        protected override void AddValidations(IValidationDeclarer rules)
        {
            base.AddValidations(rules);

            // The rule covers CodeProperty alone, so two locations may share a Name but not a
            // Code. Because the scope includes Update, changing an existing location's code to one
            // already in use is rejected too, with the localized message built here.
            rules.AddRule(new NotDuplicateRule
            {
                Properties = { BatchRecordLocation.CodeProperty },
                MessageBuilder = o => "库位已存在".L10N()
            }, new RuleMeta
            {
                Scope = EntityStatusScopes.Add | EntityStatusScopes.Update
            });
        }
    }
}
