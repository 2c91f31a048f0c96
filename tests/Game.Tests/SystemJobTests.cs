using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SystemJobTests : EngineTest
	{
		[Fact]
		public void S19_AnimateBlinkingShowsAndHidesOnItsDurations()
		{
			var blink = Make<animateBlinking>(setup: b => b.showDuration = new[] { 2f, 0.5f });
			Host.Tick(0f);
			Assert.True(blink.cellSprite.activeSelf);
			Host.Run(1.9f);
			Assert.True(blink.cellSprite.activeSelf);
			Host.Run(0.2f);
			Assert.False(blink.cellSprite.activeSelf);
			Host.Run(0.5f);
			Assert.True(blink.cellSprite.activeSelf);
			AssertNoScriptErrors();
		}
	}
}
