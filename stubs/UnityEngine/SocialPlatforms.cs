// Stand-in of UnityEngine.SocialPlatforms (Unity's engine API): a plain replacement that lets the project's code run; not the real library.
// The namespace is only imported by the code.
namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform { }
}
