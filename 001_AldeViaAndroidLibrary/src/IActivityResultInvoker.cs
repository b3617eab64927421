/*
 * Contract for objects that raise ActivityResult events carrying ActivityResultEventArgs.
 */
using System;

namespace AldeVia.AndroidLibrary
{
    public interface IActivityResultInvoker
    {
        event EventHandler<ActivityResultEventArgs> ActivityResult;
    }
}
