/*
 * Drives the title screen and main menu through a shared game harness in trial mode. It checks by
 * screenshot that the title picture gives way to the main menu after A is pressed, then that the
 * left stick moves the selection between New Game and Upgrade.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

namespace Hypno.Tests
{
    /// <summary>
    /// xUnit runs tests in one collection one after another and hands each the same GameHarness
    /// instance.
    /// </summary>
    [Collection("game")]
    public class StartTests
    {
        readonly GameHarness h;

        public StartTests(GameHarness h) { this.h = h; }

        // The screen's centre shows the centre of a menu picture (drawn centred, aspect kept).
        void assertCentreShows(string texName)
        {
            Color[] screen = h.screenshot();
            int w = h.game.GraphicsDevice.PresentationParameters.BackBufferWidth;
            // Length/2 lands on the first pixel of the middle row, and w/2 moves to that row's
            // middle; for 800x480 that is 192000+400, pixel (400,240).
            Color seen = screen[screen.Length / 2 + w / 2];
            Color want = h.texColor(texName);
            Assert.True(GameHarness.near(seen, want), $"centre {seen}, {texName} is {want}");
        }

        [Fact]
        public void titleThenMainMenu()
        {
            Assert.True(Guide.IsTrialMode);
            h.run(() => { Menu.reset(); Menu.Visible = true; Menu.hasPressedA = false; }); // the title, whatever ran before
            h.step(30, true);
            Assert.True(Menu.Visible);
            Assert.False(Menu.hasPressedA);
            assertCentreShows("menufront2");

            h.tap(Pad.A);
            Assert.True(Menu.hasPressedA);
            Assert.False(Menu.canContinue);
            Assert.Equal(1, Menu.selected); // New Game
            h.step(30, true);
            assertCentreShows("menufront");

            h.leftStick(0, -1); // down: Upgrade
            h.step(30, true);
            Assert.Equal(2, Menu.selected);
            // The stick returns to neutral before the up push, so that push starts from rest.
            h.leftStick(0, 0);
            h.step(30, true);
            h.leftStick(0, 1); // up: New Game, and no further (no save to continue)
            h.step(30, true);
            Assert.Equal(1, Menu.selected);
            h.leftStick(0, 0);
            h.step();
            Assert.True(Menu.Visible);
            Assert.False(Menu.startFadeOut);
        }
    }
}
