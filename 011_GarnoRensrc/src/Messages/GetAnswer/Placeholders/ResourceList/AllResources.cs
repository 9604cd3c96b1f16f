/*
 * Lists every resource that is not marked null and has a name, ordered by ID, for
 * ###ALL_RESOURCES_LIST###. Unnamed resources are dropped, so no empty list items appear.
 */
using System.Linq;

namespace GarnoRen.src.Messages.GetAnswer.Placeholders.ResourceList
{
    public class AllResources : AbstractResourceList
    {
        public override string PlaceholderName => "###ALL_RESOURCES_LIST###";
        protected override ValdeTra.Mpp.Resource[] GetResources()
        {

            return ErixLocalBridge.LocalApp.CurrentMppFile.GetAllResources().Cast<ValdeTra.Mpp.Resource>()
                .Where(resource => !resource.IsNull && !string.IsNullOrEmpty(resource.Name))
                .OrderBy(resource => resource.ID)
                .ToArray();

        }
    }
}
