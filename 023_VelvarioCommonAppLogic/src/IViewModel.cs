/*
 * Declares a contract for building a view-model package from an MPPFile.
 */
using ValdeTra.Mpp;

namespace Velvario.CommonAppLogic
{
    public interface IViewModel
    {
            
        IViewModelPackage GenerateViewModelPackage(MPPFile mppFile);
        
    }
}
