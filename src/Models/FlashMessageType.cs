/*
 * The kinds of flash message, one for each FlashMessage queuing method.
 */
namespace TelmeRen.Lite.Models
{
    public enum FlashMessageType
    {
        Info,
        Warning,
        Danger,
        Success
    }
}
