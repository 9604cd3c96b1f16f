/*
 * Placeholder for ###PROJECT_CURRENCY###. It overrides GetValue directly and builds its text from
 * the current file's CurrencySettings.
 */
using ValdeTra.Mpp;

namespace GarnoRen.src.Messages.GetAnswer.Placeholders.Project
{
   public class ProjectCurrency : AbstractPlaceholder
   {
      public override string PlaceholderName
      {
         get { return "###PROJECT_CURRENCY###"; }
      }

      public override string GetValue()
      {
         var currentMppFile = ErixLocalBridge.LocalApp.CurrentMppFile;
         // The name comes first and the symbol follows in parentheses. For example, name "Euro"
         // and symbol "€" give "Euro (€)".
         return string.Format("{0} ({1})"
                              , currentMppFile.CurrencySettings.getCurrencyName()
                              , currentMppFile.CurrencySettings.CurrencySymbol);
      }
   }
}
