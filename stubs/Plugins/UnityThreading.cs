// Stand-in for the UnityThreading library: the type alone (one unused field names it).
namespace UnityThreading {
	public class ActionThread {}
}
