/*
 * Covers two lookups. EnterpriseController.GetEnterpriseByCode must see a node only while
 * AppRuntime.InvOrg equals the node's InvOrgId. OrganizationController.GetByParentId must return
 * exactly the child whose TreePId points at the given parent.
 */
using System;
using System.Linq;
using CYVIVO.Common.Organizations;
using CYVIVO.Domain;
using CYVIVO.Resources.Enterprises;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 012 的企业模型按编码在当前库存组织中取节点；072 的组织机构按上级取下级
    /// </summary>
    [Collection("DataTests")]
    public class EnterpriseTreeTests
    {
        public EnterpriseTreeTests()
        {
            PartTables.Migrate(typeof(Enterprise), typeof(EnterpriseLevel), typeof(Organization), typeof(OrganizationLevel));
        }

        [Fact]
        public void An_enterprise_node_is_found_by_code_only_in_its_own_inventory_organization()
        {
            var tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            // The ambient inventory organization is switched to 7 to match the node. It is
            // restored in finally so the shared static does not leak into other tests.
            var invOrg = AppRuntime.InvOrg;
            AppRuntime.InvOrg = 7;
            try
            {
                var level = new EnterpriseLevel { Name = "L" + tag, Type = EnterpriseType.InnerOc };
                RF.Save(level);
                var factory = new Enterprise { Code = "F" + tag, Name = "F" + tag, LevelId = level.Id, InvOrgId = 7 };
                RF.Save(factory);
                var controller = AppRuntime.Service.Resolve<EnterpriseController>();

                Assert.Equal(factory.Id, controller.GetEnterpriseByCode("F" + tag).Id);
                // Same code, but with organization 8 current the lookup must return null instead
                // of the node saved under 7.
                AppRuntime.InvOrg = 8;
                Assert.Null(controller.GetEnterpriseByCode("F" + tag));
            }
            finally
            {
                AppRuntime.InvOrg = invOrg;
            }
        }

        [Fact]
        public void The_children_of_an_organization_are_those_whose_tree_parent_it_is()
        {
            var tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            var level = new OrganizationLevel { Code = "L" + tag, Name = "L" + tag, Type = OrganizationType.Group };
            RF.Save(level);
            // Parent and child share one level and InvOrgId 0, so TreePId is the only thing that
            // separates them.
            var parent = new Organization { Code = "P" + tag, Name = "P" + tag, LevelId = level.Id, InvOrgId = 0 };
            RF.Save(parent);
            var child = new Organization { Code = "C" + tag, Name = "C" + tag, LevelId = level.Id, InvOrgId = 0, TreePId = parent.Id };
            RF.Save(child);

            // The id is cast to int because GetByParentId takes one.
            var children = AppRuntime.Service.Resolve<OrganizationController>().GetByParentId((int)parent.Id);

            Assert.Equal(new[] { child.Id }, children.Select(o => o.Id));
        }
    }
}
