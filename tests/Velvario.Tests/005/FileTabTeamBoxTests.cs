using System;
using System.IO;
using Velvario.ProjectMac;
using Xunit;

namespace Velvario.Tests.App005
{
    [Collection("Application")]
    public class FileTabTeamBoxTests
    {
        /// <summary>
        /// The File tab's Home page Team box, with nobody signed in, asks to sign in (the sign-in dialog, whose page
        /// does not load here): no team dialog opens, so its Add New Member is no control, and nothing fails.
        /// </summary>
        [Fact]
        public void TheTeamBoxAsksASignedOutUserToSignIn()
        {
            string path = EngineProject.Save(EngineProject.Create(new DateTime(2026, 12, 14)), "team");
            string error = TheApplication.StandardError(() =>
                TheApplication.Main(new StringReader("MyDocument.ribbonBar@20,-18\nBackStageView.menu[0]\nBackStageView.homeTeamBox\nTeamDialog.addNewMemberButton\nquit\n"), path));
            Assert.Contains("No control TeamDialog.addNewMemberButton", error);
            Assert.DoesNotContain("An error has occurred", error);
        }
    }
}
