/*
 * Pins down the rules the jobs rest on: how the menu wraps, how long buttons stay locked, when a
 * new aim takes over the pick, and that Action does nothing once the pick is lost. It also covers
 * how the rival hacker fights, flees, follows the player and takes a car. Each test drives the
 * script through the ScriptRun helpers and checks Game.TimeScale, the drawn lines and Host.Log.
 */
using System.Drawing;
using System.Windows.Forms;
using GTA;
using Xunit;

namespace Watch_Dogs.Tests
{
    /// <summary>The rules and branches that the jobs rest on.</summary>
    public class RuleTests : ScriptRun
    {
        [Theory]
        [InlineData("car", 8)]
        [InlineData("train", 2)]
        [InlineData("ped", 2)]
        [InlineData("atm", 1)]
        public void Menu_wraps_at_the_last_row_of_the_target_kind(string kind, int rows)
        {
            // Up or down from row 1 goes back to the last row, whose number equals the kind's row
            // count. Left or right from there wraps forward to row 1.
            Entity target = kind == "car" ? Car(0f, 10f)
                : kind == "train" ? World.CreateVehicle(new Model("subway_hi"), new Vector3(0f, 10f, 0f))
                : kind == "ped" ? PhonePed(0f, 10f)
                : (Entity)AtmPed(0f, 10f, "f_wait");
            Slow(target);
            Assert.Equal(rows, Row(Press(GameKey.ControllerDPadUpDown)));
            Assert.Equal(1, Row(Press(GameKey.ControllerDPadLeftRight)));
        }

        [Fact]
        public void Buttons_stay_locked_11_ticks_after_the_phone_and_21_after_slow_motion()
        {
            Car(0f, 10f);
            // H is held for one tick to bring the phone out. BlindFighting is then held
            // throughout, so it acts on the first tick the lock allows: the 11th after the phone,
            // and again on the 21st after slow motion began.
            Host.Hold(Keys.H);
            Host.RunTick();
            Host.Release(Keys.H);
            Host.Hold(GameKey.BlindFighting);
            Steps(10);
            Assert.Equal(1f, Game.TimeScale);
            Step();
            Assert.Equal(0.0001f, Game.TimeScale);
            Steps(20);
            Assert.Equal(0.0001f, Game.TimeScale);
            Step();
            Assert.Equal(1f, Game.TimeScale);
        }

        [Fact]
        public void A_new_aim_picks_its_target_once_the_threshold_has_risen_past_it()
        {
            // The first car lies on the aim and is picked. The new aim at (3, 10) is 1 from the
            // second car and 3 from the first.
            Vehicle first = Car(0f, 10f), second = Car(4f, 10f);
            Assert.Equal(1, LinesTo(Press(Keys.H), first, Color.Red));

            Aim(new Vector3(3f, 10f, 0f));
            GTA.Graphics frame = Step();
            // On the tick after the aim moves no car is red; after ten more ticks the second car
            // is red and the first white.
            Assert.Equal(0, LinesTo(frame, first, Color.Red) + LinesTo(frame, second, Color.Red));
            frame = Steps(10);
            Assert.Equal(1, LinesTo(frame, second, Color.Red));
            Assert.Equal(1, LinesTo(frame, first, Color.White));
        }

        [Fact]
        public void Action_with_the_pick_lost_in_slow_motion_runs_no_hack()
        {
            Vehicle car = Car(0f, 10f);
            Slow(car);
            // The aim is turned away to (10, 0) and three ticks pass. Action must then touch
            // nothing: EngineHealth keeps the stub's 1000 and no logged call names the car.
            Aim(new Vector3(10f, 0f, 0f));
            Steps(3);
            Host.Log.Clear();
            Press(GameKey.Action);
            Assert.Equal(1000f, car.EngineHealth);
            Assert.DoesNotContain(Host.Log, call => call.StartsWith(car.ToString()));
        }

        [Fact]
        public void Hacker_fights_when_hurt_and_flees_once_the_player_is_far()
        {
            Ped hacker = SpawnHacker();
            string flee = $"TASK_SMART_FLEE_CHAR({hacker}, {Player}, 300, -2)";
            // Health below the 200 that peds start with counts as hurt and makes the hacker fight
            // the player. Once the player is 35 away, the hacker flees instead.
            hacker.Health = 150;
            Step();
            Assert.Contains($"{hacker}.Task.FightAgainst({Player})", Host.Log);
            Assert.DoesNotContain(flee, Host.Log);

            Player.Position = new Vector3(hacker.Position.X + 35f, hacker.Position.Y, 0f);
            Step();
            Assert.Contains(flee, Host.Log);
        }

        [Fact]
        public void Hacker_flees_after_400_quiet_ticks()
        {
            Ped hacker = SpawnHacker();
            string flee = $"TASK_SMART_FLEE_CHAR({hacker}, {Player}, 300, -2)";
            // 399 quiet ticks bring no flight, and the 400th tick does.
            Steps(399);
            Assert.DoesNotContain(flee, Host.Log);
            Step();
            Assert.Contains(flee, Host.Log);
        }

        [Fact]
        public void A_new_hacker_fights_when_hurt_after_the_last_one_fled_and_died()
        {
            Ped first = SpawnHacker();
            // 401 ticks let the first hacker flee. After he dies, a hurt second hacker must still
            // fight, so the flight does not carry over to the next hacker.
            Steps(401);
            first.Health = 0;
            Step();
            Ped second = SpawnHacker();
            second.Health = 150;
            Step();
            Assert.Contains($"{second}.Task.FightAgainst({Player})", Host.Log);
        }

        [Fact]
        public void Hacker_follows_the_player_from_afar_and_once_seen_takes_a_free_car()
        {
            Ped hacker = SpawnHacker();
            // With the player 60 away, the hacker walks to the player's position.
            Player.Position = new Vector3(hacker.Position.X - 60f, hacker.Position.Y, 0f);
            Step();
            Assert.Contains($"{hacker}.Task.GoTo({Player.Position}, False)", Host.Log);

            Player.Position = Vector3.Zero;
            Slow(hacker);
            Press(GameKey.Action);
            // After the scan, a free car 3 from him and the player 60 away make him take that car
            // and cruise at 200. The stub seats him at once, so isInVehicle already holds after
            // one tick.
            Vehicle car = Car(hacker.Position.X + 3f, hacker.Position.Y);
            Player.Position = new Vector3(hacker.Position.X - 60f, hacker.Position.Y, 0f);
            Step();
            Assert.True(hacker.isInVehicle(car));
            Assert.Contains($"{hacker}.Task.CruiseWithVehicle({car}, 200, False)", Host.Log);
        }
    }
}
