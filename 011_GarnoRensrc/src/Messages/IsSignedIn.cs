/*
 * Answers with the host app's sign-in state, read from LocalApp on each request.
 */
using Newtonsoft.Json;

namespace GarnoRen.src.Messages
{
    public class IsSignedIn : AbstractFlagMessageHandler
    {
        public override string Name => "IsSignedIn";
        
        protected override bool GetFlagValue()
        {
            return ErixLocalBridge.LocalApp.IsSignedIn;
        }
    }
}
