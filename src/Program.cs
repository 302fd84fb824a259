/*
 * Starts the editor as an interactive server-rendered Blazor app. It registers the Silver editor
 * services with the configuration and the content root path, plus the toast and Syncfusion
 * component services.
 */
using Blazored.Toast;
using Silver.Blazor.Editor;
using Silver.Blazor.Editor.Components;
using Syncfusion.Blazor;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddRazorComponents().AddInteractiveServerComponents();
builder.Services.AddSilverEditor(builder.Configuration, builder.Environment.ContentRootPath);
builder.Services.AddBlazoredToast();
builder.Services.AddSyncfusionBlazor();

var app = builder.Build();
app.UseStaticFiles();
app.UseAntiforgery();
app.MapRazorComponents<App>().AddInteractiveServerRenderMode();
app.Run();
