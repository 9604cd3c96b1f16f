/*
 * Tests that a question sent to the local bridge comes back with its answer template filled from
 * the current project. The question is JSON, URL-escaped and appended to a chat URL after
 * ErixLocalBridge.LocalBridgeUrlPrefix. LocalApp gives the bridge the project and a signed-in
 * state, and ErixLocalBridge.Setup must receive it before HandleMessageFromErix runs. The reply's
 * Answer is URL-escaped JSON text, so each test unescapes it before checking the HTML.
 */
using System;
using GarnoRen.src;
using Newtonsoft.Json.Linq;
using ValdeTra.Mpp;
using Xunit;

namespace Velvario.Tests.ErixLocalBridge011
{
    [Collection("Engine")]
    public class ErixLocalBridgeTests
    {
        /// <summary>
        /// Fixed ILocalApp that always reports itself signed in and hands the bridge the project
        /// passed to its constructor.
        /// </summary>
        sealed class LocalApp : ILocalApp
        {
            public LocalApp(MPPFile file) { CurrentMppFile = file; }
            public bool IsSignedIn => true;
            public string UpsEmail => "pm@example.com";
            public MPPFile CurrentMppFile { get; }
        }

        [Fact]
        public void LateTasksQuestionIsAnsweredWithTheProjectsLateTasksOnly()
        {
            // The project starts on 2025-03-03 and its status date is set to the next day. Design,
            // 3 days from the start, is unfinished by then. Build follows Design, and Kickoff is
            // 100% complete, so the assertions expect Design alone in the list.
            var project = EngineProject.Create(new DateTime(2025, 3, 3));
            var design = EngineProject.Add(project, "Design", "3d");
            var build = EngineProject.Add(project, "Build", "2d");
            build.SetField(Column.TASK_PREDECESSORS, design.VisibleID.ToString());
            EngineProject.Add(project, "Kickoff", "1d").SetField(Column.TASK_PERCENT_COMPLETE, "100");
            project.ProjectHeader.StatusDate = new DateTime(2025, 3, 4);
            // Recalculates so that Build's dates follow its predecessor before the bridge reads
            // the tasks.
            project.CalculateProject();

            ErixLocalBridge.Setup(new LocalApp(project));
            // The Id is echoed in the reply, and the Answer text holds the placeholder that the
            // bridge replaces.
            var message = new JObject { ["Name"] = "GetAnswer", ["Id"] = "q1", ["Answer"] = "<p>Late:</p>###LATE_TASKS_LIST###" };
            var result = ErixLocalBridge.HandleMessageFromErix(
                "https://erix.example/chat" + ErixLocalBridge.LocalBridgeUrlPrefix + Uri.EscapeDataString(message.ToString()));

            var reply = JObject.Parse(result.ToJson());
            var answer = Uri.UnescapeDataString((string)reply["Answer"]);
            Assert.Equal("q1", (string)reply["Id"]);
            // Text before the placeholder is kept as sent, and the placeholder becomes a ul
            // element.
            Assert.StartsWith("<p>Late:</p><ul id=", answer);
            Assert.Contains("<li>Design</li>", answer);
            Assert.DoesNotContain("Build", answer);
            Assert.DoesNotContain("Kickoff", answer);
        }

        /// <summary>The answer Erix's question gets, its template filled from the project.</summary>
        static string Answer(MPPFile project, string template)
        {
            // Setup is static, so each call registers this project's app again before the message
            // is handled.
            ErixLocalBridge.Setup(new LocalApp(project));
            var message = new JObject { ["Name"] = "GetAnswer", ["Id"] = "q1", ["Answer"] = template };
            var result = ErixLocalBridge.HandleMessageFromErix(
                "https://erix.example/chat" + ErixLocalBridge.LocalBridgeUrlPrefix + Uri.EscapeDataString(message.ToString()));
            return Uri.UnescapeDataString((string)JObject.Parse(result.ToJson())["Answer"]);
        }

        [Fact]
        public void QuestionWithAnUnknownSecondPlaceholderAsksForTheLatestVersion()
        {
            var project = EngineProject.Create(new DateTime(2025, 3, 3));
            EngineProject.Add(project, "Design", "3d");

            // The first placeholder is known and the second is not, and the whole answer is
            // expected to carry the notice.
            var answer = Answer(project, "<p>Late:</p>###LATE_TASKS_LIST### ###NEWER_THAN_THIS_APP###");

            Assert.Contains("This question requires the latest version of our application.", answer);
        }

        [Fact]
        public void ResourceListKeepsANameWithABackslashForItsNextPage()
        {
            var project = EngineProject.Create(new DateTime(2025, 3, 3));
            EngineProject.AddResource(project, @"ACME\Ann");

            var answer = Answer(project, "###ALL_RESOURCES_LIST###");

            // the text between the quotes is a JavaScript string; what the page's JSON.parse reads from it
            var literal = System.Text.RegularExpressions.Regex.Match(answer, @"JSON\.parse\('(.*)'\)").Groups[1].Value;
            // Regex.Unescape undoes the JavaScript escapes. If the literal holds ACME\\\\Ann, it
            // yields the JSON text ACME\\Ann, which parses to the name with its single backslash.
            var list = JObject.Parse(System.Text.RegularExpressions.Regex.Unescape(literal));
            Assert.Equal(@"ACME\Ann", (string)list["Items"][0]);
        }
    }
}
