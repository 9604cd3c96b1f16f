using Foundation;
using System.CodeDom.Compiler;

namespace Velvario.ProjectMac
{
    partial class FormatBarStyleController
    {
        void ReleaseDesignerOutlets()
        {
        }
    }
}
