/*
 * Lists resources for ###OVERALLOCATED_RESOURCES_LIST###. It takes the resources reached through
 * the current file's assignments, keeps the overallocated work resources and orders them by ID.
 */
using System.Linq;

using ValdeTra.Mpp;

namespace GarnoRen.src.Messages.GetAnswer.Placeholders.ResourceList
{
   public class OverallocatedResources : AbstractResourceList
   {
      public override string PlaceholderName => "###OVERALLOCATED_RESOURCES_LIST###";

      protected override Resource[] GetResources()
      {
         // The test is strictly greater than. A Peak of 100 against MaxUnits of 100 is excluded,
         // while 101 is listed.
         return
             (from resource in ErixLocalBridge.LocalApp.CurrentMppFile.GetAllAssignments().Where(ra => ra.Resource != null).Select(ra => ra.Resource).Distinct()
              where resource.IsWork() && resource.Peak.Percent > resource.MaxUnits.Percent
              orderby resource.ID
              select resource).ToArray();
      }
   }
}
