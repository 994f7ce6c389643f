/*
 * Starts the game with preferences cleared and checks the loading screen twice. One second in, the
 * Preloader shows its text, its background has turned and no Header exists. At 2.6 seconds the
 * Preloader is gone, the Header and BtnStart exist, and the engine loop has logged no exceptions.
 */
using Hexagon;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Hexagon.Tests
{
    public class StartTests
    {
        [Fact]
        public void Loading_screen_shows_its_text_turns_and_then_brings_in_the_game()
        {
            // Earlier tests share PlayerPrefs, so all saved values are wiped first.
            PlayerPrefs.DeleteAll();
            GameHost.Start();
            GameHost.Wait(1f);

            Preloader preloader = Object.FindObjectOfType<Preloader>();
            Assert.Equal("Catching additional souls complete.\nStart finding your soul", preloader.Description.text);
            Assert.NotEqual(0f, preloader.BgRotation1.transform.eulerAngles.z);
            Assert.Null(Object.FindObjectOfType<Header>());

            GameHost.Wait(1.6f);

            Assert.Null(Object.FindObjectOfType<Preloader>());
            Assert.NotNull(Object.FindObjectOfType<Header>());
            Assert.False(ScreenManager.Instance.levelStartScreen.gameObject.activeSelf);
            Assert.NotNull(GameHost.FindTappable("BtnStart"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
