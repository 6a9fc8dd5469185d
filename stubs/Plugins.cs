// Stand-ins for the plug-ins that can't be had: the iOS review request (a plain stand-in that
// logs the request) and the Facebook SDK's namespace Facebook.Unity (src/ only names it).
using UnityEngine;

public static class IOSReviewRequest
{
	public static void RequestReview() { Debug.Log("IOSReviewRequest: review requested"); }
}

namespace Facebook.Unity
{
	internal static class NamespaceOnly { }
}
