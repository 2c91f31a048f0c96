using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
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

		[Fact]
		public void S19_FadeOutDestroyDriftsFadesAndDestroysOnTheClock()
		{
			var fade = Make<tk2dFadeOutDestroy>();
			Host.Tick(0f);
			float startY = fade.transform.localPosition.y;
			fade.spriteMoveFadeOut(1f);
			Host.Run(0.6f);
			Assert.InRange(fade.transform.localPosition.y - startY, 0.4f, 0.8f);
			Assert.InRange(fade.assignSprite.color.a, 0.3f, 0.8f);
			Host.Run(0.8f);
			Assert.True(fade == null);
			AssertNoScriptErrors();
		}

		[Fact]
		public void S02_PersistentServicesStaySingleAcrossSceneLoads()
		{
			var first = Make<GameStateManager>("GameStateManager");
			var second = Make<GameStateManager>("GameStateManager");
			Host.Tick(0f);
			Assert.True(second == null);
			SceneManager.LoadScene("mainMapSelect");
			Host.Tick(0f);
			Assert.Equal("mainMapSelect", Host.CurrentScene);
			Assert.False(first == null);
			Assert.Same(first, Object.FindObjectOfType<GameStateManager>());

			first.setHeartDayTicket(7);
			var stored = (ObscuredInt)typeof(GameStateManager).GetField("heartDayTicket", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
			Assert.NotEqual(7, (int)stored);
			Assert.Equal(7, first.getHeartDayTicket());
			AssertNoScriptErrors();
		}
	}
}
