/*
 * Builds the list UI template for announcements under the view group AnnouncementList. When query
 * blocks are defined for the Announcement entity itself, it attaches a condition block over
 * UserAnnouncementCriteria instead of the base query blocks. Any other entity falls through to the
 * base behaviour.
 */
using CYVIVO.Common.Announcements;
using CYVIVO.MetaModel;
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf;

namespace CYVIVO.Wpf.Common.Announcements
{
  internal class AnnouncementTemplate : ListUITemplate<Announcement>
  {
    public AnnouncementTemplate()
    {
      this.ViewGroup = "AnnouncementList";
    }

    protected override void DefineQueryBlocks(EntityMeta entityMeta, AggtBlocks aggtBlocks)
    {
      if (entityMeta.EntityType == typeof(Announcement))
      {
        //生成通知查询块
        var conditionViewBlock = new ConditionBlock(typeof(UserAnnouncementCriteria), aggtBlocks.MainBlock.ViewGroup);
        var conditionEntituMeta = CommonModel.Entities.Get(conditionViewBlock.EntityType);
        // The result is added as a surrounder of the main aggregate rather than replacing the main
        // block.
        var conditionAggtBlocks = DefineAggtBlocks(conditionEntituMeta, conditionViewBlock, false, false);
        aggtBlocks.Surrounders.Add(conditionAggtBlocks);
      }
      else
      {
        base.DefineQueryBlocks(entityMeta, aggtBlocks);
      }
    }

  }
}
