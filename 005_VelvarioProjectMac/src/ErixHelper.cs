/*
 * Connects a chat web view to the open project. The nested Scripts class holds JavaScript source
 * that shows or hides a button, hides chat headers, rewrites new-tab links, and defines a bridge
 * object that posts strings to a native WebKit message handler. Erix_CallTool turns native tool
 * arguments into a dictionary and passes graph queries to Erix_Data_ExecGraphQuery. That method
 * runs the query against the open MPPFile after adding user and date variables. User identity
 * comes from the team members and email on UPSHelper.Instance, which GetUserInfo,
 * GetMyNameAsResource and CanAddErixAi all read.
 */
using Foundation;
using Velvario.Graph.Mpp;
using Velvario.Graph.Mpp.Helpers;
using Velvario.Graph.Mpp.Models;
using ValdeTra.Mpp;
using System;
using System.Collections.Generic;
using System.Linq;
using SolroTro;
using Exception = System.Exception;
using TeamMember = SolroTro.SubscriptionResponse.TeamMember;

namespace Velvario.ProjectMac
{
    public static class ErixHelper
    {
        public static string ErixAIAppChatLocalUrl = "https://localhost:7133/Chat";
        public static string ErixAIAppChatUrl = "https://chat-assistant.example/app/Chat";
        public static string ErixAIAppChatUrlBeta = "https://beta.chat-assistant.example/app/Chat";
        public static string HowDoIPageUrl = "https://www.vendor-site.example/how-do-i";
        public static string ArticlesPageUrl = "https://www.vendor-site.example/articles";
        public static string ErixAiHelpPageUrl = "https://www.vendor-site.example/articles/erix-ai-help";
        public static string HelpButtonActionName = "HelpButtonClicked";
        public static string Erix3CallToolActioName = "Erix3-CallTool";

        /// <summary>
        /// JavaScript source kept as strings. The snippets that look up a single element check for
        /// null first, so they do nothing on a page that lacks that element.
        /// </summary>
        public static class Scripts
        {
            public const string HideButtonScript = @"
                var tryErixbutton = document.getElementById('tryErixAIButton');
                if (tryErixbutton !== null && tryErixbutton !== undefined) {
                    tryErixbutton.style.display = 'none'; // Hide the button
                }
            ";

            public const string HideChatWindowHeaderScript = @"
                var elements = document.getElementsByClassName('chat-window-header');
                for (var i = 0; i < elements.length; i++) {
                    elements[i].style.display = 'none';
                }
            ";

            /// <summary>
            /// Every anchor with target '_blank' is switched to '_self', and 'macnewtab' is
            /// appended to its href, so '.../page' becomes '.../pagemacnewtab'. Running it again
            /// leaves rewritten links alone, because they no longer carry '_blank'.
            /// </summary>
            public const string JsBlankHref = @"
                var allLinks = document.getElementsByTagName('a');
                if (allLinks) {
                    for (var i = 0; i < allLinks.length; i++) {
                        var link = allLinks[i];
                        var target = link.getAttribute('target');
                        if (target && target == '_blank') {
                            link.setAttribute('target', '_self');
                            link.href = link.href + 'macnewtab';
                        }
                    }
                }
            ";

            /// <summary>
            /// Watches only the direct children of the 'content' element, because childList is set
            /// without subtree. When an added node has class 'botAnswerMessage' or id
            /// 'answerHelpful', the same link rewrite as JsBlankHref runs over the whole document.
            /// </summary>
            public const string ObserverScript = @"
                target = document.getElementById('content');
                config = { childList: true };
                function subscriber(mutations) {
                    mutations.forEach((mutation) => {
                        for (i = 0; i < mutation.addedNodes.length; i++) {
                            className = mutation.addedNodes[i].className;
                            id = mutation.addedNodes[i].id;
                            if (className == 'botAnswerMessage' || id == 'answerHelpful') {
                                var allLinks = document.getElementsByTagName('a');
                                if (allLinks) {
                                    for (var i = 0; i < allLinks.length; i++) {
                                        var link = allLinks[i];
                                        var target = link.getAttribute('target');
                                        if (target && target == '_blank') {
                                            link.setAttribute('target', '_self');
                                            link.href = link.href + 'macnewtab';
                                        }
                                    }
                                }
                            }
                        }
                    });
                }

