/*
 * Declares no members; it only inherits BaseDomain's protected request helpers.
 */
using BrireZo.Mobile.Domain.V3;

namespace BrireZo.Mobile.Domain
{
    public class AssetLocationDomain : BaseDomain
    {
    }
}
