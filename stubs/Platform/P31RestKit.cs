// Stand-in for Prime31's P31RestKit library. Achievement.cs only imports the namespace and calls nothing in it,
// so it holds one empty type, there only so that the namespace exists.
namespace P31RestKit
{
	public static class NothingCalled
	{
	}
}
