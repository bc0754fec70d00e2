/*
 * Tests FlashMessage inside a real service container. Each test runs several simulated requests.
 * After each one the helper saves TempData and replays the returned cookie into the next, so
 * queued notices must survive a round trip. The tests check four things: notices return once, in
 * the order queued. The suffix "Admin" produces the key Admin_FlashMessage and a queue that an
 * unprefixed instance cannot see. Clear empties every TempData entry. A stored JSON null reads as
 * an empty list.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using System;
using System.Linq;
using TelmeRen.Lite.Extensions;
using TelmeRen.Lite.Models;
using TelmeRen.Lite.Options;
using Xunit;

namespace TelmeRen.Lite.Tests
{
    /// <summary>
    /// Runs FlashMessage as an MVC app joins it, carrying the cookie TempData from one request to the next.
    /// </summary>
    public class FlashMessageTests
    {
        private readonly IServiceProvider _services;
        /// <summary>
        /// Holds the name=value part of the last Set-Cookie. It starts empty, so the first request
        /// sends no cookie.
        /// </summary>
        private string _cookie = "";

        public FlashMessageTests()
        {
            var services = new ServiceCollection();
            services.AddControllersWithViews();
            // This suffix is why the later tests expect the key Admin_FlashMessage.
            services.AddFlashMessage(o => o.KeyNameAppend = "Admin");
            _services = services.BuildServiceProvider();
        }

        /// <summary>
        /// Runs one request, then saves TempData as MVC does and keeps the cookie as a browser does.
        /// </summary>
        private void Request(Action<FlashMessage> handle)
        {
            using (var scope = _services.CreateScope())
            {
                var context = new DefaultHttpContext { RequestServices = scope.ServiceProvider };
                context.Request.Headers.Cookie = _cookie;
                _services.GetRequiredService<IHttpContextAccessor>().HttpContext = context;
                handle(scope.ServiceProvider.GetRequiredService<FlashMessage>());
                // Save writes TempData into the response cookie. Without it, nothing would carry
                // over to the next request.
                _services.GetRequiredService<ITempDataDictionaryFactory>().GetTempData(context).Save();
                var setCookie = context.Response.Headers.SetCookie.ToString();
                // Only the text before the first semicolon is resent, which drops cookie
                // attributes. A response with no Set-Cookie keeps the previous cookie.
                _cookie = setCookie == "" ? _cookie : setCookie.Split(';')[0];
            }
        }

        [Fact]
        public void QueuedNoticesAreRetrievedOnceInCallOrder()
        {
            Request(flash => { flash.Success("saved"); flash.Danger("failed"); });
            // Warning is queued twice on purpose; the assertions expect both copies kept.
            Request(flash => { flash.Info("note"); flash.Warning("careful"); flash.Warning("careful"); });
            Request(flash =>
            {
                var messages = flash.Retrieve();
                Assert.Equal(new[] { "saved", "failed", "note", "careful", "careful" }, messages.Select(m => m.Message));
                Assert.Equal(new[] { FlashMessageType.Success, FlashMessageType.Danger, FlashMessageType.Info, FlashMessageType.Warning, FlashMessageType.Warning }, messages.Select(m => m.Type));
                // This second call within the same request must be empty, which shows retrieval
                // removes the notices.
                Assert.Empty(flash.Retrieve());
            });
        }

        [Fact]
        public void PrefixKeepsItsOwnQueue()
        {
            Request(flash =>
            {
                flash.Success("admin only");
                Assert.True(flash.TempData.ContainsKey("Admin_FlashMessage"));
                // Built by hand with default options, so it has no suffix but reads this same
                // request's TempData.
                var unprefixed = new FlashMessage(
                    _services.GetRequiredService<ITempDataDictionaryFactory>(),
                    _services.GetRequiredService<IHttpContextAccessor>(),
                    new OptionsWrapper<FlashMessageOptions>(new FlashMessageOptions()));
                Assert.Empty(unprefixed.Retrieve());
                Assert.Single(flash.Retrieve());
            });
        }

        [Fact]
        public void ClearDropsEveryTempDataEntry()
        {
            Request(flash => { flash.Info("note"); flash.TempData["other"] = "entry"; });
            Request(flash => flash.Clear());
            Request(flash => Assert.Empty(flash.TempData));
        }

        [Fact]
        public void StoredJsonNullRetrievesAsEmptyList()
        {
            Request(flash =>
            {
                // Places the JSON text null directly under the queue key.
                flash.TempData["Admin_FlashMessage"] = "null";
                Assert.Empty(flash.Retrieve());
            });
        }
    }
}
