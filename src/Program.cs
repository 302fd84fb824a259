using Silver.Blazor.Editor;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddSilverEditor(builder.Configuration, builder.Environment.ContentRootPath);

var app = builder.Build();
app.Run();
