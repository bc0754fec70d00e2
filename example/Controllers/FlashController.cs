/*
 * Each POST route passes one queueing method of the injected FlashMessage to Queue, which calls it
 * with the bound message and redirects. The GET route at / then returns whatever Retrieve yields.
 * The service has no per-request state here beyond what FlashMessage itself keeps.
 */
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using TelmeRen.Lite;
using TelmeRen.Lite.Models;

namespace Example.Controllers
{
    /// <summary>
    /// Queues a notice on each POST and redirects to /, which hands the queued notices out once as JSON.
    /// </summary>
    public class FlashController : Controller
    {
        private readonly FlashMessage _flashMessage;

        public FlashController(FlashMessage flashMessage)
        {
            _flashMessage = flashMessage;
        }

        /// <summary>
        /// Per the tests, Retrieve empties the queue, so reloading / right after a visit returns an
        /// empty list.
        /// </summary>
        [HttpGet("/")]
        public List<FlashMessageModel> Index() => _flashMessage.Retrieve();

        [HttpPost("/success")]
        public IActionResult Success(string message) => Queue(_flashMessage.Success, message);

        [HttpPost("/danger")]
        public IActionResult Danger(string message) => Queue(_flashMessage.Danger, message);

        [HttpPost("/info")]
        public IActionResult Info(string message) => Queue(_flashMessage.Info, message);

        [HttpPost("/warning")]
        public IActionResult Warning(string message) => Queue(_flashMessage.Warning, message);

        [HttpPost("/clear")]
        public IActionResult Clear()
        {
            _flashMessage.Clear();
            return Redirect("/");
        }

        /// <summary>
        /// The notice type is picked by the delegate passed in; for example, /danger passes
        /// _flashMessage.Danger. The message reaches it as bound, and a missing form value binds as
        /// null.
        /// </summary>
        private IActionResult Queue(Action<string> queue, string message)
        {
            queue(message);
            return Redirect("/");
        }
    }
}
