/*
 * Limits entities to an inventory organisation through framework hooks that Intercept registers.
 * When entity metadata is configured, mapped tables get the org feature turned on. After that,
 * inserts are stamped with the current org id, and queries, joins and executed statements get an
 * org filter. InvOrgConstraint builds the filter from DistributionContext.ClientContext, so
 * InvOrgs scopes change what later statements see. Intercept must run before metadata is
 * configured, or that step never reaches the handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.MetaModel;
using CYVIVO.Context;
using AppContext = CYVIVO.Context.AppContext;

namespace CYVIVO.Common.InvOrg
{
    public class InvOrgIdInterceptor
    {
        /// <summary>
        /// Calling this twice subscribes every handler twice. It also takes INV_ORG_ID out of
        /// convention column mapping.
        /// </summary>
        public static void Intercept()
        {
            EntityMetaRepository.EntityMetaConfigured += EntityMetaRepository_EntityMetaConfigured;

            RepositoryDataProvider.Inserting += RepositoryDataProvider_Inserting;
            RepositoryDataProvider.Querying += RepositoryDataProvider_Querying;

            RepositoryDataProvider.Executing += RepositoryDataProvider_Executing;


            EntityConvention.ExceptMapColumnProperties.Add(InvOrgIdExtension.INV_ORG_IDProperty);
        }
        private const string IgnoredInvOrgIdDataKey = "IgnoredInvOrgIdDataKey";
        public static List<string> IgnoredAssembly
        {
            get
            {
                if (AppContext.Items.TryGetValue<object>(IgnoredInvOrgIdDataKey, out var value))
                {
                    if (value is List<string> list) return list;
                }

                var result = new List<string>() { "CYVIVO" };

                AppContext.Items[IgnoredInvOrgIdDataKey] = result;
                return result;
            }
        }

        static void RepositoryDataProvider_Executing(object sender, ExecutingEventArgs e)
        {
            var repoDataProvider = sender as RepositoryDataProvider;

            var meta = repoDataProvider.Repository.EntityMeta;
            if (meta.GetPropertyOrDefault("@IsInvOrgIdEnabled", false))
            {
                var mainTable = e.Args.MainTable;

                var column = mainTable.FindColumn(InvOrgIdExtension.INV_ORG_IDProperty);
                // If the table has no org column, or filtering is disabled, the statement's Where
                // stays unchanged.
                if (column is null) { return; }
                var constrint = InvOrgConstraint(column);
                if (constrint is not null)
                {
                    e.Args.Where = e.Args.Where.And(constrint);
                }
            }
        }

        private static void EntityMetaRepository_EntityMetaConfigured(object sender, EntityMetaEventArgs e)
        {
            if (e.Meta.TableMeta is null || e.Meta.TableMeta.IsMappingTabel == false)
            {
                return;
            }
            // An explicit false turns the feature off. An unset value enables it unless the
            // entity's assembly is ignored. An explicit true always enables it.
            var hasInvOrgId = e.Meta.GetPropertyOrDefault<bool?>("@IsInvOrgIdEnabled");
            if (hasInvOrgId == false) return;

            if (e.Meta.GetPropertyOrDefault<bool?>("@IsInvOrgIdEnabled") is null
                && IgnoredAssembly.Contains(e.Meta.EntityType.Assembly.GetName().Name))
                return;
            e.Meta.EnableInvOrg();
        }

        private static void RepositoryDataProvider_Inserting(object sender, EntityCUDEventArgs e)
        {
            var repoDataProvider = sender as RepositoryDataProvider;

            var meta = repoDataProvider.Repository.EntityMeta;
            if (meta.GetPropertyOrDefault("@IsInvOrgIdEnabled", false))
            {
                e.Entity.SetInvOrgId( AppRuntime.InvOrg);
            }
        }

        private static void RepositoryDataProvider_Querying(object sender, QueryingEventArgs e)
        {
            // Adds the org filter to the main table first, then to the On condition of each join
            // whose right side is org-enabled.
            var whereAppender = new OrgWhereAppender { AddConditionToLast = true };
            whereAppender.Append(e.Args.Query);

            var joinAppender = new OrgJoinAppender();
            joinAppender.Append(e.Args.Query);
        }

        private class OrgJoinAppender : QueryNodeVisitor
        {
            public void Append(IQuery node)
            {
                this.Visit(node);
            }

            protected override IJoin VisitJoin(IJoin node)
            {
                var join = base.VisitJoin(node);

                if (node.Right.EntityRepository.EntityMeta.GetPropertyOrDefault("@IsInvOrgIdEnabled", false))
                {
                    var column = node.Right.FindColumn(InvOrgIdExtension.INV_ORG_IDProperty);

                    node.Condition = QueryFactory.Instance.And(node.Condition, InvOrgConstraint(column));
                }

                return join;
            }
        }

        private class OrgWhereAppender : MainTableWhereAppender
        {
            protected override IConstraint GetCondition(ITableSource mainTable, IQuery query)
            {
                // A false @IsInvOrgIdEnabled in AppContext.Items turns off the main-table filter
                // for this context, even for enabled entities. Joins and executed statements do
                // not check this key.
                if (AppContext.Items.ContainsKey("@IsInvOrgIdEnabled") &&  !Convert.ToBoolean(AppContext.Items["@IsInvOrgIdEnabled"]))
                {
                    return null;
                }
                
                if (!mainTable.EntityRepository.EntityMeta.GetPropertyOrDefault("@IsInvOrgIdEnabled", false))
                {
                    return null;
                }

                var column = mainTable.FindColumn(InvOrgIdExtension.INV_ORG_IDProperty);
                if (column is null) { return null; }

                return InvOrgConstraint(column);
            }
        }
        
        static IConstraint InvOrgConstraint(IColumnNode orgId)
        {
            var isDisableInvOrg = DistributionContext.ClientContext["IsDisableInvOrg"];
            // Only a boxed true disables filtering. For example, after InvOrgs.With a list of 3
            // and 7, the column must be IN (3, 7). With neither key set, it must equal
            // AppRuntime.InvOrg.
            if (true.Equals(isDisableInvOrg))
                return null;

            var invOrgs = DistributionContext.ClientContext["InvOrgs"];
            if (invOrgs != null)
                return orgId.In(invOrgs);

            return orgId.Equal(AppRuntime.InvOrg);
        }
    }
}
