// Stands in for Appirater, the prompt that asks the user to rate the application in the App Store: the settings and the
// launches counted are kept; no App Store is reachable on this host, so the prompt never shows.
namespace Appirater
{
	public class AppiraterSettings
	{
		public AppiraterSettings (int appId, string appName, bool debug)
		{
			AppId = appId;
			AppName = appName;
			Debug = debug;
		}

		public int AppId { get; }
		public string AppName { get; }
		public bool Debug { get; }
		public int DaysUntilPrompt { get; set; }
		public int UsesUntilPrompt { get; set; }
	}

	public class Appirater
	{
		public Appirater (AppiraterSettings settings)
		{
			Settings = settings;
		}

		public AppiraterSettings Settings { get; }

		public int UseCount { get; private set; }

		public void AppLaunched ()
		{
			UseCount++;
		}

		public void ShowRatingAlert ()
		{
		}
	}
}
