/*
 * Lists the named, non-null resources whose type is WORK, ordered by ID, for
 * ###WORK_RESOURCES_LIST###. The filter is the same as in AllResources with a type test added.
 */
using System.Linq;
using ValdeTra.Mpp;
using Resource = ValdeTra.Mpp.Resource;

namespace GarnoRen.src.Messages.GetAnswer.Placeholders.ResourceList
{
    public class WorkResources : AbstractResourceList
    {
        public override string PlaceholderName => "###WORK_RESOURCES_LIST###";
        protected override Resource[] GetResources()
        {

            return ErixLocalBridge.LocalApp.CurrentMppFile.GetAllResources().Cast<Resource>()
                .Where(resource => !resource.IsNull && !string.IsNullOrEmpty(resource.Name) && resource.Type.ResourceType == MPPResourceTypeEnum.WORK)
                .OrderBy(resource => resource.ID)
                .ToArray();

        }
    }
}
