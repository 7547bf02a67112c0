// Stand-in of the Ether namespace: a plain replacement that lets the project's code run; not the real library.
// Three network files of src import it and use none of its types; a namespace is seen from another assembly only
// through a type in it, hence this one marker.
namespace Ether
{
	public static class EtherStandIn
	{
	}
}
