/*
 * Shared deserializer slot that domain clients register as their application/json handler.
 */
using RestSharp.Deserializers;

namespace BrireZo.Mobile.Domain
{
	public static class NServiceKitDeserializer
	{
		public static IDeserializer Instance { get; set; }
    }
}
