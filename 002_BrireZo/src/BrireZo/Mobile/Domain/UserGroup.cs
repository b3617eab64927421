/*
 * A ResourceGroup of users that also carries a user count.
 */
namespace BrireZo.Mobile.Domain
{
	public class UserGroup : ResourceGroup
	{
		public int UserCount { get; set; }
	}
}
