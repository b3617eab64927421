/*
 * Four accuracy levels with default values, High as 0 through Passive as 3.
 */
using Android.Content;

namespace AldeVia.AndroidLibrary.Util
{
    public enum Accuracy
    {
        High, Medium, Low, Passive, 
    }
}
