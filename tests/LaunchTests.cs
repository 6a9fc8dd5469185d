using Xunit;
using UnityEngine.SceneManagement;

namespace Tests
{
	public class LaunchTests
	{
		[Fact]
		public void firstLaunchOpensTheTutorialWithThePrivacyAlert()
		{
			Harness.launch();
			Assert.Equal("tutorial", SceneManager.GetActiveScene().name);
			Assert.StartsWith("Hi There!", Harness.text("TextMessage"));
		}
	}
}
