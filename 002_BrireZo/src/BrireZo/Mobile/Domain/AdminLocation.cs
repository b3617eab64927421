/*
 * Plain data shapes for asset locations: AdminLocation pairs a location with the quantity held
 * there, and AssetLocation holds the location's id, name, code and address.
 */
using System;
using AldeVia.Mobile.Domain;

namespace BrireZo.Mobile.Domain
{
    public class AdminLocation
    {
        public Guid Id { get; set; }
        public AssetLocation Location { get; set; }

        public int Quantity { get; set; }
    }

    public class AssetLocation
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string Code { get; set; }

        public string Address { get; set; }
    }
}
