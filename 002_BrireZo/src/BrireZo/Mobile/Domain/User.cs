/*
 * A user is a Resource with no fields of its own.
 */
namespace BrireZo.Mobile.Domain
{
	public class User : Resource
	{
		
	}
}
