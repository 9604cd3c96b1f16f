/*
 * Contract for measuring a string, with optional arguments, as an MPPSize.
 */
using Velvario.CommonAppLogic.Useful;
using ValdeTra.Mpp;

namespace Velvario.CommonAppLogic.Useful
{
    public interface ITextMeasureProvider
    {
        MPPSize measureText(string text, object[] args = null);
    }
    
}
