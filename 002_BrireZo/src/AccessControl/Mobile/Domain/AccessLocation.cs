/*
 * Plain data holder for a named access location, with optional ids for the location and its
 * reader.
 */
namespace AccessControl.Mobile.Domain
{
    using System;

    public class AccessLocation
    {
        public Guid? Id { get; set; }

        public string Name { get; set; }

        public Guid? ReaderId { get; set; }
    }
}
