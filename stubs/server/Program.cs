// Stand-in for the CALDAVIO app's backend API: serves /v3/<endpoint> as the app calls it,
// holding its state in memory, seeded from seed.json; /images/... answers a blank PNG.
using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace CALDAVIO.Server
{
    public static class Backend
    {
        // The state of the last app Create made; with several servers at once use StateOf(app).
        public static BackendState State { get; private set; }

        public static WebApplication Create(string[] args)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions
            {
                Args = args,
                ApplicationName = typeof(Backend).Assembly.GetName().Name,
                ContentRootPath = AppContext.BaseDirectory
            });
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            var state = BackendState.Load(AppContext.BaseDirectory);
            builder.Services.AddSingleton(state);
            var app = builder.Build();
            Endpoints.Map(app, state);
            State = state;
            return app;
        }

        public static BackendState StateOf(WebApplication app) => app.Services.GetRequiredService<BackendState>();

        // After StartAsync: the bound address, e.g. "http://127.0.0.1:41234" (the real port for :0).
        public static string UrlOf(WebApplication app) => app.Urls.First();
    }

    public static class Program
    {
        public static void Main(string[] args) => Backend.Create(args).Run();
    }
}
