/*
 * Answers whether risk management is enabled in the current file; with no file open the answer is
 * false.
 */
using Newtonsoft.Json;

namespace GarnoRen.src.Messages
{
    public class IsRiskManagementEnabled : AbstractFlagMessageHandler
    {
        public override string Name => "IsRiskManagementEnabled";
        protected override bool GetFlagValue()
        {
            return ErixLocalBridge.LocalApp.CurrentMppFile?.RiskManagement.Enabled ?? false;
        }
    }
}
