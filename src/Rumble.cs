/*
 * Vibrates the gamepad for a set time. makeRumble starts the motors and sets a millisecond
 * countdown; checkRumble, called each frame, subtracts elapsed time and stops the motors through
 * clearRumble once it reaches zero.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Hypno
{
    public static class Rumble
    {
        public static int timeLeft = 0;

        public static void makeRumble(float left, float right, int ms)
        {
            GamePad.SetVibration(Game1.playerIndex, left, right);
            timeLeft = ms;
        }

        public static void checkRumble(GameTime gameTime)
        {
            // Returning at zero keeps idle frames from resending a stop every frame.
            if (timeLeft <= 0) return;
            timeLeft -= gameTime.ElapsedGameTime.Milliseconds;
            if (timeLeft <= 0) clearRumble();
        }

        public static void clearRumble()
        {
            GamePad.SetVibration(Game1.playerIndex, 0, 0);
            timeLeft = 0;
        }
    }
}
