/*
 * A named group of resources whose Resources list starts empty rather than null after
 * construction.
 */
using System.Collections.Generic;

namespace BrireZo.Mobile.Domain
{
    public class ResourceGroup : ModelBase
	{
	    public ResourceGroup()
	    {
	        Resources = new List<Resource>();
	    }

	    public List<Resource> Resources { get; set; }
	}
}
