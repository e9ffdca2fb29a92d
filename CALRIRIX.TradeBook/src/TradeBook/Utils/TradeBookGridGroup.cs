/*
 * Group that can blink and builds its sections in a fixed order: a caption, then either record or
 * nested-group details depending on hasRecords, then a summary. When the group is collapsed only
 * the caption stays visible; details and summary sections appear only while it is expanded, and
 * any other child is always visible.
 */
using Syncfusion.Grouping;
using Syncfusion.Windows.Forms.Grid.Grouping;

namespace CALRIRIX.TradeBook.Utils
{
    public sealed class TradeBookGridGroup : GridGroup, IBlinkingTradeBookElement
    {
        public TradeBookGridGroup(Section parent)
            : base(parent)
        {
        }

        protected override void OnInitializeSections(bool hasRecords, SortColumnDescriptorCollection fields)
        {
            Sections.Add(ParentTableDescriptor.CreateCaptionSection(this));
            if (hasRecords)
                Sections.Add(ParentTableDescriptor.CreateRecordsDetails(this, fields));
            else
                Sections.Add(ParentTableDescriptor.CreateGroupsDetails(this, fields));
            Sections.Add(ParentTableDescriptor.CreateSummarySection(this));
        }

        public override bool IsChildVisible(Element element)
        {
            if (element is CaptionSection) return true;
            if (element is DetailsSection) return IsExpanded;
            if (element is GridSummarySection) return IsExpanded;
            return true;
        }
    }
}
