using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GTA;
using Watch_Dogs;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Watch_Dogs.Tests
{
    /// <summary>Runs the script as the host does, on an empty world with the player at the origin.</summary>
    public abstract class ScriptRun
    {
        protected Watch_Dogs_Obvinia script;

        protected ScriptRun()
        {
            Host.Reset();
            script = Host.Load<Watch_Dogs_Obvinia>();
        }

        protected static Ped Player => Game.Player.Character;

        /// <summary>One tick, then one frame.</summary>
        protected static GTA.Graphics Step()
        {
            Host.RunTick();
            return Host.DrawFrame();
        }

        protected static GTA.Graphics Steps(int count)
        {
            GTA.Graphics frame = Step();
            for (int i = 1; i < count; i++)
            {
                frame = Step();
            }
            return frame;
        }

        /// <summary>Holds the key for one tick, then waits out the longest button lockout.</summary>
        protected static GTA.Graphics Press(Keys key)
        {
            Host.Hold(key);
            Step();
            Host.Release(key);
            return Steps(21);
        }

        protected static GTA.Graphics Press(GameKey key)
        {
            Host.Hold(key);
            Step();
            Host.Release(key);
            return Steps(21);
        }

        /// <summary>Points the camera, from behind the player, along the line from his hand to the target.</summary>
        protected static void Aim(Vector3 target)
        {
            Vector3 hand = Player.GetBonePosition(Bone.PH_L_Hand);
            Vector3 direction = Vector3.Normalize(Vector3.Subtract(target, hand));
            Game.CurrentCamera.Position = new Vector3(hand.X - 3 * direction.X, hand.Y - 3 * direction.Y, hand.Z + 1);
            Game.CurrentCamera.Direction = direction;
        }

        /// <summary>Aims at the target, takes the phone out and enters slow motion; returns the menu's frame.</summary>
        protected static GTA.Graphics Slow(Entity target)
        {
            Aim(target.Position);
            Press(Keys.H);
            return Press(GameKey.BlindFighting);
        }

        /// <summary>The highlighted menu row.</summary>
        protected static int Row(GTA.Graphics frame)
        {
            return (int)Math.Round((frame.Rectangles.Single(r => r.Color == Color.Goldenrod).Area.Y - 0.405f) / 0.035f) + 1;
        }

        protected static string[] Texts(GTA.Graphics frame) => frame.Texts.Select(text => text.Text).ToArray();

        /// <summary>The lines of that colour that end on the target.</summary>
        protected int LinesTo(GTA.Graphics frame, Entity target, Color color)
        {
            Vector2 spot = script.CoordToScreen(target.Position);
            return frame.Lines.Count(line => line.Color == color && Math.Abs(line.To.X - spot.X) < 0.01f && Math.Abs(line.To.Y - spot.Y) < 0.01f);
        }

        protected static Vehicle Car(float x, float y)
        {
            return World.CreateVehicle(new Model("sultan"), new Vector3(x, y, 0f));
        }

        /// <summary>A ped holding one of the phone models that the script looks for.</summary>
        protected static Ped PhonePed(float x, float y)
        {
            Ped ped = World.CreatePed(new Vector3(x, y, 0f));
            World.CreateObject(new Model(0x7D3940CF), ped.Position).AttachToPed(ped, Bone.PH_L_Hand, Vector3.Zero, Vector3.Zero);
            return ped;
        }

        protected static Ped AtmPed(float x, float y, string animation)
        {
            Ped ped = World.CreatePed(new Vector3(x, y, 0f));
            ped.Task.PlayAnimation(new AnimationSet("amb@atm"), animation, 1f, AnimationFlags.None);
            return ped;
        }

        /// <summary>Moves the game clock on ten minutes, so the rival hacker spawns on the next tick.</summary>
        protected static Ped SpawnHacker()
        {
            Ped[] before = World.Entities.OfType<Ped>().ToArray();
            Game.WaitInCurrentScript(600000);
            Step();
            return World.Entities.OfType<Ped>().Except(before).Single();
        }
    }
}
