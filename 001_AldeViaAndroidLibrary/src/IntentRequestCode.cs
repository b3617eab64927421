/*
 * Request codes as distinct bit flags, 1 and 2, so they can be combined.
 */
using System;

namespace AldeVia.AndroidLibrary
{
    [Flags]
    public enum IntentRequestCode
    {
        RESOLUTION_REQUIRED = 1,
        PROVIDERS = 1 << 1
    }
}
