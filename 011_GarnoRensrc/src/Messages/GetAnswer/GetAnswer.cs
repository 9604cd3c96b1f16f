/*
 * Fills an answer template by replacing ###NAME### placeholders with values from the open project,
 * and returns the result as HTML. The constructor registers one handler per placeholder. Handle
 * first rejects any template that names an unregistered placeholder, then lets each handler whose
 * name appears in the text substitute its value. Exceptions that carry their own HTML become the
 * answer, and any other failure yields a generic error paragraph, so Handle returns a result
 * paired with the request Id on every path.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ValdeTra.src.support.Tracking;
using GarnoRen.src.Exceptions;
using GarnoRen.src.Messages.GetAnswer.Placeholders;
using GarnoRen.src.Messages.GetAnswer.Placeholders.Project;
using GarnoRen.src.Messages.GetAnswer.Placeholders.ResourceList;
using GarnoRen.src.Messages.GetAnswer.Placeholders.TaskList;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GarnoRen.src.Messages.GetAnswer
{
    public class GetAnswer : ErixMessageHandler
    {
        public override string Name => "GetAnswer";

        /// <summary>
        /// Maps each placeholder name, delimiters included, to the handler that fills it; a later
        /// handler with the same name is ignored.
        /// </summary>
        private readonly Dictionary<string, AbstractPlaceholder> m_PlaceholderHandlers = new Dictionary<string, AbstractPlaceholder>();
        /// <summary>
        /// Holds the same names as the dictionary keys and serves the membership test in
        /// AnyUnsupportedPlaceholder.
        /// </summary>
        private readonly HashSet<string> m_SupportedPlaceholders = new HashSet<string>();

        public GetAnswer()
        {
            RegisterPlaceholders();
        }

        private void RegisterPlaceholders()
        {
            RegisterPlaceholderHandler(new GarnoRen.src.Messages.GetAnswer.Placeholders.Project.ProjectStartDate());
            RegisterPlaceholderHandler(new ProjectFinishDate());
            RegisterPlaceholderHandler(new ProjectDuration());
            RegisterPlaceholderHandler(new ProjectPercentComplete());
            RegisterPlaceholderHandler(new ProjectCurrency());
            RegisterPlaceholderHandler(new ProjectActualCost());
            RegisterPlaceholderHandler(new ProjectActualDuration());
            RegisterPlaceholderHandler(new ProjectActualWork());
            RegisterPlaceholderHandler(new ProjectRemainingCost());
            RegisterPlaceholderHandler(new ProjectRemainingDuration());
            RegisterPlaceholderHandler(new ProjectRemainingWork());
            RegisterPlaceholderHandler(new LateTasks());
            RegisterPlaceholderHandler(new Milestones());
            RegisterPlaceholderHandler(new CriticalTasks());
            RegisterPlaceholderHandler(new ManualTasks());
            RegisterPlaceholderHandler(new CompletedTasks());
            RegisterPlaceholderHandler(new HighestCostTasks());
            RegisterPlaceholderHandler(new Placeholders.TaskList.HighRiskTasks());
            RegisterPlaceholderHandler(new MoreThan1ResourceTasks());
            RegisterPlaceholderHandler(new Placeholders.TaskList.MyTasks());
            RegisterPlaceholderHandler(new NearlyCompletedTasks());
            RegisterPlaceholderHandler(new NextWeekTasks());
            RegisterPlaceholderHandler(new NotStartedOnTimeTasks());
            RegisterPlaceholderHandler(new TopLevel1Tasks());
            RegisterPlaceholderHandler(new UnassignedTasks());
            RegisterPlaceholderHandler(new AllResources());
            RegisterPlaceholderHandler(new CostResources());
            RegisterPlaceholderHandler(new MaterialResources());
            RegisterPlaceholderHandler(new WorkResources());
            RegisterPlaceholderHandler(new MostAssignedResources());
            RegisterPlaceholderHandler(new OverallocatedResources());
        }

        private void RegisterPlaceholderHandler(AbstractPlaceholder placeholderHandler)
        {
            if (m_PlaceholderHandlers.ContainsKey(placeholderHandler.PlaceholderName))
                return;

            m_PlaceholderHandlers.Add(placeholderHandler.PlaceholderName, placeholderHandler);
            m_SupportedPlaceholders.Add(placeholderHandler.PlaceholderName);
        }

        /// <summary>
        /// Returns true as soon as one ###...### token is not a registered name. Empty text, text
        /// with no tokens, and any matching error give false; a matching error includes the
        /// 10-second regex timeout and is tracked.
        /// </summary>
        private bool AnyUnsupportedPlaceholder(string text)
        {
            try
            {
                if (string.IsNullOrEmpty(text))
                    return false;

                // Every placeholder in the template is checked against the registered names.
                foreach (Match match in Regex.Matches(text, @"###[^#]+###", RegexOptions.None, TimeSpan.FromSeconds(10)))
                {
                    // The pattern has no repeated group, so each match has one capture equal to
                    // the whole token, e.g. ###PROJECT_CURRENCY###.
                    foreach (Capture capture in match.Captures)
                    {
                        // Example: "Cost ###PROJECT_ACTUAL_COST### of ###FOO###" returns true at
                        // ###FOO###, so the template is rejected.
                        if (!m_SupportedPlaceholders.Contains(capture.Value))
                            return true;

                    }

                }
            }
            catch (Exception ex)
            {
                Tracking.TrackError(ex);
            }

            return false;
        }

        public override MessageResult Handle(JObject message)
        {

            string answer = string.Empty;
            string id = string.Empty;
            try
            {
               

                // Line breaks are stripped before matching. A failure here lands in the generic
                // catch, and because id is read afterwards it is still empty in that case.
                answer = message["Answer"].Value<string>().Replace("\r\n", "");
                id = message["Id"].Value<string>();

                // This check runs before any substitution, so a partly supported template yields
                // only the update notice and never a partial answer.
                if (AnyUnsupportedPlaceholder(answer))
                    throw new NotAvailableInCurrentAppVersionException();

                foreach (KeyValuePair<string, AbstractPlaceholder> pair in m_PlaceholderHandlers)
                {
                    // A handler's GetValue runs only when its name appears in the current text,
                    // and Replace swaps every occurrence. Text inserted by an earlier handler is
                    // part of what later handlers search.
                    if (answer.Contains(pair.Key))
                        answer = pair.Value.Handle(answer);

                }


            }
            catch (NotAvailableInCurrentAppVersionException ex)
            {
                // These three exceptions carry user-facing HTML, which replaces the whole answer
                // along with anything already substituted.
                answer = ex.GetHtmlAnswer();
            }
            catch (NotSignedInException ex)
            {
                answer = ex.GetHtmlAnswer();
            }
            catch (RiskManagementRequiredException ex)
            {
                answer = ex.GetHtmlAnswer();
            }
            catch (Exception)
            {
                // Any other exception, one from a placeholder's GetValue included, replaces the
                // answer with this generic paragraph.
                answer = "<p>There was an error while processing your request!</p>";
            }


            // Every path reaches this line, so the caller gets a result, with an empty Id if
            // reading the message failed first.
            return new GetAnswerMessageResult(id, answer);
        }


        /// <summary>
        /// Holds the finished HTML for one request, keyed by that request's Id.
        /// </summary>
        public class GetAnswerMessageResult : MessageResult
        {
            private string m_Id = string.Empty;

            public override string Id => m_Id;
            private string m_HtmlContent;

            public GetAnswerMessageResult(string id, string htmlAnswer)
            {
                m_Id = id;
                m_HtmlContent = htmlAnswer;
            }
            public override string ToJson()
            {
                // The HTML is percent-encoded with Uri.EscapeDataString, so the Answer string
                // contains no quotes, tags or non-ASCII characters; e.g. "<p>" is sent as
                // "%3Cp%3E".
                return JsonConvert.SerializeObject(new
                {
                    Id = m_Id,
                    Answer = Uri.EscapeDataString(m_HtmlContent),
                }, Formatting.None, new JsonSerializerSettings { StringEscapeHandling = StringEscapeHandling.EscapeNonAscii });
            }
        }
    }
}
