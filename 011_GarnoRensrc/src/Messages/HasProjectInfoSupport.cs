/*
 * Answers true to every HasProjectInfoSupport query, whatever project state the host app is in.
 */
using Newtonsoft.Json;

namespace GarnoRen.src.Messages
{
    public class HasProjectInfoSupport : AbstractFlagMessageHandler
    {
        public override string Name => "HasProjectInfoSupport";
        protected override bool GetFlagValue()
        {
            return true;
        }
    }
}
