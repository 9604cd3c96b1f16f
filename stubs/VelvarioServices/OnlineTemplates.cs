// Stands in for the online templates search under /onlinetemplates/: Search/?query=..&priority=.. (022's
// OnlineTemplatesClient, reached through VELVARIO_ONLINE_TEMPLATES_URL=http://127.0.0.1:5080/onlinetemplates/api/)
// answers the templates the application ships (005's Resources/Templates/*.mpp, copied beside this service)
// whose name holds the query, each with the project's comments as its description, and serves each file at
// its MppUrl. The templates ship no pictures: their ImageUrl is answered 404, so the client shows its own.
using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using SolroTro.Models.OnlineTemplates;
using ValdeTra.Mpp;

namespace VelvarioServices
{
	static class OnlineTemplates
	{
		static readonly string Folder = Path.Combine(AppContext.BaseDirectory, "Templates");

		public static void Map(WebApplication app)
		{
			app.MapGet("/onlinetemplates/api/Search", (HttpRequest request, string query) =>
			{
				var address = $"{request.Scheme}://{request.Host}/onlinetemplates/";
				return Results.Text(JsonConvert.SerializeObject(Directory.GetFiles(Folder, "*.mpp").Select(Path.GetFileNameWithoutExtension)
					.Where(name => name.Contains(query ?? "", StringComparison.OrdinalIgnoreCase)).OrderBy(name => name)
					.Select(name => new SearchResponseModel
					{
						Name = name, Description = Description(Path.Combine(Folder, name + ".mpp")),
						MppUrl = address + "templates/" + Uri.EscapeDataString(name + ".mpp"), ImageUrl = address + "images/" + Uri.EscapeDataString(name + ".png")
					})), "application/json");
			});
			app.MapGet("/onlinetemplates/templates/{file}", (string file) =>
				Directory.GetFiles(Folder, "*.mpp").Select(Path.GetFileName).Contains(file) ? Results.File(Path.Combine(Folder, file), "application/vnd.ms-project") : Results.NotFound());
		}

		static string Description(string path)
		{
			using (var stream = File.OpenRead(path))
				return new MPPFile(stream, Path.GetFileName(path), AccountApi.English(), false, null).ProjectHeader.Comments;
		}
	}
}
