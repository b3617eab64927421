/*
 * Id and Name shared by Resource, ResourceGroup and the types built on them.
 */
using System;

namespace BrireZo.Mobile.Domain
{
    public class ModelBase
    {
        public Guid   Id   { get; set; }
        public string Name { get; set; }
    }
}
