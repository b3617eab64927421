/*
 * Permission request codes as distinct bit flags 1, 2 and 4, combinable with bitwise OR.
 */
using System;

namespace AldeVia.AndroidLibrary
{
    [Flags]
    public enum PermissionRequestCode
    {
        WRITE_EXTERNAL_STORAGE = 1, 
        CAMERA = 1 << 1, 
        LOCATION = 1 << 2
    }
}
