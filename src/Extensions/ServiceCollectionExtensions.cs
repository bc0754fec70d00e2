using TelmeRen.Lite.Options;
using Microsoft.Extensions.DependencyInjection;

namespace TelmeRen.Lite.Extensions
{ 
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Registers options, the HttpContext accessor and a transient FlashMessage; TempData is
        /// resolved lazily per instance from the current HttpContext.
        /// </summary>
        public static void AddFlashMessage(this IServiceCollection services, System.Action<FlashMessageOptions> configureOptions)
        {
            services.AddOptions<FlashMessageOptions>().Configure(configureOptions);
            services.AddHttpContextAccessor();
            services.AddTransient<FlashMessage>();
        }
    }
}
