// Stands in for the vendor's account service API, the Drive365 storage service and the online templates search,
// which cannot be reached from here: a small working replacement on this machine (ASP.NET Core's own web server,
// bound to 127.0.0.1), started as the README says:
//   dotnet run --project stubs/VelvarioServices -- --urls http://127.0.0.1:5080 --data /tmp/velvario-services
// and reached through VELVARIO_UPS_URL=http://127.0.0.1:5080/ups, VELVARIO_DRIVE365_URL=http://127.0.0.1:5080/drive365/
// and VELVARIO_ONLINE_TEMPLATES_URL=http://127.0.0.1:5080/onlinetemplates/api/.
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using SoapCore;

namespace VelvarioServices
{
	public static class Program
	{
		public static void Main(string[] args) => Build(args).Run();

		/// <summary>The service with its command line's options: --urls (default http://127.0.0.1:5080) and --data, its data folder.</summary>
		public static WebApplication Build(string[] args)
		{
			var builder = WebApplication.CreateBuilder(args);
			builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
			builder.WebHost.UseUrls(builder.Configuration["urls"] ?? "http://127.0.0.1:5080");
			var store = Store.Open(builder.Configuration["data"] ?? System.IO.Path.Combine(System.IO.Path.GetTempPath(), "velvario-services"));
			builder.Services.AddSoapCore();
			builder.Services.AddSingleton(new Drive365(store));
			builder.Services.AddSingleton(new OnlineUsers(store));
			var app = builder.Build();
			var routes = (IEndpointRouteBuilder)app;
			routes.UseSoapEndpoint<Drive365>("/drive365/ProjectsManagementService.asmx", new SoapEncoderOptions(), SoapSerializer.XmlSerializer);
			routes.UseSoapEndpoint<OnlineUsers>("/drive365/OnlineUsersService.asmx", new SoapEncoderOptions(), SoapSerializer.XmlSerializer);
			Drive365.Map(app, store);
			AccountApi.Map(app, store);
			OnlineTemplates.Map(app);
			return app;
		}
	}
}
