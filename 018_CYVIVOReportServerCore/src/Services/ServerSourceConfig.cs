/*
 * Maps ServerSource to the RPTS_SERVER_SOURCE table and declares its validation rules. Name and
 * source are required. The pair of source and level must not repeat, and the source must match an
 * http or https address pattern.
 */
using CYVIVO.MetaModel;
using CYVIVO.Domain.Validation;
using CYVIVO.Domain;      

namespace CYVIVO.ReportServerCore.Services
    {
    internal class ServerSourceConfig : EntityConfig<ServerSource>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("RPTS_SERVER_SOURCE")
                .MapAllProperties();
            // The columns are 200 and 2000 long, twice the MaxLength attributes of 100 and 1000 on
            // the entity.
            Meta.Property(ServerSource.SourceProperty).ColumnMeta
                .HasLength(200);
            Meta.Property(ServerSource.SourceDescriptionProperty).ColumnMeta
                .HasLength(2000);

            //启用虚拟字段
            Meta.EnablePhantoms();
            //关闭行列级权限
            Meta.DisableInvOrg();

            Meta.EnableSort();
        }

        protected override void AddValidations(IValidationDeclarer rules)
        {
            rules.Add(ServerSource.NameProperty, new RequiredRule());
            rules.Add(ServerSource.SourceProperty, new RequiredRule());
            // Uniqueness covers Source together with level, so the same address may be saved once
            // for each level.
            rules.Add(new NotDuplicateRule
            {
                Properties = { ServerSource.SourceProperty, ServerSource.SourceLevelsProperty },
                MessageBuilder = e => "源不能重复".L10N()
            });

            var pattern = @"((http|https)://)(([a-zA-Z0-9\._-]+\.[a-zA-Z]{2,6})|([0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3})|localhost)(:[0-9]{1,4})*(/[a-zA-Z0-9\&%_\./-~-]*)?";
            rules.AddRule(ServerSource.SourceProperty, new RegexMatchRule()
                {
                    Regex =  new System.Text.RegularExpressions.Regex(pattern),
                    MessageBuilder = o => "输入地址需要是http格式，例如：http://www.reports.example"
                });
            base.AddValidations(rules);
        }

    }

}
