/*
 * Holds the text and type of one flash message for JSON storage.
 */
namespace TelmeRen.Lite.Models
{
    public class FlashMessageModel
    {
		public string Message { get; set; }
		public FlashMessageType Type { get; set; }
    }
}
