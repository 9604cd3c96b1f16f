/*
 * Renders a list of tasks as an HTML fragment, in the same form as the resource list: encoded
 * names, the first five as list items, all of them as JSON in a uniquely named script variable,
 * and a "next" prompt when there are more than five. A NoTasksFoundForEmailException from the
 * subclass turns into its HTML notice in place of the list. Other exceptions propagate to
 * GetAnswer.Handle.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using GarnoRen.src.Exceptions;
using ValdeTra.Mpp;
using Newtonsoft.Json;
using Task = ValdeTra.Mpp.Task;

namespace GarnoRen.src.Messages.GetAnswer.Placeholders
{
    public abstract class AbstractTaskList : AbstractPlaceholder
    {
        protected abstract Task[] GetTasks();

        protected virtual string GetFormattedTask(Task task)
        {
            string res = WebUtility.HtmlEncode(task.Name);
            // After HTML encoding, each backslash becomes the &bsol; entity, so task names bring
            // no backslashes into the JSON or the script literal but still display one.
            if(! string.IsNullOrEmpty(res)) 
                res = res.Replace(@"\", "&bsol;");

            return res;
        }

        public override string GetValue()
        {

            try
            {
                Task[] tasks = GetTasks();
                return GetHtmlContent(tasks);
            }
            catch (NoTasksFoundForEmailException ex)
            {
                return ex.GetHtmlAnswer();
            }
        }

        private string GetHtmlContent(Task[] tasks)
        {
            StringBuilder stringBuilder = new StringBuilder();

            // An empty selection gives plain text with no list and no script.
            if (tasks.Length == 0)
            {
                stringBuilder.Append("No tasks found!");
            }
            else
            {
                string idOfSubMenu = $"list-{Guid.NewGuid()}";

                stringBuilder.AppendFormat(@"<ul id=""{0}"">", idOfSubMenu);

                string[] formattedTasks = tasks.Select(r => GetFormattedTask(r)).ToArray();

                // Example: 12 tasks give five <li> items here, all 12 in the JSON, and the "next"
                // prompt below.
                for (var i = 0; i < formattedTasks.Count() && i < 5; i++)
                {
                    stringBuilder.AppendFormat(@"<li>{0}</li>", formattedTasks.ElementAt(i));
                }

                stringBuilder.Append(@"</ul>");

                string jsIdName = "js_" + idOfSubMenu.Replace("-", "_");
                string jsScript = JsonConvert.SerializeObject(new
                {
                    PopupId = idOfSubMenu,
                    Items = formattedTasks,
                    Index = 0,
                }, Formatting.None, new JsonSerializerSettings { StringEscapeHandling = StringEscapeHandling.EscapeNonAscii });
                // The JSON sits inside a single-quoted JavaScript string. Backslashes are doubled
                // first and quotes escaped second, so the added escapes are not doubled and
                // JSON.parse receives the original text.
                string jsLiteral = jsScript.Replace("\\", "\\\\").Replace("'", "\\'");
                stringBuilder.Append($"<script>var {jsIdName} = JSON.parse('{jsLiteral}'); </script>");

                if (tasks.Length > 5)
                {
                    stringBuilder.Append($@"<div class=""list-next-msg"">Type <span style=""cursor: pointer; color: #307429;"" onclick=""ShowNextItems({jsIdName});"">next</span> to receive the following tasks.</div>");

                    string fuctionName = idOfSubMenu.Replace("-", "_");
                    // Hides all but the last .list-next-msg, so prompts from earlier lists
                    // disappear; the hidden image's onload runs it.
                    stringBuilder.Append($"<script>function {fuctionName} () " + "{$('.list-next-msg').not(':last').hide();}</script>");
                    stringBuilder.Append($"<img onload=\"{fuctionName}();\" src=\"data:image/gif;base64,R0lGODlhAQABAAAAACH5BAEKAAEALAAAAAABAAEAAAICTAEAOw==\" width=\"1\" height=\"1\" style=\"display: none;\" />");
                }
            }
            return stringBuilder.ToString();
        }
    }
}
