/*
 * Renders a list of resources as an HTML fragment for an answer. A subclass selects the resources.
 * Each name is HTML-encoded, the first five become list items, and all of them are embedded as
 * JSON in a script variable so more can be shown later. When there are more than five, a "next"
 * prompt is added and the earlier prompts on the page are hidden.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using ValdeTra.Mpp;
using Newtonsoft.Json;
using Resource = ValdeTra.Mpp.Resource;

namespace GarnoRen.src.Messages.GetAnswer.Placeholders
{
    public abstract class AbstractResourceList : AbstractPlaceholder
    {
        protected abstract Resource[] GetResources();

        protected virtual string GetFormattedResource(Resource resource)
        {
            return WebUtility.HtmlEncode(resource.Name);
        }

        public override string GetValue()
        {
            Resource[] resources = GetResources();
            return GetHtmlContent(resources);
        }

        private string GetHtmlContent(Resource[] resources)
        {
            StringBuilder stringBuilder = new StringBuilder();

            // An empty selection gives plain text with no list and no script.
            if (resources.Length == 0)
            {
                stringBuilder.Append("No resources found!");
            }
            else
            {
                // A new GUID on each call keeps element ids and script names unique when several
                // lists share a page. Its dashes become underscores below so the name can serve as
                // a JavaScript identifier.
                string idOfSubMenu = $"list-{Guid.NewGuid()}";

                stringBuilder.AppendFormat(@"<ul id=""{0}"">", idOfSubMenu);

                string[] formattedResources = resources.Select(r => GetFormattedResource(r)).ToArray();

                // Only five items are rendered here; e.g. 7 resources give five <li> entries,
                // while the JSON below carries all 7.
                for (var i = 0; i < formattedResources.Count() && i < 5; i++)
                {
                    stringBuilder.AppendFormat(@"<li>{0}</li>", formattedResources.ElementAt(i));
                }

                stringBuilder.Append(@"</ul>");

                string jsIdName = "js_" + idOfSubMenu.Replace("-", "_");
                string jsScript = JsonConvert.SerializeObject(new
                {
                    PopupId = idOfSubMenu,
                    Items = formattedResources,
                    Index = 0,
                }, Formatting.None, new JsonSerializerSettings { StringEscapeHandling = StringEscapeHandling.EscapeNonAscii });
                // The JSON goes into a single-quoted JS string, so its backslashes and quotes are
                // escaped for that literal.
                string jsLiteral = jsScript.Replace("\\", "\\\\").Replace("'", "\\'");
                // This variable, js_ plus the id, is what the "next" prompt passes to
                // ShowNextItems.
                stringBuilder.Append($"<script>var {jsIdName} = JSON.parse('{jsLiteral}'); </script>");

                // Exactly five resources produce no prompt, since they all fit in the list.
                if (resources.Length > 5)
                {
                    stringBuilder.Append($@"<div class=""list-next-msg"">Type <span style=""cursor: pointer; color: #307429;"" onclick=""ShowNextItems({jsIdName});"">next</span> to receive the following resources.</div>");

                    string fuctionName = idOfSubMenu.Replace("-", "_");
                    // The generated function hides every .list-next-msg element except the last,
                    // so only the newest prompt stays visible. The hidden one-pixel image's onload
                    // below calls it.
                    stringBuilder.Append($"<script>function {fuctionName} () " + "{$('.list-next-msg').not(':last').hide();}</script>");
                    stringBuilder.Append($"<img onload=\"{fuctionName}();\" src=\"data:image/gif;base64,R0lGODlhAQABAAAAACH5BAEKAAEALAAAAAABAAEAAAICTAEAOw==\" width=\"1\" height=\"1\" style=\"display: none;\" />");
                }
            }
            return stringBuilder.ToString();
        }
    }
}
