/*
 * Queues an action on the main thread's looper; it runs later even when called from the main
 * thread, and a null context does nothing.
 */
using Android.Content;
using Android.OS;
using System;

namespace AldeVia.AndroidLibrary.Extensions
{
    public static class ContextExtensions
    {
        public static void RunOnUiThread(this Context context, Action action)
        {
            if (context != null)
            {
                new Handler(context.MainLooper).Post(action);
            }
        }
    }
}
