/*
 * Sets the prefix that FlashMessage puts before "_FlashMessage" to form its key.
 */
namespace TelmeRen.Lite.Options
{
    public class FlashMessageOptions
    {
        public string KeyNameAppend { get; set; }
    }
}
