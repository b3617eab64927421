/*
 * Carries a permission result: its request code, the permissions asked for and each one's grant
 * status.
 */
using System;
using Android.Content.PM;

namespace AldeVia.AndroidLibrary
{
    public class PermissionGranterEventArgs : EventArgs
    {
        public int RequestCode { get; set; }
        public string[] Permissions { get; set; }
        public Permission[] GrantResults { get; set; }
    }
}
