/*
 * One map cluster of assets: its centre coordinates, its asset counts per state and the ids of the
 * assets it holds.
 */
using System;
using System.Collections.Generic;

namespace BrireZo.Mobile.Domain
{
    public class AssetPositionClusterVm
    {
        public int Id { get; set; }

        public float Latitude { get; set; }

        public float Longitude { get; set; }

        public List<AssetCountPerState> AssetsPerStatus { get; set; }

        public List<String> AssetIds { get; set; }
    }
}
