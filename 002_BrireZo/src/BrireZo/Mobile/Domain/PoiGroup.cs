/*
 * A named group of points of interest with its member count.
 */
using System;

namespace BrireZo.Mobile.Domain
{
    public class PoiGroup
    {
        public Guid   Id            { get; set; }
        public string Name          { get; set; }
        public int    NumberOfPois  { get; set; }
    }
}
