/*
 * Drives the loaded script through each job a player can start, by pressing keys and game buttons,
 * stepping ticks and reading back what it leaves: the lines of the drawn frame, the menu texts and
 * rows, the state of the stub world and the calls in Host.Log. Targets are placed with the
 * ScriptRun helpers such as Car, PhonePed and AtmPed. H brings the phone out, and Slow leaves time
 * at 0.0001 with the picked target's menu open. From there the d-pad moves between rows and Action
 * runs the current one.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GTA;
using Xunit;

namespace Watch_Dogs.Tests
{
    /// <summary>One test for each job of the script, as a player starts it.</summary>
    public class JobTests : ScriptRun
    {
        /// <summary>
        /// Each press of H toggles the phone. The first press creates it and the frame carries the
        /// four lines of the diamond; the second destroys it and the frame is drawn with no lines
        /// at all.
        /// </summary>
        [Fact]
        public void H_takes_the_phone_out_and_puts_it_away()
        {
            GTA.Graphics frame = Press(Keys.H);
            Assert.Contains("CREATE_MOBILE_PHONE(2)", Host.Log);
            Assert.Equal(4, frame.Lines.Count);

            frame = Press(Keys.H);
            Assert.Contains("DESTROY_MOBILE_PHONE()", Host.Log);
            Assert.Empty(frame.Lines);
        }

        /// <summary>
        /// The diamond is four thin lines of width 1.3 in translucent grey. Each target then adds
        /// three lines of one colour, red for the pick and white for the rest, and LinesTo finds
        /// exactly one of them ending at that target. The car straight ahead at (0, 10) is expected
        /// to be the pick.
        /// </summary>
        [Fact]
        public void Overlay_draws_the_diamond_and_lines_to_the_targets()
        {
            Vehicle picked = Car(0f, 10f), other = Car(3f, 10f);
            GTA.Graphics frame = Press(Keys.H);
            Assert.Equal(4, frame.Lines.Count(line => line.Width == 1.3f && line.Color == Color.FromArgb(125, 125, 125, 255)));
            Assert.Equal(1, LinesTo(frame, picked, Color.Red));
            Assert.Equal(1, LinesTo(frame, other, Color.White));
            Assert.Equal(3, frame.Lines.Count(line => line.Color == Color.Red));
            Assert.Equal(3, frame.Lines.Count(line => line.Color == Color.White));

            // With a wanted level the diamond widens to 2 and its colour changes over time: after
            // 50 frames in all, the first line no longer has the colour it had in the first frame.
            Game.Player.WantedLevel = 1;
            frame = Host.DrawFrame();
            Assert.Equal(4, frame.Lines.Count(line => line.Width == 2f));
            Color first = frame.Lines[0].Color;
            for (int i = 0; i < 49; i++)
            {
                frame = Host.DrawFrame();
            }
            Assert.NotEqual(first, frame.Lines[0].Color);
        }

        [Fact]
        public void Scan_finds_the_hackable_targets_in_range_and_picks_the_nearest_to_the_aim()
        {
            // Hackable here are the phone ped, the ATM ped, the car, the traffic light and the
            // phone box. The passer without a phone and the car 35 away are not, and the driver is
            // not counted as a target of his own.
            Ped phone = PhonePed(0f, 15f);
            Ped atm = AtmPed(-5f, 15f, "m_takecash");
            Vehicle car = Car(5f, 20f);
            Ped driver = car.CreatePedOnSeat(VehicleSeat.Driver);
            GTA.Object light = World.CreateObject(new Model("BM_NYtraflite6c"), new Vector3(-5f, 20f, 2f));
            GTA.Object box = World.CreateObject(new Model("cj_ny_phone_2"), new Vector3(5f, 12f, 0f));
            Ped passer = World.CreatePed(new Vector3(2f, 15f, 0f));
            Vehicle far = Car(0f, 35f);
            // Aiming at the phone ped makes it the pick over the ATM ped standing 5 to its left.
            Aim(phone.Position);

            GTA.Graphics frame = Press(Keys.H);
            Assert.Equal(1, LinesTo(frame, phone, Color.Red));
            foreach (Entity target in new Entity[] { atm, car, light, box })
            {
                Assert.Equal(1, LinesTo(frame, target, Color.White));
            }
            // Beyond the 4 diamond lines come 15, which is five targets times the three lines each
            // one draws. That leaves no lines for the driver, the passer or the far car.
            Assert.Equal(15, frame.Lines.Count - 4);
            Assert.Equal(0, LinesTo(frame, passer, Color.White));
            Assert.Equal(0, LinesTo(frame, far, Color.White));
        }

        [Fact]
        public void BlindFighting_slows_time_and_opens_the_menu_of_the_picked_target()
        {
            // Slow freezes time to 0.0001, plays the player's animations at 0.05, draws the menu
            // window and lists the car's eight rows, starting at row 1. Left or right then moves
            // on one row.
            GTA.Graphics frame = Slow(Car(0f, 10f));
            Assert.Equal(0.0001f, Game.TimeScale);
            Assert.Contains("SET_CHAR_ALL_ANIMS_SPEED(Ped#" + Player.Handle + ", 0.05)", Host.Log);
            Assert.Contains("DRAW_CURVED_WINDOW(0.75, 0.4, 0.2, 0.283, 180)", Host.Log);
            Assert.Equal(new[] { "Destroy engine", "Burn lights", "Turn on engine", "Turn alarm", "Lock doors", "Stop car", "Force high RPM", "Sound horn" }, Texts(frame));
            Assert.Equal(1, Row(frame));
            Assert.Equal(2, Row(Press(GameKey.ControllerDPadLeftRight)));

            // The log is cleared so the next check sees only what H does while time is slowed: the
            // phone must stay out.
            Host.Log.Clear();
            Press(Keys.H);
            Assert.DoesNotContain("DESTROY_MOBILE_PHONE()", Host.Log);

            // BlindFighting a second time ends slow motion and puts both time and the player's
            // animations back to 1.
            Press(GameKey.BlindFighting);
            Assert.Equal(1f, Game.TimeScale);
            Assert.Contains("SET_CHAR_ALL_ANIMS_SPEED(Ped#" + Player.Handle + ", 1)", Host.Log);
        }

        /// <summary>
        /// Each d-pad press moves to the next row, from 2 to 8, and Action runs it. The ninth press
        /// wraps back to row 1, Destroy engine, so that row runs after the rows that give the
        /// driver tasks.
        /// </summary>
        [Fact]
        public void Vehicle_hacks_run_on_their_rows()
        {
            Vehicle car = Car(0f, 10f);
            Ped driver = car.CreatePedOnSeat(VehicleSeat.Driver);
            // The engine is started first so the engine row can be seen to switch it off:
            // afterwards EngineRunning is false and SET_CAR_ENGINE_ON gets 0.
            car.EngineRunning = true;
            Slow(car);

            Press(GameKey.ControllerDPadLeftRight);
            Press(GameKey.Action);
            // Burn lights forces the lights to 2 and then back to 1, in that order.
            Assert.Equal(new[] { $"FORCE_CAR_LIGHTS({car}, 2)", $"FORCE_CAR_LIGHTS({car}, 1)" }, Host.Log.Where(call => call.StartsWith("FORCE_CAR_LIGHTS")));

            Press(GameKey.ControllerDPadLeftRight);
            Press(GameKey.Action);
            Assert.False(car.EngineRunning);
            Assert.Contains($"SET_CAR_ENGINE_ON({car}, 0, 1)", Host.Log);

            Press(GameKey.ControllerDPadLeftRight);
            Press(GameKey.Action);
            Assert.Contains($"TRIGGER_VEH_ALARM({car})", Host.Log);
            // The alarm also sounds the siren, makes the driver wanted and gives him temp action 6
            // for 6000.
            Assert.True(car.SirenActive);
            Assert.True(driver.WantedByPolice);
            Assert.Contains($"TASK_CAR_TEMP_ACTION({driver}, {car}, 6, 6000)", Host.Log);

            Press(GameKey.ControllerDPadLeftRight);
            GTA.Graphics frame = Press(GameKey.Action);
            // Locking sets DoorLock to 7 and relabels the row Open doors.
            Assert.Equal(7, car.DoorLock);
            Assert.Contains("Open doors", Texts(frame));

            Press(GameKey.ControllerDPadLeftRight);
            Press(GameKey.Action);
            // Stop car and Force high RPM both use TASK_CAR_TEMP_ACTION for 4000, with actions 6
            // and 9.
            Assert.Contains($"TASK_CAR_TEMP_ACTION({driver}, {car}, 6, 4000)", Host.Log);

            Press(GameKey.ControllerDPadLeftRight);
            Press(GameKey.Action);
            Assert.Contains($"TASK_CAR_TEMP_ACTION({driver}, {car}, 9, 4000)", Host.Log);

            Press(GameKey.ControllerDPadLeftRight);
            Press(GameKey.Action);
            Assert.Contains($"{car}.SoundHorn(2000)", Host.Log);

            // Destroy engine drops EngineHealth from the stub's 1000 to 0 and leaves the driver's
            // seat free.
            Assert.Equal(1, Row(Press(GameKey.ControllerDPadLeftRight)));
            Press(GameKey.Action);
            Assert.Equal(0f, car.EngineHealth);
            Assert.True(car.isSeatFree(VehicleSeat.Driver));
        }

        [Fact]
        public void Train_hacks_leave_the_station_and_toggle_the_stops()
        {
            // The model name is given in capitals, but Model lower-cases names before hashing. The
            // car therefore still counts as a train and gets the two-row train menu.
            Vehicle train = World.CreateVehicle(new Model("SUBWAY_LO"), new Vector3(0f, 10f, 0f));
            Assert.Equal(new[] { "Leave station", "Skips all stations" }, Texts(Slow(train)));
            Press(GameKey.Action);
            Assert.Contains($"TRAIN_LEAVE_STATION({train})", Host.Log);

            Press(GameKey.ControllerDPadLeftRight);
            // The stops row toggles. The first Action passes False and relabels the row Stops on
            // stations; a second Action on the same row passes True.
            GTA.Graphics frame = Press(GameKey.Action);
            Assert.Contains($"SET_TRAIN_STOPS_FOR_STATIONS({train}, False)", Host.Log);
            Assert.Contains("Stops on stations", Texts(frame));
            Press(GameKey.Action);
            Assert.Contains($"SET_TRAIN_STOPS_FOR_STATIONS({train}, True)", Host.Log);
        }

        [Fact]
        public void Ped_hacks_scan_the_cash_and_shock_the_ped()
        {
            // Scan shows the ped's Money with a dollar sign after it, so 250 appears as 250$.
            Ped ped = PhonePed(0f, 10f);
            ped.Money = 250;
            Assert.Equal(new[] { "Scan", "Electroshock" }, Texts(Slow(ped)));
            Assert.Contains("250$", Texts(Press(GameKey.Action)));

            Press(GameKey.ControllerDPadLeftRight);
            // Electroshock ragdolls the ped with 5000 and 10000, sends four NM messages and has
            // him flee from the player for 60000.
            Press(GameKey.Action);
            Assert.True(ped.isRagdoll);
            Assert.Contains($"SWITCH_PED_TO_RAGDOLL({ped}, 5000, 10000, 1, 1, 1, 1)", Host.Log);
            Assert.Equal(4, Host.Log.Count(call => call == $"SEND_NM_MESSAGE({ped})"));
            Assert.Contains($"{ped}.Task.FleeFromChar({Player}, False, 60000)", Host.Log);
        }

        [Fact]
        public void Atm_theft_pays_the_player_once_per_ped()
        {
            Ped ped = AtmPed(0f, 10f, "m_entermnumbers");
            ped.Money = 500;
            Assert.Equal(new[] { "Stole $" }, Texts(Slow(ped)));
            Press(GameKey.Action);
            int paid = Game.Player.Money;
            // The amount paid is not fixed: it must be one of the ten amounts listed, and the ped
            // is left with 10 of his 500.
            Assert.Contains(paid, new[] { 100, 1000, 2000, 2500, 4000, 5000, 6000, 7400, 8000, 10000 });
            Assert.Equal(10, ped.Money);

            // A second Action on the same ped pays nothing more.
            Press(GameKey.Action);
            Assert.Equal(paid, Game.Player.Money);
        }

        [Fact]
        public void Traffic_light_raises_three_pillars_and_removes_them_again()
        {
            GTA.Object light = World.CreateObject(new Model("BM_NYtraflite6c"), new Vector3(0f, 10f, 3f));
            // The light stands at height 3 with heading 90. It must raise three pillars at Y 4, 6
            // and 8 (compared after rounding to three places), each at height 1.5 and turned to
            // the same 90.
            light.Rotation = new Vector3(0f, 0f, 90f);
            Assert.Equal(new[] { "Pillars up" }, Texts(Slow(light)));
            Press(GameKey.Action);
            GTA.Object[] pillars = World.GetAllObjects(new Model("cj_lift_l_door_out"));
            Assert.Equal(new[] { 4f, 6f, 8f }, pillars.Select(pillar => (float)System.Math.Round(pillar.Position.Y, 3)).OrderBy(y => y));
            Assert.All(pillars, pillar => Assert.Equal(1.5f, pillar.Position.Z, 3));
            Assert.All(pillars, pillar => Assert.Equal(90f, pillar.Rotation.Z));

            // Action on the same row takes all three pillars away again.
            Press(GameKey.Action);
            Assert.Empty(World.GetAllObjects(new Model("cj_lift_l_door_out")));
        }

        [Fact]
        public void Phone_box_shocks_the_peds_near_it_and_is_drawn_no_more()
        {
            GTA.Object box = World.CreateObject(new Model("cj_ny_phone_1"), new Vector3(0f, 15f, 0f));
            // The box is frozen here so the test can check that the shock unfreezes it.
            box.FreezePosition = true;
            // The near ped stands 3 from the box and the other 12, so only the first is shocked.
            Ped near = World.CreatePed(new Vector3(3f, 15f, 0f)), away = World.CreatePed(new Vector3(0f, 27f, 0f));
            GTA.Graphics frame = Slow(box);
            Assert.Equal(new[] { "Big electroshock" }, Texts(frame));
            Assert.Equal(1, LinesTo(frame, box, Color.Red));

            frame = Press(GameKey.Action);
            Assert.True(near.isRagdoll);
            Assert.Contains($"{near}.Task.FleeFromChar({Player}, False, 60000)", Host.Log);
            Assert.False(away.isRagdoll);
            // The box itself is detached, unfrozen, pushed down by 20 and set to health 0. After
            // that the overlay no longer draws its red line.
            Assert.Contains($"DETACH_OBJECT({box}, False)", Host.Log);
            Assert.Contains($"{box}.ApplyForce((0, 0, -20))", Host.Log);
            Assert.False(box.FreezePosition);
            Assert.Equal(0, box.Health);
            Assert.Equal(0, LinesTo(frame, box, Color.Red));
        }

        [Fact]
        public void Slow_motion_without_a_target_clears_the_wanted_level()
        {
            // With a wanted level and no target, slow motion offers only Clear wanted level.
            // Running it sets the level to 0 and ends slow motion at once.
            Game.Player.WantedLevel = 2;
            Press(Keys.H);
            GTA.Graphics frame = Press(GameKey.BlindFighting);
            Assert.Equal(0.0001f, Game.TimeScale);
            Assert.Equal(new[] { "Clear wanted level" }, Texts(frame));

            Press(GameKey.Action);
            Assert.Equal(0, Game.Player.WantedLevel);
            Assert.Equal(1f, Game.TimeScale);
        }

        [Fact]
        public void Rival_hacker_spawns_every_ten_minutes_and_a_scan_reveals_him()
        {
            // The spawned hacker holds an mp3 player, is given a weapon and wanders.
            Ped hacker = SpawnHacker();
            GTA.Object mp3 = World.GetAllObjects(new Model("amb_mp3player")).Single();
            Assert.Same(hacker, mp3.AttachedTo);
            Assert.Contains(Host.Log, call => call.StartsWith($"GIVE_WEAPON_TO_CHAR({hacker}, "));
            Assert.Contains($"{hacker}.Task.WanderAround()", Host.Log);
            World.CreatePed(new Vector3(hacker.Position.X + 20f, hacker.Position.Y, 0f)).isPolice = true;

            Slow(hacker);
            // The scan marks him with a blue blip, deletes the mp3 player, has him flee from the
            // player over 300 and shows HACKER.
            GTA.Graphics frame = Press(GameKey.Action);
            Assert.Equal(BlipColor.Blue, World.Blips.Single(blip => blip.Ped == hacker).Color);
            Assert.False(Game.Exists(mp3));
            Assert.Contains($"TASK_SMART_FLEE_CHAR({hacker}, {Player}, 300, -2)", Host.Log);
            Assert.Contains("HACKER", Texts(frame));

            // Once he is dead, one tick removes his blip and lets him go, and the next SpawnHacker
            // brings a different ped.
            hacker.Health = 0;
            Step();
            Assert.Empty(World.Blips);
            Assert.Contains($"{hacker}.NoLongerNeeded()", Host.Log);
            Assert.NotSame(hacker, SpawnHacker());
        }

        [Theory]
        [InlineData("ragdoll")]
        [InlineData("dead")]
        [InlineData("water")]
        [InlineData("fire")]
        public void Phone_is_forced_off_when_the_player_cannot_hold_it(string state)
        {
            // Each state on its own must put the phone away on the next tick, end slow motion and
            // leave the frame bare. The other flags are cleared and Health is set back to 200, so
            // only the one state applies.
            Game.Player.WantedLevel = 1;
            Press(Keys.H);
            Press(GameKey.BlindFighting);
            Assert.Equal(0.0001f, Game.TimeScale);

            Player.isRagdoll = state == "ragdoll";
            Player.Health = state == "dead" ? 0 : 200;
            Player.isInWater = state == "water";
            Player.isOnFire = state == "fire";
            GTA.Graphics frame = Step();
            Assert.Contains("DESTROY_MOBILE_PHONE()", Host.Log);
            Assert.Equal(1f, Game.TimeScale);
            Assert.Empty(frame.Lines);
            // A further tick must not destroy the phone a second time.
            Step();
            Assert.Single(Host.Log, call => call == "DESTROY_MOBILE_PHONE()");
        }

        [Fact]
        public void Range_sensor_setting_sets_the_scan_radius_and_line_widths()
        {
            Car(0f, 20f);
            // With the default setting, a car 20 away has its first red line at width 2 - 20 / (30
            // / 2.2), about 0.533, so the width shrinks as the target gets farther away.
            Assert.Equal(2f - 20f / (30f / 2.2f), Press(Keys.H).Lines.First(line => line.Color == Color.Red).Width, 3);

            // The setting file sits next to the script's assembly. The host is reset and the
            // script loaded again so it reads RANGE_SENSOR=25, and finally deletes the file so
            // other tests see the default.
            string ini = Path.Combine(Path.GetDirectoryName(typeof(Watch_Dogs_Obvinia).Assembly.Location), "Watch_Dogs_Obvinia.ini");
            File.WriteAllText(ini, "RANGE_SENSOR=25\n");
            try
            {
                Host.Reset();
                script = Host.Load<Watch_Dogs_Obvinia>();
                Vehicle near = Car(0f, 20f);
                // With 25, the same distance of 20 gives 2 - 20 / (25 / 2.2), about 0.24.
                Assert.Equal(2f - 20f / (25f / 2.2f), Press(Keys.H).Lines.First(line => line.Color == Color.Red).Width, 3);
                // Moved to 26, past the range of 25, the car draws nothing beyond the four diamond
                // lines.
                near.Position = new Vector3(0f, 26f, 0f);
                Assert.Empty(Step().Lines.Skip(4));
            }
            finally
            {
                File.Delete(ini);
            }
        }
    }
}
