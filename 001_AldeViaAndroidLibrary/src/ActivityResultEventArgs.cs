/*
 * Carries the three values an Android activity result reports: the request code it answers, the
 * result status and the returned intent.
 */
using System;
using Android.App;
using Android.Content;

namespace AldeVia.AndroidLibrary
{
    public class ActivityResultEventArgs : EventArgs
    {
        public int RequestCode { get; set; }
        
        public Result ResultCode { get; set; }
        
        public Intent Data { get; set; }
    }
}
