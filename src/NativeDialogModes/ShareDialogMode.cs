/*
 * Defines four share dialog modes; AUTOMATIC is value zero, so it is the enum's default.
 */
namespace NativeDialogModes
{
    public enum ShareDialogMode
    {
        AUTOMATIC,
        NATIVE,
        WEB,
        FEED
    }

   
}
