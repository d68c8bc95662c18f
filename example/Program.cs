// Does the host's part for the script, with the stand-in of stubs/ in the game's place: loads the
// script, puts a car with a driver ahead of the player's aim, takes the phone out, enters slow
// motion on the car and runs its first hack, then prints the menu and the calls that it made.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GTA;

namespace Example
{
    public static class Program
    {
        public static void Main()
        {
            Host.Load<Watch_Dogs.Watch_Dogs_Obvinia>();
            Vehicle car = World.CreateVehicle(new Model("sultan"), new Vector3(0f, 10f, 0f));
            car.CreatePedOnSeat(VehicleSeat.Driver);

            Press(Keys.H);
            // The button lockout after taking the phone out lasts 11 ticks.
            for (int i = 0; i < 11; i++)
            {
                Host.RunTick();
            }
            if (!Host.DrawFrame().Lines.Any(line => line.Color == Color.Red))
            {
                throw new InvalidOperationException("the script picked no target");
            }

            Press(GameKey.BlindFighting);
            Console.WriteLine("Menu:");
            foreach (Drawn text in Host.DrawFrame().Texts)
            {
                Console.WriteLine("  " + text.Text);
            }
            // Entering slow motion locks the buttons for 21 ticks.
            for (int i = 0; i < 21; i++)
            {
                Host.RunTick();
            }

            Host.Log.Clear();
            Press(GameKey.Action);
            Console.WriteLine("Calls of the Action tick:");
            foreach (string call in Host.Log)
            {
                Console.WriteLine("  " + call);
            }
        }

        private static void Press(Keys key)
        {
            Host.Hold(key);
            Host.RunTick();
            Host.Release(key);
        }

        private static void Press(GameKey key)
        {
            Host.Hold(key);
            Host.RunTick();
            Host.Release(key);
        }
    }
}
