/*
 * Hooks discriminator handling into repository data access. On insert, it stamps the entity with
 * the discriminator set in its repository's entity metadata. On query, it limits the main table
 * and any joined tables to rows that have their table's discriminator. The setting is looked up by
 * the property's name, and an empty or missing value turns filtering off for that table. Intercept
 * must run before the hooks take effect, and calling it twice subscribes each handler twice.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.ObjectModel;
using System.Linq;

namespace CYVIVO.Common.Discriminator;
/// <summary>
/// 鉴别器拦截器
/// </summary>
public class DiscriminatorInterceptor
{
    public static void Intercept()
    {
        RepositoryDataProvider.Inserting += RepositoryDataProvider_Inserting;
        RepositoryDataProvider.Querying += RepositoryDataProvider_Querying;
        // Puts the discriminator on the convention's list of properties excluded from column
        // mapping.
        EntityConvention.ExceptMapColumnProperties.Add(DiscriminatorExtension.DiscriminatorProperty);
    }

    private static void RepositoryDataProvider_Inserting(object sender, EntityCUDEventArgs e)
    {
        var dp = sender as RepositoryDataProvider;
        var discriminatorSetting = dp.Repository.EntityMeta.GetPropertyOrDefault<string>(DiscriminatorExtension.DiscriminatorProperty.Name, null);
        // Entities whose metadata has no discriminator are inserted unchanged.
        if (discriminatorSetting.IsNotEmpty())
        {
            DiscriminatorExtension.SetDiscriminator(e.Entity, discriminatorSetting);
        }
    }
    private static void RepositoryDataProvider_Querying(object sender, QueryingEventArgs e)
    {
        var dp = sender as RepositoryDataProvider;
        var discriminatorSetting = dp.Repository.EntityMeta.GetPropertyOrDefault<string>(DiscriminatorExtension.DiscriminatorProperty.Name, null);
        if (discriminatorSetting.IsNotEmpty())
        {
            new DiscriminatorWhereAppender
            {
                AddConditionToLast = true
            }.Append(e.Args.Query);
        }
        // Join filtering runs for every query, even when the main table has no discriminator,
        // because joined tables may have their own.
        new DiscriminatorJoinAppender().Append(e.Args.Query);
    }

    private class DiscriminatorJoinAppender : QueryNodeVisitor
    {
        public void Append(IQuery node)
        {
            this.Visit(node);
        }

        protected override IJoin VisitJoin(IJoin node)
        {
            var result = base.VisitJoin(node);
            var discriminatorSetting = node.Right.EntityRepository.EntityMeta.GetPropertyOrDefault<string>(DiscriminatorExtension.DiscriminatorProperty.Name, null);
            if (discriminatorSetting.IsNotEmpty())
            {
                var discriminatorColumn = node.Right.FindColumn(DiscriminatorExtension.DiscriminatorProperty);
                // ANDs the test onto the existing join condition. A joined table configured with
                // 'A' ends up with "existing condition AND discriminator = 'A'".
                node.Condition = QueryFactory.Instance.And(node.Condition, discriminatorColumn.Equal(discriminatorSetting));
            }
            return result;
        }
    }

    private class DiscriminatorWhereAppender : MainTableWhereAppender
    {
        protected override IConstraint GetCondition(ITableSource mainTable, IQuery query)
        {
            var discriminator = mainTable.FindColumn(DiscriminatorExtension.DiscriminatorProperty);
            // Returning null adds no discriminator filter for the main table.
            if (discriminator == null)
            {
                return null;
            }
            var discriminatorValue = mainTable.EntityRepository
                                              .EntityMeta.GetPropertyOrDefault(DiscriminatorExtension.DiscriminatorProperty.Name, default(string));
            return discriminator.Equal(discriminatorValue);
        }
    }
}
