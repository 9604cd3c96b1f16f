/*
 * Lists resources for ###COST_RESOURCES_LIST###. It reads every resource of the current file,
 * keeps those that pass three filters and orders the result by ID.
 */
using System;
using System.Linq;

using ValdeTra.Mpp;

namespace GarnoRen.src.Messages.GetAnswer.Placeholders.ResourceList
{
   public class CostResources : AbstractResourceList
   {
      public override string PlaceholderName
      {
         get { return "###COST_RESOURCES_LIST###"; }
      }

      protected override Resource[] GetResources()
      {
         // The resource must not be null and must have a non-empty Name. Its ResourceType, cast to
         // int, must equal -1. Resources without a name are never listed.
         return
             ( from Resource resource in ErixLocalBridge.LocalApp.CurrentMppFile.GetAllResources()
               where !resource.IsNull
                     && !string.IsNullOrEmpty(resource.Name)
                     && (int)resource.Type.ResourceType == -1
               orderby resource.ID
               select resource
             ).ToArray();
      }
   }
}
