/*
 * Queues typed flash messages in TempData so they can be shown on a later request, such as after a
 * redirect. Every message lives in one TempData entry, keyed by the configured prefix plus
 * "_FlashMessage", which holds a JSON array of FlashMessageModel. Success, Danger, Info and
 * Warning append to that array through Queue, and Retrieve returns the array and removes the
 * entry. TempData is fetched from the current HttpContext on first use and then cached.
 */
using TelmeRen.Lite.Models;
using TelmeRen.Lite.Options;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace TelmeRen.Lite
{
    public class FlashMessage
    {
        private readonly ITempDataDictionaryFactory _tempDataFactory;
        private readonly IHttpContextAccessor _httpContextAccessor;
        /// <summary>
        /// Stays null until the TempData property is first read, then caches that dictionary for
        /// this instance.
        /// </summary>
        private ITempDataDictionary _tempData;
        private readonly string _keyName;

        public FlashMessage(
            ITempDataDictionaryFactory tempDataFactory,
            IHttpContextAccessor httpContextAccessor,
            IOptions<FlashMessageOptions> options)
        {
            _tempDataFactory = tempDataFactory;
            _httpContextAccessor = httpContextAccessor;
            // With KeyNameAppend "Admin" the key is "Admin_FlashMessage"; when it is unset the key
            // is just "_FlashMessage".
            _keyName = options.Value.KeyNameAppend + "_FlashMessage";
        }

        //Get TempData object from DI directly. https://stackoverflow.com/questions/52384283/how-to-get-tempdata-in-a-service-c
        public ITempDataDictionary TempData { get => _tempData ?? (_tempData = _tempDataFactory.GetTempData(_httpContextAccessor.HttpContext)); protected set => _tempData = value; }
        /// <summary>
        /// A stored JSON null deserializes to null and is turned into an empty list.
        /// </summary>
        private List<FlashMessageModel> Deserialize(string data) => JsonSerializer.Deserialize<List<FlashMessageModel>>(data) ?? new List<FlashMessageModel>();
        private string Serialize(List<FlashMessageModel> messages) => JsonSerializer.Serialize(messages);
        
        private void Queue(string message, FlashMessageType type)
        {
            // Peek reads without marking the entry for removal, so queuing leaves messages that
            // are already pending in place.
            var currentMessage = TempData.Peek(_keyName);

            // Get the existing list of messages from TempData or create a new list
            var messages = currentMessage == null ? new List<FlashMessageModel>() : Deserialize((string)currentMessage);
            messages.Add(new FlashMessageModel { Message = message, Type = type });

            // Save the updated list back to TempData
            TempData[_keyName] = Serialize(messages);
        }

        public List<FlashMessageModel> Retrieve()
        {
            var tempDataMessages = TempData[_keyName];

            // If tempData does not contain any message, return an empty list
            if (tempDataMessages == null)
            {
                return new List<FlashMessageModel>();
            }

            // Else if we have message(s) from QUEUE, remove them from tempData
            TempData.Remove(_keyName);

            return Deserialize((string)tempDataMessages);
        }

        /// <summary>
        /// Empties the whole TempData dictionary, not only the flash message entry.
        /// </summary>
        public void Clear() => TempData.Clear();

        public void Success(string message) => Queue(message, FlashMessageType.Success);
        public void Danger(string message) => Queue(message, FlashMessageType.Danger);
        public void Info(string message) => Queue(message, FlashMessageType.Info);
        public void Warning(string message) => Queue(message, FlashMessageType.Warning);
    }
}