                observer = new MutationObserver(subscriber);
                observer.observe(target, config);
            ";

            /// <summary>
            /// The data-listenerAdded flag on the input stops a second run from attaching another
            /// click handler. On each click the field loses focus and takes it back 100 ms later.
            /// </summary>
            public const string AddOnClickBlurAndFocusScript = @"  
                var inputElement = document.getElementById('inputField'); 
    
                if (inputElement && !inputElement.dataset.listenerAdded) {
                    inputElement.dataset.listenerAdded = 'true';
        
                    inputElement.addEventListener('click', function () {
                        this.blur();
            
                        setTimeout(() => {
                            this.focus();
                        }, 100);
                    });
                } else {
                    console.log('Input field not found or listener already added.');
                }";

            /// <summary>
            /// SendMessage only works if the native side has registered a WebKit message handler
            /// named 'erixLocalBridge'. The window reference and the project-info flag are stored
            /// on the object and read back through its functions.
            /// </summary>
            public const string ErixLocalBridgeScript = @"
                var ErixLocalBridge = {
                    _erixWindow: null,

                    _mustOpenOnProjectInfo: false,

                    Setup: function (erixWindowRef) {
                        ErixLocalBridge._erixWindow = erixWindowRef;
                    },

                    SendMessage: function (messageStr) {
                        window.webkit.messageHandlers.erixLocalBridge.postMessage(messageStr);
                    },

                    SetMustOpenOnProjectInfo: function (val) {
                        ErixLocalBridge._mustOpenOnProjectInfo = val;
                    },

                    MustOpenOnProjectInfo: function () {
                        return ErixLocalBridge._mustOpenOnProjectInfo;
                    }
                };
            ";

            /// <summary>
            /// The doubled braces produce literal JavaScript braces, because this is an
            /// interpolated C# string. buttonText is inserted as-is into a single-quoted JavaScript
            /// literal. The click target is always the beta chat URL. If the button already exists,
            /// the script only makes it visible again.
            /// </summary>
            public static string GetCustomButtonScript(string buttonText)
            {
                return $@"
                    var tryErixbutton = document.getElementById('tryErixAIButton');
                    if (tryErixbutton !== null && tryErixbutton !== undefined) {{
                        tryErixbutton.style.display = 'block'; // Show the button
                    }} else {{
                        var tryErixAI = document.createElement('div');
                        tryErixAI.id = 'tryErixAIButton';
                        tryErixAI.style.position = 'absolute';
                        tryErixAI.style.top = '0px';
                        tryErixAI.style.right = '5px';
                        tryErixAI.style.zIndex = '5';
                        tryErixAI.style.margin = '4px';
                        tryErixAI.style.fontSize = '11px';
                        tryErixAI.style.fontWeight = '600';
                        tryErixAI.style.padding = '6px';
                        tryErixAI.style.paddingBottom = '7px';
                        tryErixAI.style.backgroundColor = '#456BD9';
                        tryErixAI.style.color = 'white';
                        tryErixAI.style.borderRadius = '50px';
                        tryErixAI.style.cursor = 'pointer';
                        tryErixAI.innerText = '✨ {buttonText}';
                        tryErixAI.onclick = function() {{
                            window.location.href = '{ErixAIAppChatUrlBeta}';
                        }};
                        document.body.appendChild(tryErixAI);
                    }}
                ";
            }
        }

