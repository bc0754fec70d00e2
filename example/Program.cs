/*
 * Hosts the example controllers with the flash-message service registered and its key suffix taken
 * from configuration.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using TelmeRen.Lite.Extensions;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddControllersWithViews();
// If the KeyNameAppend setting is missing, the configuration indexer returns null.
builder.Services.AddFlashMessage(o => o.KeyNameAppend = builder.Configuration["KeyNameAppend"]);

var app = builder.Build();
app.MapControllers();
app.Run();
