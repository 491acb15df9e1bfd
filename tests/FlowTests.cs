using UnityEngine;
using Xunit;

public class FlowTests
{
	[Fact]
	public void StartSetsTheLanguageAndReachesTheMenu()
	{
		var s = new Session();
		Assert.Equal(new[] { "scene: Menu" }, s.Do("language Chinese", "wait 0.1"));
		Assert.Equal("Chinese", StartScript.Langauge);
	}
}