        /// <summary>
        /// Counts as opened when the file has more than one task or at least one resource. For
        /// example, one task and zero resources gives false, and a null file gives false.
        /// </summary>
        public static bool HasProjectOpened(MPPFile mppFile)
        {
            if (mppFile == null)
            {
                return false;
            }

            if (mppFile.AllTasks.Count > 1)
            {
                return true;
            }

            if (mppFile.GetAllResources().Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The email match ignores case, and members with a null email never match. With no match,
        /// a member is built from the team name and email, each defaulting to an empty string, plus
        /// the string "Read Only".
        /// </summary>
        public static TeamMember GetUserInfo()
        {
            TeamMember teamMember = UPSHelper.Instance.TeamMembers
                .FirstOrDefault(tm => tm.Email?.Equals(UPSHelper.Instance.Email, StringComparison.OrdinalIgnoreCase) ?? false);

            if (teamMember == null)
            {
                teamMember = new TeamMember(UPSHelper.Instance.TeamName ?? "", UPSHelper.Instance.Email ?? "", "Read Only");
            }

            return teamMember;
        }

        /// <summary>
        /// Any tool name containing "executeGraphQuery" matches, as a substring. The arguments must
        /// hold "query" and a "variables" dictionary with a nested "Variables" dictionary, because
        /// the dictionary indexer throws on a missing key. Every other tool name returns null.
        /// </summary>
        public static object? Erix_CallTool(string toolName, NSDictionary toolArgs, MPPFile file)
        {
            var args = MacUtils.ConvertNSDictionaryToDictionary((NSDictionary)toolArgs);

            if (toolName.Contains("executeGraphQuery"))
            {
                var query = args["query"] as string;
                var variables = (args["variables"] as Dictionary<string, object?>)["Variables"] as Dictionary<string, object?>;

                return Erix_Data_ExecGraphQuery(file, query, variables);
            }

            return null;
        }

        /// <summary>
        /// Any exception, including one from the query itself, is swallowed and returns null, so
        /// callers see failure only as a null result.
        /// </summary>
        public static ExecuteQueryResult? Erix_Data_ExecGraphQuery(MPPFile file, string query, Dictionary<string, object?>? variables = null)
        {
            try
            {
                var graph = new MppGraph(new ErixMppFileProvider(file));

                // The built-in names below overwrite any caller variables with the same names.
                variables = variables ?? new Dictionary<string, object?>();
                variables["myName"] = UPSHelper.Instance.Email ?? "";
                // This is the matching team member's name, or the email when no member matches.
                variables["myNameAsResource"] = GetMyNameAsResource();

                var todayDate = DateTime.UtcNow.Date;
                // ToString uses the current culture, so the string forms of these dates follow the
                // machine's locale. endOfToday and endOf30Days stay DateTime values rather than
                // strings.
                variables["today"] = todayDate.ToString();
                // This is the last tick of the UTC day: midnight plus one day minus one tick gives
                // 23:59:59.9999999.
                variables["endOfToday"] = DateTime.UtcNow.Date.AddDays(1).AddTicks(-1);

                var tomorrowDate = DateTimeHelpers.GetTomorrow(todayDate);
                variables["startOfTomorrow"] = tomorrowDate.ToString();
                // Unlike endOfToday, this end is one minute before the next midnight, which is
                // 23:59:00.
                variables["endOfTomorrow"] = tomorrowDate.AddDays(1).AddMinutes(-1).ToString();

                var weekStart = DateTimeHelpers.GetNextWeekStart(todayDate, DayOfWeek.Monday);
                variables["startOfNextWeek"] = weekStart.ToString();
                // The next week starts on Monday. The end of one week is its start + 7 days - 1
                // minute, and two weeks uses + 14 days.
                variables["endOfNextWeek"] = weekStart.AddDays(7).AddMinutes(-1).ToString();
                variables["endOfNextTwoWeeks"] = weekStart.AddDays(14).AddMinutes(-1).ToString();
                // Midnight of day 0 + 31 days - 1 minute is 23:59 on day 30, so this covers 30
                // full days after today.
                variables["endOf30Days"] = todayDate.AddDays(31).AddMinutes(-1);

                return graph.ExecuteQuery(query, variables);
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// False without an email. Otherwise the subscription's organization id must equal a fixed
        /// value, and that value differs when beta services are used. A null subscription response
        /// compares as not equal, which gives false.
        /// </summary>
        public static bool CanAddErixAi()
        {
            if (UPSHelper.Instance.Email == null)
            {
                return false;
            }

            if (AppDelegate.UseBetaServices)
            {
                return UPSHelper.Instance.SubscriptionResponse?.OrganizationId == 101624;
            }

            return UPSHelper.Instance.SubscriptionResponse?.OrganizationId == 103674;
        }

        /// <summary>
        /// Uses the same lookup as GetUserInfo but returns only the name. With no match it returns
        /// the email, which may be null.
        /// </summary>
        private static string GetMyNameAsResource()
        {
            TeamMember teamMember = UPSHelper.Instance.TeamMembers
                .FirstOrDefault(tm => tm.Email?.Equals(UPSHelper.Instance.Email, StringComparison.OrdinalIgnoreCase) ?? false);

            if (teamMember != null)
            {
                return teamMember.Name;
            }

            return UPSHelper.Instance.Email;
        }
    }
}
