/*
 * Registers the editor's services with the dependency-injection container. Before any
 * registration, it also sets the application path on the shared SilverApplication instance from
 * configuration. Singletons registered here live for the whole application and are shared by
 * everyone. Scoped services get one instance per scope, which the comment below ties to a circuit.
 */
using Pluralize.NET;
using Silver.Application;
using Silver.Blazor.Editor.Data;
using Silver.Blazor.Editor.Services;
using Silver.Blazor.ExtendedServices;
using Silver.Services;
using Silver.Services.EditorServices;

namespace Silver.Blazor.Editor
{
    public static class SilverEditorServices
    {
        /// <summary>
        /// Registers the editor's services; the program and the tests call this.
        /// </summary>
        public static IServiceCollection AddSilverEditor(this IServiceCollection services, IConfiguration configuration, string contentRoot)
        {
            // A relative setting, including the App_Data default, is resolved against contentRoot,
            // while an absolute setting is kept as given. With contentRoot /srv/app and no
            // Silver:ApplicationPath, the path is /srv/app/App_Data.
            SilverApplication.Instance.Configuration.ApplicationPath =
                Path.GetFullPath(configuration["Silver:ApplicationPath"] ?? "App_Data", contentRoot);
            services.AddSingleton<IEditorService, EditorService>();
            services.AddSingleton<IBaseEntityEditService, BaseEntityEditService>();
            services.AddSingleton<IBusinessEntityEditService, BusinessEntityEditService>();
            services.AddSingleton<IBusinessEntityListEditService, BusinessEntityListEditService>();
            services.AddSingleton<ISilverBusinessEntityEditService, SilverBusinessEntityEditService>();
            services.AddSingleton<ISilverControllerEditService, SilverControllerEditService>();
            services.AddSingleton<ILookupEditService, LookupEditService>();
            services.AddSingleton<IActionEditService, ActionEditService>();
            // From here on, scoped registrations are mixed with singletons. Each scope resolves
            // its own EntityDependencyService, SolutionService and UserService.
            services.AddScoped<IEntityDependencyService, EntityDependencyService>();
            services.AddScoped<ISolutionService, SolutionService>();
            services.AddScoped<IUserService, UserService>();
            services.AddSingleton<IControllerService, ControllerService>();
            services.AddSingleton<IDomainService, DomainService>();
            services.AddSingleton<IPluralize, Pluralizer>();
            services.AddScoped<IOledbService, OledbService>();
            // One generator and one model list per circuit.
            services.AddScoped<IGGenerator, GGenerator>();
            services.AddScoped<IGeneratorModelFactory, GeneratorModelFactory>();
            services.AddScoped<IEditorAppState, EditorAppState>();
            services.AddScoped<IAppUriUpdate, AppUriUpdate>();
            services.AddScoped<ISilverJsHandler, SilverJsHandler>();
            // Returns the same collection so that further registrations can be chained onto the
            // call.
            return services;
        }
    }
}
