/*
 * Lists resources for ###MOSTASSIGNED_RESOURCES_LIST###. It takes the resources reached through
 * the current file's assignments and puts those with the most work first. Each entry is formatted
 * as work, then the name.
 */
using System.Linq;
using System.Net;

using ValdeTra.Mpp;

namespace GarnoRen.src.Messages.GetAnswer.Placeholders.ResourceList
{
   public class MostAssignedResources : AbstractResourceList
   {
      public override string PlaceholderName => "###MOSTASSIGNED_RESOURCES_LIST###";

      protected override Resource[] GetResources()
      {
         // Assignments with no Resource are skipped, and so are resources with a null Work. When
         // two resources have equal Work.Span(), ascending ID sets their order.
         return
             (from resource in ErixLocalBridge.LocalApp.CurrentMppFile.GetAllAssignments().Where(ra => ra.Resource != null).Select(ra => ra.Resource).Distinct()
              where resource.Work != null
              orderby resource.Work.Span() descending, resource.ID
              select resource).ToArray();
      }

      protected override string GetFormattedResource(Resource resource)
      {
         // Only the name is HTML-encoded. Work is inserted through its string form.
         return string.Format("{0} - {1}", resource.Work, WebUtility.HtmlEncode(resource.Name));
      }
   }
}
