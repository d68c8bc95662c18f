/*
 * Runs a phone hacking mode and a roaming rival hacker on game ticks. Pressing H turns phone mode
 * on: each tick Check_all gathers vehicles, peds and a few object models within RangeSensor and
 * picks the one best lined up with the camera, and Draw_lines traces lines from the phone in the
 * left hand to each target in view. A second key slows time and opens a menu for the picked
 * target, whose rows the action key runs. A ten-minute timer spawns the hacker ped, whose wander,
 * approach, flee and fight states Check_all advances every tick. All state lives in fields shared
 * by the handlers; the select_ fields use 999 for an empty list and 99 for no pick.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using System.Drawing;
using GTA;
using GTA.Native;

namespace Watch_Dogs
{
    /// <summary>
    /// Tick, timer and per-frame handlers share these fields with no locking between them; the draw
    /// handler even writes draw_curved_how and select_menu, which Check_all then reads to size,
    /// wrap and run the menu, so changing either handler can change the other's behaviour.
    /// </summary>
    public class Watch_Dogs_Obvinia : GTA.Script
    {
        /// <summary>
        /// Builds timers, native out-pointers, the font, the range and the fixed-size flag arrays,
        /// waits until the pillar model is loaded, and only then subscribes the four handlers.
        /// </summary>
        public Watch_Dogs_Obvinia()
        {
            // 600000 ms is ten minutes, so CHECK_PLAYER gets a spawn attempt at most once per ten
            // minutes; an attempt that fails its conditions (mission, wanted level, water, combat)
            // simply waits for the next firing.
            check_player_doing = new GTA.Timer(600000, true);
            // Fires once per second while running; Check_all starts it whenever the player is
            // within 50 units of the hacker and stops it otherwise, so downloading_enemy counts
            // seconds spent near the hacker.
            download_go_up = new GTA.Timer(1000, false);

            // Out-parameter for GET_OBJECT_HEALTH in Draw_lines; objects whose health reads below
            // 10 get no line drawn to them.
            obiekt_health_linedraw= new GTA.Native.Pointer(typeof(float));
            // Animation set whose clip names Check_all and Draw_lines test; a ped playing any of
            // the listed amb@atm clips gets the steal row instead of scan and electroshock.
            atm_anim = new AnimationSet("amb@atm");

            // Grey crosshair colour with alpha 125; Draw_lines cycles it while the player has a
            // wanted level and sets it back to this value once the level is zero.
            wantedcolor = Color.FromArgb(125, 125, 125, 255);

            // The pillar model is loaded up front because the traffic-light action spawns it with
            // World.CreateObject; the loop polls every 10 ms and holds the constructor until the
            // model reports loaded.
            Function.Call("REQUEST_MODEL", new Parameter[] { new Model("cj_lift_l_door_out") });
            while (!Function.Call<bool>("HAS_MODEL_LOADED", new Parameter[] { new Model("cj_lift_l_door_out") })) GTA.Game.WaitInCurrentScript(10);

            // Native calls hand back values through these pointers, and each one is reused on
            // every call, so a value has to be read right after the call that fills it.
            status = new GTA.Native.Pointer(typeof(int));
            // x, y and ViewportId are filled inside CoordToScreen and read by it straight away; no
            // other method reads them.
            x = new Pointer(typeof(float));
            y = new Pointer(typeof(float));
            ViewportId = new Pointer(typeof(int));

            // Font for every menu label and the scan label; Draw_lines switches the graphics
            // scaling before each use, so its size follows the scaling active at that moment.
            zwykly = new GTA.Font("ARIAL", 0.6f, FontScaling.Pixel, false, false);
            zwykly.Effect = GTA.FontEffect.None;

            // Radius for gathering targets, read from the script settings with 30 as the default;
            // Draw_lines also uses it to thin lines with distance and to offset the scan label.
            RangeSensor = Settings.GetValueFloat("RANGE_SENSOR", 30f);

            // Hundred-slot flags indexed like pojazdy, piesi and obiekty_okolo; Check_all clears
            // and sets them each tick, and Draw_lines draws only the entries marked true.
            visible = new bool[100];
            visiblePed = new bool[100];
            visibleObject = new bool[100];
            // Start as 100 empty slots; the H key and each phone-mode tick replace these arrays
            // with the peds and vehicles found within RangeSensor, so their lengths change from
            // then on.
            piesi = new GTA.Ped[100];
            pojazdy = new GTA.Vehicle[100];

            // Filled every frame by Draw_lines for the selected car and read by the row-5 door
            // action in Check_all.
            doorstatus = new GTA.Native.Pointer(typeof(int));

            // PerFrameDrawing draws the overlay, Tick runs the hacker and phone logic, and the two
            // timers drive the spawn check and the seconds counter.
            this.PerFrameDrawing += new GTA.GraphicsEventHandler(Draw_lines);
            this.Tick += new EventHandler(Check_all);
            check_player_doing.Tick += new EventHandler(CHECK_PLAYER);
            download_go_up.Tick += new EventHandler(download_1_up);
        }
        /// <summary>
        /// Adds one for each second of download_go_up; Check_all and CHECK_PLAYER put it back to
        /// zero when the hacker dies, the player moves 50 units away or a new hacker spawns.
        /// </summary>
        public void download_1_up(object sender, EventArgs e)
        {
            downloading_enemy++;
        }
        /// <summary>
        /// Spawns the rival hacker when none exists and all of the listed player conditions hold.
        /// </summary>
        public void CHECK_PLAYER(object sender, EventArgs e)
        {
            // Only one hacker exists at a time: wrog_istnieje stays true until Check_all finds
            // sledzacy no longer alive and well and runs its cleanup.
            if (!wrog_istnieje)
            {
                if (Player.isOnMission==false && Player.CanControlCharacter == true && Player.WantedLevel == 0 && Player.Character.isInWater ==false && Player.Character.isDead ==false && Player.Character.isInMeleeCombat ==false && Player.Character.isInCombat == false)
                {
                    wrog_istnieje = true;
                    Vector3 pos1;
                    // Picks a pavement point near a random spot about 10 units from the player and
                    // retries until that point is at least 6 units away on the horizontal plane;
                    // there is no retry limit, so the loop runs until the game returns such a
                    // point.
                    do
                    {
                        pos1 = GTA.World.GetNextPositionOnPavement(Player.Character.Position.Around(10f));
                    }
                    while (pos1.DistanceTo2D(Player.Character.Position)<6);

                    // Reference is kept in sledzacy, which Check_all reads every tick from here on
                    // and Draw_lines compares against scanned peds to show the HACKER label.
                    sledzacy = GTA.World.CreatePed(pos1);

                    System.Random random = new System.Random();
                    // Next(1, 4) yields 1, 2 or 3, one per case below, so each spawned hacker gets
                    // one of three weapons with 100 ammo.
                    int los = random.Next(1, 4);
                    switch (los)
                    {
                        case (1):
                            GTA.Native.Function.Call("GIVE_WEAPON_TO_CHAR", new GTA.Native.Parameter[] { sledzacy, 7, 100, 0 });
                            break;
                        case (2):
                            GTA.Native.Function.Call("GIVE_WEAPON_TO_CHAR", new GTA.Native.Parameter[] { sledzacy, 10, 100, 0 });
                            break;
                        case (3):
                            GTA.Native.Function.Call("GIVE_WEAPON_TO_CHAR", new GTA.Native.Parameter[] { sledzacy, 11, 100, 0 });
                            break;
                    }
                    // The settings below keep the ped from reacting to ambient events, let it use
                    // cars and cover, and mark it required for mission until Check_all releases it
                    // with NoLongerNeeded.
                    GTA.Native.Function.Call("SET_PED_IS_BLIND_RAGING", new GTA.Native.Parameter[] { sledzacy, false });
                    go_to_car_sledzacy = false;
                    player_saw_enemy = false;
                    sledzacy.BlockGestures = true;
                    sledzacy.CanBeDraggedOutOfVehicle = true;
                    sledzacy.BlockPermanentEvents = true;
                    sledzacy.CanBeKnockedOffBike = true;
                    sledzacy.CowerInsteadOfFleeing = false;
                    sledzacy.WillUseCarsInCombat = true;
                    sledzacy.DuckWhenAimedAtByGroupMember = false;
                    // Without this flag the ped could be removed by the game while Check_all still
                    // holds and uses the reference.
                    sledzacy.isRequiredForMission = true;

                    sledzacy.SetPathfinding(true, false, true);
                    GTA.Native.Function.Call("SET_CHAR_WILL_USE_COVER", new GTA.Native.Parameter[] { sledzacy, true });

                    // The prop model is requested and polled every 10 ms until it loads, because
                    // CreateObject follows straight after.
                    GTA.Native.Function.Call("REQUEST_MODEL", new Parameter[] { new Model("amb_mp3player") });
                    GTA.Game.WaitInCurrentScript(1);
                    while (!Function.Call<bool>("HAS_MODEL_LOADED", new Parameter[] { new Model("amb_mp3player") })) GTA.Game.WaitInCurrentScript(10);
                    // Created one unit in front of the ped, then attached to its left hand with a
                    // small rotation so the ped appears to hold it.
                    mp3_player = GTA.World.CreateObject(GTA.Model.FromString("amb_mp3player"), sledzacy.GetOffsetPosition(new Vector3(0f, 1f, 0f)));
                    // The player prop attached to the hand is a disguise. It is removed when the
                    // hacker is revealed, flees, fights or dies.
                    mp3_player.AttachToPed(sledzacy, Bone.PH_L_Hand, Vector3.Zero, new Vector3(0f, 0f, 0.1f));

                    // Counter and hostility start fresh for each hacker, so a new spawn carries
                    // nothing from the previous one.
                    downloading_enemy = 0;
                    sledzacy.Enemy = false;
                }
            }
        }
        /// <summary>
        /// Tick handler in five parts: the hacker state machine, phone-mode menu input, the target
        /// scan, the forced exit from phone mode and the H toggle. The hacker part returns early
        /// when the hacker is gone, and each pause-key branch returns, skipping the scan for that
        /// tick. WaitInCurrentScript calls inside (up to 1000 during car entry, 1 ms around flight,
        /// 200 ms for the phone) stall the whole handler while they run.
        /// </summary>
        public void Check_all(object sender, EventArgs e)
        {
            if(wrog_istnieje)
            {
                // Cleanup once isAliveAndWell fails: timer, blip and prop are removed, every
                // hacker flag resets so CHECK_PLAYER can spawn another, and the return skips the
                // rest of this tick, phone mode included.
                if (!sledzacy.isAliveAndWell)
                {
                    if (download_go_up.isRunning == true)
                    {
                        download_go_up.Stop();
                    }
                    if (sledzacy_blip != null)
                    {
                        sledzacy_blip.Delete();
                    }
                    if (Game.Exists(mp3_player))
                    {
                        mp3_player.Detach();
                        mp3_player.Delete();
                    }
                    downloading_enemy = 0;
                    camping = 0;
                    run_away_sledzacy = false;
                    sledzacy_attack_pl = false;
                    wrog_istnieje = false;
                    // The ped is handed back to the game before the reference is dropped, so the
                    // mission-required mark set at spawn no longer keeps it.
                    sledzacy.NoLongerNeeded();
                    sledzacy = null;
                    return;
                }

                // Within 50 units the seconds counter runs; stepping out resets it, so
                // downloading_enemy only ever holds the length of the current close stretch.
                if (Player.Character.Position.DistanceTo(sledzacy.Position) < 50f)
                {
                    if (download_go_up.isRunning == false)
                    {
                        download_go_up.Start();
                    }
                    // Clearing the car flag here lets a later trip beyond 50 units pick a car
                    // again.
                    if (go_to_car_sledzacy == true)
                    {
                        go_to_car_sledzacy = false;
                    }
                }
                else
                {
                    download_go_up.Stop();
                    downloading_enemy = 0;
                    // Only a hacker revealed by the scan action (player_saw_enemy) looks for a car
                    // when the player is far away.
                    if (player_saw_enemy == true)
                    {
                        // The car must be within 40 units of the hacker, have a free driver seat,
                        // and be closer to the hacker than to the player; e.g. 12 units from the
                        // hacker and 30 from the player qualifies, 25 and 20 does not.
                        Vehicle wybrany_pojazd = World.GetClosestVehicle(sledzacy.Position, 40f);
                        if (Game.Exists(wybrany_pojazd) && go_to_car_sledzacy == false && wybrany_pojazd.isSeatFree(VehicleSeat.Driver))
                        {
                            float dystans = GTA.Vector3.Subtract(wybrany_pojazd.Position, Player.Character.Position).Length();
                            float dystans_1 = GTA.Vector3.Subtract(wybrany_pojazd.Position, sledzacy.Position).Length();
                            if (dystans > dystans_1)
                            {
                                go_to_car_sledzacy = true;
                                sledzacy.Task.EnterVehicle(wybrany_pojazd, VehicleSeat.Driver);
                                // Waits one millisecond per pass for up to 1000 passes until the
                                // ped is seated, stalling this handler meanwhile, then sets it
                                // cruising at 200 whether or not it got in.
                                for (int i = 0; sledzacy.isInVehicle(wybrany_pojazd) == false && i < 1000; i++)
                                {
                                    GTA.Game.WaitInCurrentScript(1);
                                }
                                sledzacy.Task.CruiseWithVehicle(wybrany_pojazd, 200f, false);
                                go_to_car_sledzacy = false;
                            }
                        }
                    }
                }

                // Hidden-hacker behaviour chosen by distance: under 20 units it wanders with the
                // music clip, from 20 to 40 it wanders only once it has spotted the player and
                // seeks cover when off screen, and beyond 40 it walks towards the player.
                if (player_saw_enemy == false)
                {
                    if (Player.Character.Position.DistanceTo(sledzacy.Position) < 40f)
                    {
                        if (Player.Character.Position.DistanceTo(sledzacy.Position) < 20f)
                        {
                            // Task status 26 is read into status; the clip, wander and weapon
                            // calls run only on ticks where that reads 7, not on every tick.
                            GTA.Native.Function.Call("GET_SCRIPT_TASK_STATUS", new GTA.Native.Parameter[] { sledzacy, 26, status });
                            if ((int)status == 7)
                            {
                                // The clip is added as a looping upper-body secondary task only
                                // when it is not already playing and the ped is in none of the
                                // listed busy states such as ragdoll, combat, vehicle entry, fire
                                // or swimming.
                                if (!sledzacy.Animation.isPlaying(animGroup, animname) && sledzacy.isRagdoll == false && sledzacy.isGettingUp == false && sledzacy.isGettingIntoAVehicle == false && sledzacy.isDead == false && sledzacy.isInCombat == false && sledzacy.isInMeleeCombat == false && sledzacy.isOnFire == false && sledzacy.isShooting == false && sledzacy.isSwimming == false)
                                {
                                    sledzacy.Task.PlayAnimation(animGroup, animname, 0.1f, AnimationFlags.UpperBodyOnly | AnimationFlags.Loop | AnimationFlags.SecondaryTask | AnimationFlags.CancelableWithMovement | AnimationFlags.AllowRotation);
                                }
                                sledzacy.Task.WanderAround();
                                GTA.Native.Function.Call("GIVE_DELAYED_WEAPON_TO_CHAR", new GTA.Native.Parameter[] { sledzacy, 0, 0, 1 });
                            }
                        }
                        else
                        {
                            // Between 20 and 40 units the idle routine needs the hacker to have
                            // spotted the player first.
                            if (GTA.Native.Function.Call<bool>("HAS_CHAR_SPOTTED_CHAR", new GTA.Native.Parameter[] { sledzacy, Player.Character }) == true)
                            {
                                GTA.Native.Function.Call("GET_SCRIPT_TASK_STATUS", new GTA.Native.Parameter[] { sledzacy, 26, status });
                                if ((int)status == 7)
                                {
                                    if (!sledzacy.Animation.isPlaying(animGroup, animname) && sledzacy.isRagdoll == false && sledzacy.isGettingUp == false && sledzacy.isGettingIntoAVehicle == false && sledzacy.isDead == false && sledzacy.isInCombat == false && sledzacy.isInMeleeCombat == false && sledzacy.isOnFire == false && sledzacy.isShooting == false && sledzacy.isSwimming == false)
                                    {
                                        sledzacy.Task.PlayAnimation(animGroup, animname, 0.1f, AnimationFlags.UpperBodyOnly | AnimationFlags.Loop | AnimationFlags.SecondaryTask | AnimationFlags.CancelableWithMovement | AnimationFlags.AllowRotation);
                                    }
                                    sledzacy.Task.WanderAround();
                                    GTA.Native.Function.Call("GIVE_DELAYED_WEAPON_TO_CHAR", new GTA.Native.Parameter[] { sledzacy, 0, 0, 1 });
                                }
                            }
                            // While the hacker is off screen, task 94 reads 7 and the player is
                            // not spotted, it seeks cover from the player with 10000 passed as the
                            // duration.
                            if (sledzacy.isOnScreen == false)
                            {
                                GTA.Native.Function.Call("GET_SCRIPT_TASK_STATUS", new GTA.Native.Parameter[] { sledzacy, 94, status });
                                if ((int)status == 7)
                                {
                                    if (GTA.Native.Function.Call<bool>("HAS_CHAR_SPOTTED_CHAR", new GTA.Native.Parameter[] { sledzacy, Player.Character }) == false)
                                    {
                                        GTA.Native.Function.Call("TASK_SEEK_COVER_FROM_PED", new GTA.Native.Parameter[] { sledzacy, Player.Character, 10000 });
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Beyond 40 units, when task 27 reads 7, the ped heads to a snapshot of
                        // the player's position; the target only refreshes on later ticks that
                        // pass the same check.
                        GTA.Native.Function.Call("GET_SCRIPT_TASK_STATUS", new GTA.Native.Parameter[] { sledzacy, 27, status });
                        if ((int)status == 7)
                        {
                            sledzacy.Task.GoTo(Player.Character.Position, false);
                            GTA.Native.Function.Call("MODIFY_CHAR_MOVE_STATE", new GTA.Native.Parameter[] { sledzacy, 0 });
                        }
                    }
                }

                // The combat rules below run only while the ped still exists in the world.
                if (Game.Exists(sledzacy) == true)
                {
                    // An attacking hacker 30 or more units away switches to flight: the secondary
                    // clip is cleared, the prop deleted, a smart flee of 300 started with move
                    // state 4, and the two flags swapped so this fires once.
                    if (sledzacy.Position.DistanceTo(Player.Character.Position) >= 30f && sledzacy_attack_pl == true && run_away_sledzacy == false)
                    {
                        sledzacy.Task.ClearSecondary();
                        if (Game.Exists(mp3_player))
                        {
                            mp3_player.Detach();
                            mp3_player.Delete();
                        }

                        GTA.Native.Function.Call("TASK_SMART_FLEE_CHAR", new GTA.Native.Parameter[] { sledzacy, Player.Character, 300f, -2 });
                        GTA.Game.WaitInCurrentScript(1);
                        GTA.Native.Function.Call("MODIFY_CHAR_MOVE_STATE", new GTA.Native.Parameter[] { sledzacy, 4 });
                        GTA.Native.Function.Call("SET_NEXT_DESIRED_MOVE_STATE", new GTA.Native.Parameter[] { 4 });
                        sledzacy_attack_pl = false;
                        run_away_sledzacy = true;
                    }
                    // camping counts ticks since its last reset; a shot fired by the player within
                    // 30 units, while the player has the hacker spotted, sets it back to 0 and
                    // cancels any flight.
                    camping++;
                    if (sledzacy.Position.DistanceTo(Player.Character.Position) < 30f && Player.Character.isShooting==true)
                    {
                        if (GTA.Native.Function.Call<bool>("HAS_CHAR_SPOTTED_CHAR", new GTA.Native.Parameter[] { Player.Character, sledzacy }) == true)
                        {
                            if (run_away_sledzacy == true)
                            {
                                run_away_sledzacy = false;
                            }
                            camping = 0;
                        }
                    }
                    // After more than 400 ticks without such a reset the hacker flees once; if the
                    // player is shooting and the hacker has spotted the player, the flags and
                    // counter reset so the count starts over.
                    if (camping > 400)
                    {
                        if (run_away_sledzacy == false)
                        {
                            sledzacy_attack_pl = false;
                            sledzacy.Task.ClearSecondary();
                            if (Game.Exists(mp3_player))
                            {
                                mp3_player.Detach();
                                mp3_player.Delete();
                            }
                            GTA.Native.Function.Call("TASK_SMART_FLEE_CHAR", new GTA.Native.Parameter[] { sledzacy, Player.Character, 300f, -2 });
                            GTA.Game.WaitInCurrentScript(1);
                            GTA.Native.Function.Call("MODIFY_CHAR_MOVE_STATE", new GTA.Native.Parameter[] { sledzacy, 4 });
                            GTA.Native.Function.Call("SET_NEXT_DESIRED_MOVE_STATE", new GTA.Native.Parameter[] { 4 });
                            run_away_sledzacy = true;
                        }
                        if (Player.Character.isShooting)
                        {
                            if (GTA.Native.Function.Call<bool>("HAS_CHAR_SPOTTED_CHAR", new GTA.Native.Parameter[] { sledzacy, Player.Character }) == true)
                            {
                                run_away_sledzacy = false;
                                sledzacy_attack_pl = false;
                                camping = 0;
                            }
                        }
                    }
                    // Health below 199 starts a fight against the player once, only when the
                    // hacker is neither attacking nor fleeing; the flags block a repeat until
                    // flight or a reset clears them.
                    if (sledzacy.Health < 199 && sledzacy_attack_pl == false && run_away_sledzacy == false)
                    {
                        sledzacy_attack_pl = true;
                        sledzacy.Task.ClearSecondary();
                        sledzacy.Task.FightAgainst(Player.Character);
                    }
                }
            }
            if (turn_script == true)
            {
                // Input debounce: after a press, disable_buttons blocks keys until
                // interval_buttons passes 10; counting from 0 that takes 11 ticks, from the -10
                // that pause changes set it takes 21.
                if (disable_buttons == true)
                {
                    interval_buttons = interval_buttons + 1;
                    if (interval_buttons > 10)
                    {
                        disable_buttons = false;
                        interval_buttons = 0;
                    }
                }
                // Menu input runs only while gameplay is slowed; select_menu picks the row, and
                // what a row does depends on whether a car, ped, object or nothing is selected.
                if (pauseGameplay == true)
                {
                    if (Game.isGameKeyPressed(GameKey.Action) == true && disable_buttons == false)
                    {
                        switch (select_menu)
                        {
                            case (1):
                                // Nothing selected with a wanted level above zero is the
                                // wanted-clear menu; using it also restores normal speed and
                                // closes the menu before anything else runs.
                                if ((select_object == 999 | select_object == 99) && (select_ped == 999 | select_ped == 99) && (select_car == 999 | select_car == 99) && Player.WantedLevel > 0)
                                {
                                    Player.WantedLevel = 0;

                                    GTA.Native.Function.Call("SET_CHAR_ALL_ANIMS_SPEED", new GTA.Native.Parameter[] { Player.Character, 1f });
                                    Game.TimeScale = 1f;
                                    pauseGameplay = false;
                                    disable_buttons = true;
                                    interval_buttons = -10;
                                    return;
                                }
                                // Row 1 on a train makes it leave its station; on any other
                                // vehicle it stops the engine, sets engine health to zero and
                                // makes everyone leave.
                                if (select_car != 999 & select_car != 99)
                                {
                                    if (pojazdy[select_car].Model.isTrain)
                                    {
                                        Function.Call("TRAIN_LEAVE_STATION", new Parameter[] { pojazdy[select_car] });
                                    }
                                    else
                                    {
                                        pojazdy[select_car].EngineRunning = false;
                                        pojazdy[select_car].EngineHealth = 0;
                                        pojazdy[select_car].EveryoneLeaveVehicle();
                                    }
                                }
                                if (select_ped != 999 & select_ped != 99)
                                {
                                    // Scanning the hidden hacker reveals it: blue blip, prop
                                    // removed, then flight or fight at even odds, since Next(0, 2)
                                    // gives 0 or 1; any police ped inside a 100-unit cube around
                                    // it forces flight.
                                    if (piesi[select_ped] == sledzacy && player_saw_enemy ==false)
                                    {
                                        sledzacy_blip = GTA.Blip.AddBlip(sledzacy);
                                        sledzacy_blip.Color = BlipColor.Blue;
                                        sledzacy_blip.Display = BlipDisplay.Both4;
                                        sledzacy_blip.Friendly = false;
                                        sledzacy_blip.Icon = BlipIcon.Building_DollarSign;
                                        player_saw_enemy = true;
                                        sledzacy.Task.ClearSecondary();
                                        if (Game.Exists(mp3_player))
                                        {
                                            mp3_player.Detach();
                                            mp3_player.Delete();
                                        }
                                        System.Random random = new System.Random();
                                        int los = random.Next(0, 2);
                                        if (GTA.Native.Function.Call<bool>("IS_COP_PED_IN_AREA_3D_NO_SAVE", new GTA.Native.Parameter[] { sledzacy.Position.X - 50, sledzacy.Position.Y - 50, sledzacy.Position.Z - 50, sledzacy.Position.X + 50, sledzacy.Position.Y + 50, sledzacy.Position.Z + 50 })) { los = 0; }
                                        if (los == 0)
                                        {
                                            GTA.Native.Function.Call("TASK_SMART_FLEE_CHAR", new GTA.Native.Parameter[] { sledzacy, Player.Character, 300f, -2 });
                                            GTA.Game.WaitInCurrentScript(1);
                                            GTA.Native.Function.Call("MODIFY_CHAR_MOVE_STATE", new GTA.Native.Parameter[] { sledzacy, 4 });
                                            GTA.Native.Function.Call("SET_NEXT_DESIRED_MOVE_STATE", new GTA.Native.Parameter[] { 4 });
                                        }
                                        else
                                        {
                                            sledzacy.Task.FightAgainst(Player.Character);
                                            GTA.Game.WaitInCurrentScript(1);
                                            GTA.Native.Function.Call("MODIFY_CHAR_MOVE_STATE", new GTA.Native.Parameter[] { sledzacy, 4 });
                                            GTA.Native.Function.Call("SET_NEXT_DESIRED_MOVE_STATE", new GTA.Native.Parameter[] { 4 });
                                        }
                                    }
                                    // A ped playing any amb@atm clip gets the steal action; every
                                    // other ped gets the scan in the else branch.
                                    if (piesi[select_ped].Animation.isPlaying(atm_anim, "f_entermnumbers") || piesi[select_ped].Animation.isPlaying(atm_anim, "f_getoutpurse") || piesi[select_ped].Animation.isPlaying(atm_anim, "f_insertcard") || piesi[select_ped].Animation.isPlaying(atm_anim, "f_putpurseaway") || piesi[select_ped].Animation.isPlaying(atm_anim, "f_takecash") || piesi[select_ped].Animation.isPlaying(atm_anim, "f_wait") || piesi[select_ped].Animation.isPlaying(atm_anim, "m_entermnumbers") || piesi[select_ped].Animation.isPlaying(atm_anim, "m_getoutwallet_chest") || piesi[select_ped].Animation.isPlaying(atm_anim, "m_getoutwallet_pocket") || piesi[select_ped].Animation.isPlaying(atm_anim, "m_insertcard") || piesi[select_ped].Animation.isPlaying(atm_anim, "m_putwalletaway_chest") || piesi[select_ped].Animation.isPlaying(atm_anim, "m_putwalletaway_pocket") || piesi[select_ped].Animation.isPlaying(atm_anim, "m_takecash") || piesi[select_ped].Animation.isPlaying(atm_anim, "m_wait"))
                                    {
                                        // hash_last_bank only blocks paying the same ped twice in
                                        // a row: robbing A, then B, then A again pays A a second
                                        // time. The ped's money drops to 10 and the player gains
                                        // one table entry, e.g. los 3 adds 2500.
                                        if (hash_last_bank != piesi[select_ped].GetHashCode())
                                        {
                                            System.Random random = new System.Random();
                                            // Next(0, 10) returns 0 to 9, so the payout is taken
                                            // from any of the ten entries of pieniadze.
                                            int los = random.Next(0, 10);
                                            piesi[select_ped].Money = 10;
                                            int[] pieniadze = {100,1000,2000,2500,4000,5000,6000,7400,8000,10000};
                                            piesi[select_ped].Task.AlwaysKeepTask = true;
                                            Player.Money = Player.Money + pieniadze[los];
                                            hash_last_bank = piesi[select_ped].GetHashCode();
                                        }
                                    }
                                    else
                                    {
                                        // Scan result: the ped's hash and money text are stored so
                                        // Draw_lines shows the money label only above this ped.
                                        hash_displayname = piesi[select_ped].GetHashCode();
                                        money = piesi[select_ped].Money.ToString();
                                    }
                                }

                                if (select_object != 999 & select_object != 99)
                                {
                                    // Pillar toggle for the traffic-light model: the test point
                                    // sits 4 units along the light's negative local X and 1.5
                                    // below it; any pillar within 4 units of that point is
                                    // deleted, otherwise three pillars are made at -2, -4 and -6
                                    // along that axis.
                                    if (obiekty_okolo[select_object].Model == new Model("BM_NYtraflite6c"))
                                    {
                                        Vector3 przunieccie = obiekty_okolo[select_object].GetOffsetPosition(new GTA.Vector3(-4f, 0f, -1.5f));

                                        GTA.Object[] pillars = GTA.World.GetAllObjects(new GTA.Model("cj_lift_l_door_out"));
                                        bool gener =false;
                                        if (pillars.Length > 0)
                                        {
                                            for (int i = 0; i < pillars.Length; i++)
                                            {
                                                if (pillars[i].Position.DistanceTo(przunieccie) < 4f)
                                                {
                                                    gener = true;
                                                    pillars[i].FreezePosition = false;
                                                    pillars[i].NoLongerNeeded();
                                                    pillars[i].Delete();
                                                }
                                            }
                                        }
                                        if (gener == false)
                                        {
                                            // Each new pillar copies the light's rotation, gets
                                            // collision and physics on unfreeze, is made dynamic
                                            // and is then released to the game with
                                            // NoLongerNeeded.
                                            GTA.Object obiekt = World.CreateObject(new GTA.Model("cj_lift_l_door_out"), przunieccie);
                                            obiekt.Rotation = obiekty_okolo[select_object].Rotation;
                                            GTA.Native.Function.Call("SET_OBJECT_COLLISION", new GTA.Native.Parameter[] { obiekt, true });
                                            GTA.Native.Function.Call("SET_ACTIVATE_OBJECT_PHYSICS_AS_SOON_AS_IT_IS_UNFROZEN", new GTA.Native.Parameter[] { obiekt, true });
                                            GTA.Native.Function.Call("SET_OBJECT_DYNAMIC", new GTA.Native.Parameter[] { obiekt, true });
                                            obiekt.Detach();
                                            obiekt.NoLongerNeeded();

                                            przunieccie = obiekty_okolo[select_object].GetOffsetPosition(new GTA.Vector3(-2f, 0f, -1.5f));
                                            obiekt = World.CreateObject(new GTA.Model("cj_lift_l_door_out"), przunieccie);
                                            obiekt.Rotation = obiekty_okolo[select_object].Rotation;
                                            GTA.Native.Function.Call("SET_OBJECT_COLLISION", new GTA.Native.Parameter[] { obiekt, true });
                                            GTA.Native.Function.Call("SET_ACTIVATE_OBJECT_PHYSICS_AS_SOON_AS_IT_IS_UNFROZEN", new GTA.Native.Parameter[] { obiekt, true });
                                            GTA.Native.Function.Call("SET_OBJECT_DYNAMIC", new GTA.Native.Parameter[] { obiekt, true });
                                            obiekt.Detach();
                                            obiekt.NoLongerNeeded();

                                            przunieccie = obiekty_okolo[select_object].GetOffsetPosition(new GTA.Vector3(-6f, 0f, -1.5f));
                                            obiekt = World.CreateObject(new GTA.Model("cj_lift_l_door_out"), przunieccie);
                                            obiekt.Rotation = obiekty_okolo[select_object].Rotation;
                                            GTA.Native.Function.Call("SET_OBJECT_COLLISION", new GTA.Native.Parameter[] { obiekt, true });
                                            GTA.Native.Function.Call("SET_ACTIVATE_OBJECT_PHYSICS_AS_SOON_AS_IT_IS_UNFROZEN", new GTA.Native.Parameter[] { obiekt, true });
                                            GTA.Native.Function.Call("SET_OBJECT_DYNAMIC", new GTA.Native.Parameter[] { obiekt, true});
                                            obiekt.Detach();
                                            obiekt.NoLongerNeeded();
                                            // Lengthens this press's lockout to 21 ticks once the
                                            // line after the switch sets disable_buttons.
                                            interval_buttons = -10;
                                        }
                                    }
                                    // Any of the four phone models triggers the area shock: each
                                    // ped within 10 units, the player included, is ragdolled and
                                    // sent the same NM message series as the single-ped shock, and
                                    // all but the player flee for 60000; a ragdolled player then
                                    // ends phone mode through the forced-exit check further down.
                                    if (obiekty_okolo[select_object].Model == new Model("cj_ny_phone_1") || obiekty_okolo[select_object].Model == new Model("cj_ny_phone_2") || obiekty_okolo[select_object].Model == new Model("cj_ny_phone_3") || obiekty_okolo[select_object].Model == new Model("cj_ny_phone_4"))
                                    {
                                        GTA.Ped[] peds_around = GTA.World.GetPeds(obiekty_okolo[select_object].Position, 10f);
                                        foreach (GTA.Ped ped in peds_around)
                                        {
                                            if (ped != null)
                                            {
                                                if (Game.Exists(ped))
                                                {
                                                    GTA.Native.Function.Call("SWITCH_PED_TO_RAGDOLL", new GTA.Native.Parameter[] { ped, 5000, 10000, 1, 1, 1, 1 });
                                                    GTA.Native.Function.Call("CREATE_NM_MESSAGE", new GTA.Native.Parameter[] { true, 59 });
                                                    GTA.Native.Function.Call("SET_NM_MESSAGE_BOOL", new GTA.Native.Parameter[] { 66, false });
                                                    GTA.Native.Function.Call("SET_NM_MESSAGE_FLOAT", new GTA.Native.Parameter[] { 64, 0.5f });
                                                    GTA.Native.Function.Call("SET_NM_MESSAGE_FLOAT", new GTA.Native.Parameter[] { 63, 0.2f });
                                                    GTA.Native.Function.Call("SET_NM_MESSAGE_FLOAT", new GTA.Native.Parameter[] { 65, 0.4f });
                                                    GTA.Native.Function.Call("SET_NM_MESSAGE_FLOAT", new GTA.Native.Parameter[] { 62, 1.1f });
                                                    GTA.Native.Function.Call("SET_NM_MESSAGE_FLOAT", new GTA.Native.Parameter[] { 61, 1.1f });
                                                    GTA.Native.Function.Call("SEND_NM_MESSAGE", new GTA.Native.Parameter[] { ped });
                                                    GTA.Native.Function.Call("CREATE_NM_MESSAGE", new GTA.Native.Parameter[] { true, 145 });
                                                    GTA.Native.Function.Call("SET_NM_MESSAGE_BOOL", new GTA.Native.Parameter[] { 148, false });
                                                    GTA.Native.Function.Call("SEND_NM_MESSAGE", new GTA.Native.Parameter[] { ped});
                                                    GTA.Native.Function.Call("CREATE_NM_MESSAGE", new GTA.Native.Parameter[] { true, 67 });
                                                    GTA.Native.Function.Call("SET_NM_MESSAGE_FLOAT", new GTA.Native.Parameter[] { 70, 10.1f });
                                                    GTA.Native.Function.Call("SET_NM_MESSAGE_FLOAT", new GTA.Native.Parameter[] { 74, 10.1f });
                                                    GTA.Native.Function.Call("SET_NM_MESSAGE_BOOL", new GTA.Native.Parameter[] { 69, true });
                                                    GTA.Native.Function.Call("SET_NM_MESSAGE_FLOAT", new GTA.Native.Parameter[] { 73, 0.1f });
                                                    GTA.Native.Function.Call("SET_NM_MESSAGE_BOOL", new GTA.Native.Parameter[] { 71, true });
                                                    GTA.Native.Function.Call("SET_NM_MESSAGE_BOOL", new GTA.Native.Parameter[] { 72, true });
                                                    GTA.Native.Function.Call("SET_NM_MESSAGE_BOOL", new GTA.Native.Parameter[] { 76, false });
                                                    GTA.Native.Function.Call("SEND_NM_MESSAGE", new GTA.Native.Parameter[] { ped });
                                                    GTA.Native.Function.Call("CREATE_NM_MESSAGE", new GTA.Native.Parameter[] { true, 8 });
                                                    GTA.Native.Function.Call("SEND_NM_MESSAGE", new GTA.Native.Parameter[] { ped });
                                                    if (ped != Player.Character)
                                                    {
                                                        ped.Task.FleeFromChar(Player.Character, false, 60000);
                                                    }
                                                }
                                            }
                                        }
                                        // The phone object itself is detached, unfrozen, pushed
                                        // down, made dynamic and set to health 0, and Draw_lines
                                        // draws no line to objects below 10 health.
                                        Function.Call("DETACH_OBJECT", new Parameter[] { obiekty_okolo[select_object], false });
                                        obiekty_okolo[select_object].FreezePosition = false;
                                        obiekty_okolo[select_object].ApplyForce(new Vector3(0f, 0f, -20f));
                                        Function.Call("SET_OBJECT_DYNAMIC", new Parameter[] { obiekty_okolo[select_object], true });
                                        GTA.Native.Function.Call("SET_OBJECT_HEALTH", new GTA.Native.Parameter[] { obiekty_okolo[select_object], 0 });
                                    }
                                }
                                break;
                            case (2):
                                if (select_ped != 999 & select_ped != 99)
                                {
                                    // Row 2 on a ped is the single-target shock: ragdoll for 5000
                                    // to 10000, the NM message series, then flight from the player
                                    // for 60000.
                                    GTA.Native.Function.Call("SWITCH_PED_TO_RAGDOLL", new GTA.Native.Parameter[] { piesi[select_ped], 5000, 10000, 1, 1, 1, 1 });
                                    GTA.Native.Function.Call("CREATE_NM_MESSAGE", new GTA.Native.Parameter[] { true, 59 });
                                    GTA.Native.Function.Call("SET_NM_MESSAGE_BOOL", new GTA.Native.Parameter[] { 66, false });
                                    GTA.Native.Function.Call("SET_NM_MESSAGE_FLOAT", new GTA.Native.Parameter[] { 64, 0.5f });
                                    GTA.Native.Function.Call("SET_NM_MESSAGE_FLOAT", new GTA.Native.Parameter[] { 63, 0.2f });
                                    GTA.Native.Function.Call("SET_NM_MESSAGE_FLOAT", new GTA.Native.Parameter[] { 65, 0.4f });
                                    GTA.Native.Function.Call("SET_NM_MESSAGE_FLOAT", new GTA.Native.Parameter[] { 62, 1.1f });
                                    GTA.Native.Function.Call("SET_NM_MESSAGE_FLOAT", new GTA.Native.Parameter[] { 61, 1.1f });
                                    GTA.Native.Function.Call("SEND_NM_MESSAGE", new GTA.Native.Parameter[] { piesi[select_ped] });
                                    GTA.Native.Function.Call("CREATE_NM_MESSAGE", new GTA.Native.Parameter[] { true, 145 });
                                    GTA.Native.Function.Call("SET_NM_MESSAGE_BOOL", new GTA.Native.Parameter[] { 148, false });
                                    GTA.Native.Function.Call("SEND_NM_MESSAGE", new GTA.Native.Parameter[] { piesi[select_ped] });
                                    GTA.Native.Function.Call("CREATE_NM_MESSAGE", new GTA.Native.Parameter[] { true, 67 });
                                    GTA.Native.Function.Call("SET_NM_MESSAGE_FLOAT", new GTA.Native.Parameter[] { 70, 10.1f });
                                    GTA.Native.Function.Call("SET_NM_MESSAGE_FLOAT", new GTA.Native.Parameter[] { 74, 10.1f });
                                    GTA.Native.Function.Call("SET_NM_MESSAGE_BOOL", new GTA.Native.Parameter[] { 69, true });
                                    GTA.Native.Function.Call("SET_NM_MESSAGE_FLOAT", new GTA.Native.Parameter[] { 73, 0.1f });
                                    GTA.Native.Function.Call("SET_NM_MESSAGE_BOOL", new GTA.Native.Parameter[] { 71, true });
                                    GTA.Native.Function.Call("SET_NM_MESSAGE_BOOL", new GTA.Native.Parameter[] { 72, true });
                                    GTA.Native.Function.Call("SET_NM_MESSAGE_BOOL", new GTA.Native.Parameter[] { 76, false });
                                    GTA.Native.Function.Call("SEND_NM_MESSAGE", new GTA.Native.Parameter[] { piesi[select_ped] });
                                    GTA.Native.Function.Call("CREATE_NM_MESSAGE", new GTA.Native.Parameter[] { true, 8 });
                                    GTA.Native.Function.Call("SEND_NM_MESSAGE", new GTA.Native.Parameter[] { piesi[select_ped] });
                                    piesi[select_ped].Task.FleeFromChar(Player.Character, false, 60000);
                                }
                                if (select_car != 999 & select_car != 99)
                                {
                                    // Trains toggle station stops; switchTrainStops mirrors the
                                    // last value for the menu label and Draw_lines sets it back to
                                    // false whenever a new target is picked.
                                    if (pojazdy[select_car].Model.isTrain)
                                    {
                                        if (switchTrainStops == false)
                                        {
                                            Function.Call("SET_TRAIN_STOPS_FOR_STATIONS", new Parameter[] { pojazdy[select_car], false });
                                            switchTrainStops = true;
                                        }
                                        else
                                        {
                                            Function.Call("SET_TRAIN_STOPS_FOR_STATIONS", new Parameter[] { pojazdy[select_car], true });
                                            switchTrainStops = false;
                                        }
                                    }
                                    else
                                    {
                                        // Row 2 on a car, labelled Burn lights, calls
                                        // FORCE_CAR_LIGHTS twice in one tick, first with 2 and
                                        // then with 1.
                                        Function.Call("FORCE_CAR_LIGHTS", new Parameter[] { pojazdy[select_car], 2 });
                                        Function.Call("FORCE_CAR_LIGHTS", new Parameter[] { pojazdy[select_car], 1 });
                                    }
                                }
                                break;
                            case (3):
                                if (select_car != 999 & select_car != 99)
                                {
                                    // engine_running is the engine state captured when the menu
                                    // opened, so this row and its Turn off or Turn on label both
                                    // follow that snapshot.
                                    if (engine_running == true)
                                    {
                                        pojazdy[select_car].EngineRunning = false;
                                        GTA.Native.Function.Call("SET_CAR_ENGINE_ON", new GTA.Native.Parameter[] { pojazdy[select_car], 0, 1 });
                                    }
                                    else
                                    {
                                        pojazdy[select_car].EngineRunning = true;
                                        GTA.Native.Function.Call("SET_CAR_ENGINE_ON", new GTA.Native.Parameter[] { pojazdy[select_car], 1, 1 });
                                    }
                                }
                                break;
                            case (4):
                                if (select_car != 999 & select_car != 99)
                                {
                                    // Alarm row: alarm and siren are switched on; a driver, if
                                    // present, is marked wanted, given temp action 6 for 6000 and
                                    // then unmarked.
                                    Function.Call("SET_VEH_ALARM", new Parameter[] { pojazdy[select_car], true });
                                    Function.Call("TRIGGER_VEH_ALARM", new Parameter[] { pojazdy[select_car] });
                                    pojazdy[select_car].AllowSirenWithoutDriver=true;
                                    pojazdy[select_car].SirenActive=true;
                                    if (pojazdy[select_car].GetPedOnSeat(VehicleSeat.Driver) != null)
                                    {
                                        pojazdy[select_car].GetPedOnSeat(VehicleSeat.Driver).WantedByPolice = true;
                                        Function.Call("TASK_CAR_TEMP_ACTION", new Parameter[] { pojazdy[select_car].GetPedOnSeat(VehicleSeat.Driver), pojazdy[select_car], 6, 6000 });
                                        Function.Call("SET_CHAR_WANTED_BY_POLICE", new Parameter[] { pojazdy[select_car].GetPedOnSeat(VehicleSeat.Driver), false });
                                    }
                                }
                                break;
                            case (5):
                                if (select_car != 999 & select_car != 99)
                                {
                                    // doorstatus is filled by Draw_lines each frame for the
                                    // selected car; the four values that show Open doors choose
                                    // lock value 1 here and any other value chooses 7, so label
                                    // and action agree.
                                    if ((int)doorstatus == 7 || (int)doorstatus == 4 || (int)doorstatus == 3 || (int)doorstatus == 2)
                                    {
                                        Function.Call("LOCK_CAR_DOORS", new Parameter[] { pojazdy[select_car], 1 });
                                    }
                                    else
                                    {
                                        Function.Call("LOCK_CAR_DOORS", new Parameter[] { pojazdy[select_car], 7 });
                                    }
                                }
                                break;
                            case (6):
                                if (select_car != 999 & select_car != 99)
                                {
                                    if (pojazdy[select_car].GetPedOnSeat(VehicleSeat.Driver) != null)
                                    {
                                        // Rows 6 and 7 act only on a car with a driver, giving the
                                        // driver temp action 6 or 9 for 4000; the menu labels them
                                        // Stop car and Force high RPM.
                                        Function.Call("TASK_CAR_TEMP_ACTION", new Parameter[] { pojazdy[select_car].GetPedOnSeat(VehicleSeat.Driver), pojazdy[select_car], 6,4000 });
                                    }
                                }
                                break;
                            case (7):
                                if (select_car != 999 & select_car != 99)
                                {
                                    if (pojazdy[select_car].GetPedOnSeat(VehicleSeat.Driver) != null)
                                    {
                                        Function.Call("TASK_CAR_TEMP_ACTION", new Parameter[] { pojazdy[select_car].GetPedOnSeat(VehicleSeat.Driver), pojazdy[select_car], 9, 4000 });
                                    }
                                }
                                break;
                            case (8):
                                if (select_car != 999 & select_car != 99)
                                {
                                    // Horn sounds for 2000 with or without a driver.
                                    pojazdy[select_car].SoundHorn(2000);
                                }
                                break;
                        }
                        // Any action-key press in the menu starts a lockout, even when the
                        // selected row did nothing for this target.
                        disable_buttons = true;
                    }
                    // Row navigation only opens with a ped or car selected, since a picked object
                    // sets both to 999; objects and the wanted-clear menu get no navigation.
                    if (select_ped != 999 & select_ped != 99 || select_car != 999 & select_car != 99)
                    {
                        if (Game.isGameKeyPressed(GameKey.ControllerDPadUpDown) == true && disable_buttons == false)
                        {
                            // Up/down steps back and wraps below 1 to the last row: 2 for trains,
                            // 8 for cars, and 2 or 1 for peds by draw_curved_how; e.g. row 1 on a
                            // car goes to 8.
                            select_menu = select_menu - 1;
                            if ((select_object == 999 | select_object == 99) && (select_ped == 999 | select_ped == 99) && (select_car == 999 | select_car == 99) && Player.WantedLevel > 0)
                            {
                                select_menu = 1;
                            }
                            if (select_car != 999)
                            {
                                if (pojazdy[select_car].Model.isTrain)
                                {
                                    if (select_menu < 1)
                                    {
                                        select_menu = 2;
                                    }
                                }
                                else
                                {
                                    if (select_menu < 1)
                                    {
                                        select_menu = 8;
                                    }
                                }
                            }
                            if (select_ped != 999)
                            {
                                if (draw_curved_how == 0)
                                {
                                    if (select_menu < 1)
                                    {
                                        select_menu = 2;
                                    }
                                }
                                else
                                {
                                    if (select_menu < 1)
                                    {
                                        select_menu = 1;
                                    }
                                }
                            }
                            if (select_object != 999)
                            {
                                if (select_menu < 1)
                                {
                                    select_menu = 2;
                                }
                            }
                            disable_buttons = true;
                        }
                        if (select_ped != 999 || (select_ped != 999 && visiblePed[select_ped] || visible[select_car]))
                        {
                            if (Game.isGameKeyPressed(GameKey.ControllerDPadLeftRight) == true && disable_buttons == false)
                            {
                                if ((select_object == 999 | select_object == 99) && (select_ped == 999 | select_ped == 99) && (select_car == 999 | select_car == 99) && Player.WantedLevel > 0)
                                {
                                    select_menu = 1;
                                }
                                // Left/right steps forward and wraps past the last row to 1; e.g.
                                // row 2 on a train returns to 1, row 8 on a car returns to 1.
                                select_menu = select_menu + 1;
                                if (select_car != 999)
                                {
                                    if (pojazdy[select_car].Model.isTrain)
                                    {
                                        if (select_menu > 2)
                                        {
                                            select_menu = 1;
                                        }
                                    }
                                    else
                                    {
                                        if (select_menu > 8)
                                        {
                                            select_menu = 1;
                                        }
                                    }
                                }
                                if (select_ped != 999)
                                {
                                    if (draw_curved_how == 0)
                                    {
                                        if (select_menu > 2)
                                        {
                                            select_menu = 1;
                                        }
                                    }
                                    else
                                    {
                                        if (select_menu > 1)
                                        {
                                            select_menu = 1;
                                        }
                                    }
                                }
                                if (select_object != 999)
                                {
                                    if (select_menu > 2)
                                    {
                                        select_menu = 1;
                                    }
                                }
                                disable_buttons = true;
                            }
                        }
                    }
                    // Backing panel sized to the menu: height 0.04 for one row, 0.08 for a ped's
                    // two, 0.075 for a train's two and 0.283 for a car's eight, all starting at
                    // 0.4.
                    if (select_ped != 999 & select_ped != 99)
                    {
                        if (draw_curved_how == 1)
                        {
                            GTA.Native.Function.Call("DRAW_CURVED_WINDOW", new GTA.Native.Parameter[] { 0.75f, 0.4f, 0.2f, 0.04f, 180 });
                        }
                        if (draw_curved_how == 0)
                        {
                            GTA.Native.Function.Call("DRAW_CURVED_WINDOW", new GTA.Native.Parameter[] { 0.75f, 0.4f, 0.2f, 0.08f, 180 });
                        }
                    }
                    if (select_car != 999 & select_car != 99)
                    {
                        if (pojazdy[select_car].Model.isTrain)
                        {
                            GTA.Native.Function.Call("DRAW_CURVED_WINDOW", new GTA.Native.Parameter[] { 0.75f, 0.4f, 0.2f, 0.075f, 180 });
                        }
                        else
                        {
                            GTA.Native.Function.Call("DRAW_CURVED_WINDOW", new GTA.Native.Parameter[] { 0.75f, 0.4f, 0.2f, 0.283f, 180 });
                        }
                    }
                    if (select_object != 999 & select_object != 99)
                    {
                        GTA.Native.Function.Call("DRAW_CURVED_WINDOW", new GTA.Native.Parameter[] { 0.75f, 0.4f, 0.2f, 0.04f, 180 });
                    }
                }
                // While the wanted-clear menu is open, its panel is drawn and row 1 is forced on
                // every tick, as it has only one row.
                if (((select_object == 999 | select_object == 99) && (select_ped == 999 | select_ped == 99) && (select_car == 999 | select_car == 99) && Player.WantedLevel > 0) && pauseGameplay == true)
                {
                    GTA.Native.Function.Call("DRAW_CURVED_WINDOW", new GTA.Native.Parameter[] { 0.75f, 0.4f, 0.2f, 0.04f, 180 });
                    select_menu = 1;
                }
                // Pause key: the first matching branch acts and returns. With nothing selected and
                // a wanted level, or with a visible object, ped or car selected, it slows time to
                // 0.0001 and player animations to 0.05; if already slowed, it restores speed 1.
                // Each acting branch sets a 21-tick lockout.
                if (Game.isGameKeyPressed(GameKey.BlindFighting) == true && disable_buttons == false)
                {
                    select_menu = 1;
                    if (((select_object == 999 | select_object == 99) && (select_ped == 999 | select_ped == 99) && (select_car == 999 | select_car == 99) && Player.WantedLevel > 0) && pauseGameplay == false)
                    {
                        GTA.Native.Function.Call("SET_CHAR_ALL_ANIMS_SPEED", new GTA.Native.Parameter[] { Player.Character, 0.05f });
                        GTA.Game.TimeScale = 0.0001f;
                        pauseGameplay = true;
                        disable_buttons = true;
                        interval_buttons = -10;
                        return;
                    }
                    if (pauseGameplay == true)
                    {
                        GTA.Native.Function.Call("SET_CHAR_ALL_ANIMS_SPEED", new GTA.Native.Parameter[] { Player.Character, 1f });
                        GTA.Game.TimeScale = 1f;
                        pauseGameplay = false;
                        disable_buttons = true;
                        interval_buttons = -10;
                        return;
                    }
                    if (select_object != 999 && visibleObject[select_object] == true && pauseGameplay == false)
                    {
                        GTA.Native.Function.Call("SET_CHAR_ALL_ANIMS_SPEED", new GTA.Native.Parameter[] { Player.Character, 0.05f });
                        GTA.Game.TimeScale = 0.0001f;
                        pauseGameplay = true;
                        disable_buttons = true;
                        interval_buttons = -10;
                        return;
                    }
                    if (pauseGameplay == true)
                    {
                        GTA.Native.Function.Call("SET_CHAR_ALL_ANIMS_SPEED", new GTA.Native.Parameter[] { Player.Character, 1f });
                        GTA.Game.TimeScale = 1f;
                        pauseGameplay = false;
                        disable_buttons = true;
                        interval_buttons = -10;
                        return;
                    }
                    if (select_ped != 999 && visiblePed[select_ped] == true && pauseGameplay == false)
                    {
                        GTA.Native.Function.Call("SET_CHAR_ALL_ANIMS_SPEED", new GTA.Native.Parameter[] { Player.Character, 0.05f });
                        GTA.Game.TimeScale = 0.0001f;
                        pauseGameplay = true;
                        disable_buttons = true;
                        interval_buttons = -10;
                        return;
                    }
                    if (pauseGameplay == true)
                    {
                        GTA.Native.Function.Call("SET_CHAR_ALL_ANIMS_SPEED", new GTA.Native.Parameter[] { Player.Character, 1f });
                        GTA.Game.TimeScale = 1f;
                        pauseGameplay = false;
                        disable_buttons = true;
                        interval_buttons = -10;
                        return;
                    }
                    if (select_car != 999 && visible[select_car] == true && pauseGameplay == false)
                    {
                        GTA.Native.Function.Call("SET_CHAR_ALL_ANIMS_SPEED", new GTA.Native.Parameter[] { Player.Character, 0.05f });
                        // Engine state is captured here, at menu open, and used by row 3 and its
                        // label until the menu is opened again.
                        engine_running = pojazdy[select_car].EngineRunning;
                        GTA.Game.TimeScale = 0.0001f;
                        pauseGameplay = true;
                        disable_buttons = true;
                        interval_buttons = -10;
                        return;
                    }
                    if (pauseGameplay == true)
                    {
                        GTA.Native.Function.Call("SET_CHAR_ALL_ANIMS_SPEED", new GTA.Native.Parameter[] { Player.Character, 1f });
                        GTA.Game.TimeScale = 1f;
                        pauseGameplay = false;
                        disable_buttons = true;
                        interval_buttons = -10;
                        return;
                    }
                }
                // The phone's screen position is refreshed each tick as the origin for every line
                // in Draw_lines.
                phone_position = Player.Character.GetBonePosition(Bone.PH_L_Hand);
                phone_2D_position = CoordToScreen(phone_position);

                // Target lists are rebuilt each tick; the select_ indices restart at 99 when their
                // list has entries and 999 when empty, and the scans below overwrite one of them
                // with the best index.
                pojazdy = World.GetVehicles(Player.Character.Position, RangeSensor);
                piesi = World.GetPeds(Player.Character.Position, RangeSensor);
                obiekty_okolo.Clear();
                obiekty_okolo.AddRange(GTA.World.GetAllObjects(new Model("BM_NYtraflite6c")));
                if (piesi.Length > 0)
                {
                    select_ped = 99;
                }
                else
                {
                    select_ped = 999;
                }
                if (pojazdy.Length > 0)
                {
                    select_car = 99;
                }
                else
                {
                    select_car = 999;
                }
                if (obiekty_okolo.Count > 0)
                {
                    select_object = 99;
                }
                else
                {
                    select_object = 999;
                }
                // Each in-range target gets range_direction, the length between the camera
                // direction and the unit vector from the left hand to the target: 0 when aligned,
                // 2 when opposite. That length equals 2·sin(angle/2), so 1 or less means within 60
                // degrees and marks it visible; e.g. 90 degrees gives about 1.414.
                for (int i = 0; i < obiekty_okolo.Count; i++)
                {
                    visibleObject[i] = false;
                    if (obiekty_okolo[i] != null)
                    {
                        if (obiekty_okolo[i].Position.DistanceTo(Player.Character.Position) <= RangeSensor)
                        {
                            target_direction = GTA.Vector3.Normalize(GTA.Vector3.Subtract(obiekty_okolo[i].Position, Player.Character.GetBonePosition(Bone.PH_L_Hand)));
                            range_direction = GTA.Vector3.Subtract(GTA.Game.CurrentCamera.Direction, target_direction).Length();
                            // clostest carries over between ticks as the score to beat; it grows
                            // by 0.005 per scored target while under 0.5 and drops to the winner's
                            // score, so the current pick stays until another target scores below
                            // it plus that slack.
                            if (clostest < 0.5f)
                            {
                                clostest = clostest + 0.005f;
                            }
                            if (range_direction < clostest)
                            {
                                select_object = i;
                                select_car = 999;
                                select_ped = 999;
                                clostest = range_direction;
                            }
                            if (range_direction <= 1f)
                            {
                                visibleObject[i] = true;
                            }
                        }
                    }
                }
                // Phone models 1 and 2 are appended after the traffic lights, with indices
                // continuing from the current count, so select_object and visibleObject index the
                // combined list.
                skrzynki_okolo = GTA.World.GetAllObjects(new Model("cj_ny_phone_1"));
                int count_objects = obiekty_okolo.Count;
                for (int i = count_objects; i < skrzynki_okolo.Length + count_objects; i++)
                {
                    obiekty_okolo.Insert(i, skrzynki_okolo[i - count_objects]);
                    visibleObject[i] = false;
                    if (skrzynki_okolo[i - count_objects] != null)
                    {
                        if (skrzynki_okolo[i - count_objects].Position.DistanceTo(Player.Character.Position) <= RangeSensor)
                        {
                            target_direction = GTA.Vector3.Normalize(GTA.Vector3.Subtract(skrzynki_okolo[i - count_objects].Position, Player.Character.GetBonePosition(Bone.PH_L_Hand)));
                            range_direction = GTA.Vector3.Subtract(GTA.Game.CurrentCamera.Direction, target_direction).Length();
                            if (clostest < 0.5f)
                            {
                                clostest = clostest + 0.005f;
                            }
                            if (range_direction < clostest)
                            {
                                select_object = i;
                                select_car = 999;
                                select_ped = 999;
                                clostest = range_direction;
                            }
                            if (range_direction <= 1f)
                            {
                                visibleObject[i] = true;
                            }
                        }
                    }
                }
                skrzynki_okolo = GTA.World.GetAllObjects(new Model("cj_ny_phone_2"));
                count_objects = obiekty_okolo.Count;
                for (int i = count_objects; i < skrzynki_okolo.Length + count_objects; i++)
                {
                    obiekty_okolo.Insert(i, skrzynki_okolo[i - count_objects]);
                    visibleObject[i] = false;
                    if (skrzynki_okolo[i - count_objects] != null)
                    {
                        if (skrzynki_okolo[i - count_objects].Position.DistanceTo(Player.Character.Position) <= RangeSensor)
                        {
                            target_direction = GTA.Vector3.Normalize(GTA.Vector3.Subtract(skrzynki_okolo[i - count_objects].Position, Player.Character.GetBonePosition(Bone.PH_L_Hand)));
                            range_direction = GTA.Vector3.Subtract(GTA.Game.CurrentCamera.Direction, target_direction).Length();
                            if (clostest < 0.5f)
                            {
                                clostest = clostest + 0.005f;
                            }
                            if (range_direction < clostest)
                            {
                                select_object = i;
                                select_car = 999;
                                select_ped = 999;
                                clostest = range_direction;
                            }
                            if (range_direction <= 1f)
                            {
                                visibleObject[i] = true;
                            }
                        }
                    }
                }
                // The player and peds in vehicles are skipped. Others are scored only if they are
                // the hacker, play an amb@atm clip, or hold an object of one of three listed
                // models; the rest leave through continue.
                for (int i = 0; i < piesi.Length; i++)
                {
                    visiblePed[i] = false;
                    if (piesi[i] != null && piesi[i] != Player.Character && piesi[i].isInVehicle() == false)
                    {
                        if (piesi[i] != sledzacy && piesi[i].Animation.isPlaying(atm_anim, "f_entermnumbers") == false && piesi[i].Animation.isPlaying(atm_anim, "f_getoutpurse") == false && piesi[i].Animation.isPlaying(atm_anim, "f_insertcard") == false && piesi[i].Animation.isPlaying(atm_anim, "f_putpurseaway") == false && piesi[i].Animation.isPlaying(atm_anim, "f_takecash") == false && piesi[i].Animation.isPlaying(atm_anim, "f_wait") == false && piesi[i].Animation.isPlaying(atm_anim, "m_entermnumbers") == false && piesi[i].Animation.isPlaying(atm_anim, "m_getoutwallet_chest") == false && piesi[i].Animation.isPlaying(atm_anim, "m_getoutwallet_pocket") == false && piesi[i].Animation.isPlaying(atm_anim, "m_insertcard") == false && piesi[i].Animation.isPlaying(atm_anim, "m_putwalletaway_chest") == false && piesi[i].Animation.isPlaying(atm_anim, "m_putwalletaway_pocket") == false && piesi[i].Animation.isPlaying(atm_anim, "m_takecash") == false && piesi[i].Animation.isPlaying(atm_anim, "m_wait") == false)
                        {
                            modelTel = GTA.Native.Function.Call<GTA.Object>("GET_OBJECT_PED_IS_HOLDING", new GTA.Native.Parameter[] { piesi[i] });
                            if (Game.Exists(modelTel) == false || (modelTel.Model != new Model(0x9306A8C6) && modelTel.Model != new Model(0x7D3940CF) && modelTel.Model != new Model(0x18791FA7)))
                            {
                                continue;
                            }
                        }
                        target_direction = GTA.Vector3.Normalize(GTA.Vector3.Subtract(piesi[i].Position, Player.Character.GetBonePosition(Bone.PH_L_Hand)));
                        range_direction = GTA.Vector3.Subtract(GTA.Game.CurrentCamera.Direction, target_direction).Length();
                        if (clostest < 0.5f)
                        {
                            clostest = clostest + 0.005f;
                        }
                        if (range_direction < clostest)
                        {
                            select_ped = i;
                            select_object = 999;
                            select_car = 999;
                            clostest = range_direction;
                        }
                        if (range_direction <= 1f)
                        {
                            // Peds and cars also need isOnScreen to be marked visible, while
                            // objects need only the angle score.
                            if(piesi[i].isOnScreen)
                            {
                                visiblePed[i] = true;
                            }
                        }
                    }
                }
                // The player's own vehicle is left out; here the score is compared before clostest
                // grows, the reverse of the other scans.
                for (int i = 0; i < pojazdy.Length; i++)
                {
                    visible[i] = false;
                    if (pojazdy[i] != null && pojazdy[i] != Player.Character.CurrentVehicle)
                    {
                        target_direction = GTA.Vector3.Normalize(GTA.Vector3.Subtract(pojazdy[i].Position, Player.Character.GetBonePosition(Bone.PH_L_Hand)));
                        range_direction = GTA.Vector3.Subtract(GTA.Game.CurrentCamera.Direction, target_direction).Length();
                        if (range_direction < clostest)
                        {
                            select_car = i;
                            clostest = range_direction;
                            select_ped = 999;
                            select_object = 999;
                        }
                        if (clostest < 0.5f)
                        {
                            clostest = clostest + 0.005f;
                        }
                        if (range_direction <= 1f)
                        {
                            if(pojazdy[i].isOnScreen)
                            {
                                visible[i] = true;
                            }
                        }
                    }
                }
            }
            // Phone mode is forced off when the player ragdolls, dies, enters water or catches
            // fire while it is on. This also restores time scale and animation speed.
            if (turn_script == true && (Player.Character.isRagdoll || Player.Character.isAlive == false || Player.Character.isInWater || Player.Character.isOnFire))
            {
                // Teardown matches the H-off branch: the phone is destroyed and released, player
                // control restored, then a 200 ms wait before unpausing.
                GTA.Native.Function.Call("DESTROY_MOBILE_PHONE", new GTA.Native.Parameter[0]);
                GTA.Native.Function.Call("SCRIPT_IS_USING_MOBILE_PHONE", new GTA.Native.Parameter[] { false });
                GTA.Native.Function.Call("SET_PLAYER_CONTROL_FOR_AMBIENT_SCRIPT", new GTA.Native.Parameter[] { 0, 1, 1 });
                GTA.Game.WaitInCurrentScript(200);
                GTA.Game.Unpause();
                pauseGameplay = false;
                disable_buttons = false;
                interval_buttons = 0;
                turn_script = false;
                GTA.Native.Function.Call("SET_CHAR_ALL_ANIMS_SPEED", new GTA.Native.Parameter[] { Player.Character, 1f });
                GTA.Game.TimeScale = 1f;
            }

            // H toggles phone mode only while time is not slowed, so the pause key has to restore
            // speed first.
            if (isKeyPressed(Keys.H) == true && pauseGameplay == false)
            {
                if (turn_script == false)
                {
                    GTA.Native.Function.Call("SCRIPT_IS_USING_MOBILE_PHONE", new GTA.Native.Parameter[] { true });
                    // The phone is created and the first target lists fetched at once, with an
                    // 11-tick input lockout counted from 0.
                    GTA.Native.Function.Call("CREATE_MOBILE_PHONE", new GTA.Native.Parameter[] { 2 });
                    phone_position = GTA.Game.Player.Character.GetBonePosition(GTA.Bone.PH_L_Hand);
                    phone_2D_position = CoordToScreen(phone_position);
                    GTA.Game.WaitInCurrentScript(200);
                    pojazdy = World.GetVehicles(Player.Character.Position, RangeSensor);
                    piesi = World.GetPeds(Player.Character.Position, RangeSensor);
                    pauseGameplay = false;
                    disable_buttons = true;
                    interval_buttons = 0;
                    turn_script = true;
                }
                else
                {
                    GTA.Native.Function.Call("DESTROY_MOBILE_PHONE", new GTA.Native.Parameter[0]);
                    GTA.Native.Function.Call("SCRIPT_IS_USING_MOBILE_PHONE", new GTA.Native.Parameter[] { false });
                    GTA.Native.Function.Call("SET_PLAYER_CONTROL_FOR_AMBIENT_SCRIPT", new GTA.Native.Parameter[] { 0, 1, 1 });
                    GTA.Game.WaitInCurrentScript(200);
                    GTA.Game.Unpause();
                    pauseGameplay = false;
                    disable_buttons = false;
                    interval_buttons = 0;
                    turn_script = false;
                }
            }
        }
        /// <summary>
        /// Projects a world point to the game viewport: the viewport id is fetched on each call,
        /// then the shared x and y pointers take the coordinates, which Draw_lines compares with
        /// Game.Resolution.Width as pixels.
        /// </summary>
        public Vector2 CoordToScreen(Vector3 vect)
        {
            Function.Call("GET_GAME_VIEWPORT_ID", new Parameter[] { ViewportId });
            Function.Call("GET_VIEWPORT_POSITION_OF_COORD", new Parameter[] { vect.X, vect.Y, vect.Z, (int)ViewportId, x, y });
            return new Vector2((float)x, (float)y);
        }
        /// <summary>
        /// Per-frame overlay in phone mode: while slowed, the menu for the picked kind with
        /// select_menu highlighted; then a centre crosshair; then lines from the phone to each
        /// visible target. It writes draw_curved_how and resets select_menu on a target change,
        /// both read by Check_all.
        /// </summary>
        public void Draw_lines(object sender, GTA.GraphicsEventArgs g)
        {
            if (turn_script == true)
            {
                if(pauseGameplay == true && select_object != 999 & select_object != 99)
                {
                    g.Graphics.Scaling = GTA.FontScaling.ScreenUnits;
                    // Highlight boxes sit 0.035 apart from 0.405, so row n is at 0.405 + 0.035·(n
                    // − 1); e.g. row 3 lands at 0.475 and row 8 at 0.650.
                    switch (select_menu)
                    {
                        case (1):
                            g.Graphics.DrawRectangle(new RectangleF(0.75f, 0.405f, 0.2f, 0.03f), Color.Goldenrod);
                            break;
                    }
                    if (obiekty_okolo[select_object].Model == new Model("cj_ny_phone_2") || obiekty_okolo[select_object].Model == new Model("cj_ny_phone_1") || obiekty_okolo[select_object].Model == new Model("cj_ny_phone_3") || obiekty_okolo[select_object].Model == new Model("cj_ny_phone_4"))
                    {
                        g.Graphics.DrawText("Big electroshock", new RectangleF(0.75f, 0.405f, 0.2f, 0f), TextAlignment.Right, Color.White, zwykly);
                        // draw_curved_how is also set for objects here, but Check_all only reads
                        // it in its ped branches.
                        draw_curved_how = 1;
                    }
                    else
                    {
                        g.Graphics.DrawText("Pillars up", new RectangleF(0.75f, 0.405f, 0.2f, 0f), TextAlignment.Right, Color.White, zwykly);
                        draw_curved_how = 0;
                    }
                }
                if (pauseGameplay == true && select_car != 999 & select_car != 99)
                {
                    g.Graphics.Scaling = GTA.FontScaling.ScreenUnits;
                    switch (select_menu)
                    {
                        case (1):
                            g.Graphics.DrawRectangle(new RectangleF(0.75f, 0.405f, 0.2f, 0.03f), Color.Goldenrod);
                            break;
                        case (2):
                            g.Graphics.DrawRectangle(new RectangleF(0.75f, 0.440f, 0.2f, 0.03f), Color.Goldenrod);
                            break;
                        case (3):
                            g.Graphics.DrawRectangle(new RectangleF(0.75f, 0.475f, 0.2f, 0.03f), Color.Goldenrod);
                            break;
                        case (4):
                            g.Graphics.DrawRectangle(new RectangleF(0.75f, 0.510f, 0.2f, 0.03f), Color.Goldenrod);
                            break;
                        case (5):
                            g.Graphics.DrawRectangle(new RectangleF(0.75f, 0.545f, 0.2f, 0.03f), Color.Goldenrod);
                            break;
                        case (6):
                            g.Graphics.DrawRectangle(new RectangleF(0.75f, 0.580f, 0.2f, 0.03f), Color.Goldenrod);
                            break;
                        case (7):
                            g.Graphics.DrawRectangle(new RectangleF(0.75f, 0.615f, 0.2f, 0.03f), Color.Goldenrod);
                            break;
                        case (8):
                            g.Graphics.DrawRectangle(new RectangleF(0.75f, 0.650f, 0.2f, 0.03f), Color.Goldenrod);
                            break;
                    }
                    // Train menus show two rows; with switchTrainStops false the second row reads
                    // Skips all stations, which the row-2 action then applies.
                    if (pojazdy[select_car].Model.isTrain)
                    {
                        g.Graphics.DrawText("Leave station", new RectangleF(0.75f, 0.405f, 0.2f, 0f), TextAlignment.Right, Color.White, zwykly);
                        if (switchTrainStops == false)
                        {
                            g.Graphics.DrawText("Skips all stations", new RectangleF(0.75f, 0.440f, 0.2f, 0f), TextAlignment.Right, Color.White, zwykly);
                        }
                        else
                        {
                            g.Graphics.DrawText("Stops on stations", new RectangleF(0.75f, 0.440f, 0.2f, 0f), TextAlignment.Right, Color.White, zwykly);
                        }
                    }
                    else
                    {
                        g.Graphics.DrawText("Destroy engine", new RectangleF(0.75f, 0.405f, 0.2f, 0f), TextAlignment.Right, Color.White, zwykly);
                        g.Graphics.DrawText("Burn lights", new RectangleF(0.75f, 0.440f, 0.2f, 0f), TextAlignment.Right, Color.White, zwykly);
                        if (engine_running == true)
                        {
                            g.Graphics.DrawText("Turn off engine", new RectangleF(0.75f, 0.475f, 0.2f, 0f), TextAlignment.Right, Color.White, zwykly);
                        }
                        else
                        {
                            g.Graphics.DrawText("Turn on engine", new RectangleF(0.75f, 0.475f, 0.2f, 0f), TextAlignment.Right, Color.White, zwykly);
                        }
                        g.Graphics.DrawText("Turn alarm", new RectangleF(0.75f, 0.510f, 0.2f, 0f), TextAlignment.Right, Color.White, zwykly);
                        // Door lock status is read here every frame, which also feeds the row-5
                        // action in Check_all.
                        GTA.Native.Function.Call("GET_CAR_DOOR_LOCK_STATUS", new GTA.Native.Parameter[] { pojazdy[select_car], doorstatus });
                        if ((int)doorstatus == 7 || (int)doorstatus == 4 || (int)doorstatus == 3 || (int)doorstatus == 2)
                        {
                            g.Graphics.DrawText("Open doors", new RectangleF(0.75f, 0.545f, 0.2f, 0f), TextAlignment.Right, Color.White, zwykly);
                        }
                        else
                        {
                            g.Graphics.DrawText("Lock doors", new RectangleF(0.75f, 0.545f, 0.2f, 0f), TextAlignment.Right, Color.White, zwykly);
                        }
                        g.Graphics.DrawText("Stop car", new RectangleF(0.75f, 0.580f, 0.2f, 0f), TextAlignment.Right, Color.White, zwykly);
                        g.Graphics.DrawText("Force high RPM", new RectangleF(0.75f, 0.615f, 0.2f, 0f), TextAlignment.Right, Color.White, zwykly);
                        g.Graphics.DrawText("Sound horn", new RectangleF(0.75f, 0.650f, 0.2f, 0f), TextAlignment.Right, Color.White, zwykly);
                    }
                }
                if ((select_object == 999 | select_object == 99) && (select_ped == 999 | select_ped == 99) && (select_car == 999 | select_car == 99) && Player.WantedLevel > 0 && pauseGameplay == true)
                {
                    g.Graphics.Scaling = GTA.FontScaling.ScreenUnits;
                    switch (select_menu)
                    {
                        case (1):
                            g.Graphics.DrawRectangle(new RectangleF(0.75f, 0.405f, 0.2f, 0.03f), Color.Goldenrod);
                            break;
                    }
                    g.Graphics.DrawText("Clear wanted level", new RectangleF(0.75f, 0.405f, 0.2f, 0f), TextAlignment.Right, Color.White, zwykly);
                }
                if (pauseGameplay == true && select_ped != 999 & select_ped != 99)
                {
                    g.Graphics.Scaling = GTA.FontScaling.ScreenUnits;
                    switch (select_menu)
                    {
                        case (1):
                            g.Graphics.DrawRectangle(new RectangleF(0.75f, 0.405f, 0.2f, 0.03f), Color.Goldenrod);
                            break;
                        case (2):
                            g.Graphics.DrawRectangle(new RectangleF(0.75f, 0.440f, 0.2f, 0.03f), Color.Goldenrod);
                            break;
                    }
                    if (piesi[select_ped].Animation.isPlaying(atm_anim, "f_entermnumbers") || piesi[select_ped].Animation.isPlaying(atm_anim, "f_getoutpurse") || piesi[select_ped].Animation.isPlaying(atm_anim, "f_insertcard") || piesi[select_ped].Animation.isPlaying(atm_anim, "f_putpurseaway") || piesi[select_ped].Animation.isPlaying(atm_anim, "f_takecash") || piesi[select_ped].Animation.isPlaying(atm_anim, "f_wait") || piesi[select_ped].Animation.isPlaying(atm_anim, "m_entermnumbers") || piesi[select_ped].Animation.isPlaying(atm_anim, "m_getoutwallet_chest") || piesi[select_ped].Animation.isPlaying(atm_anim, "m_getoutwallet_pocket") || piesi[select_ped].Animation.isPlaying(atm_anim, "m_insertcard") || piesi[select_ped].Animation.isPlaying(atm_anim, "m_putwalletaway_chest") || piesi[select_ped].Animation.isPlaying(atm_anim, "m_putwalletaway_pocket") || piesi[select_ped].Animation.isPlaying(atm_anim, "m_takecash") || piesi[select_ped].Animation.isPlaying(atm_anim, "m_wait"))
                    {
                        g.Graphics.DrawText("Stole $", new RectangleF(0.75f, 0.405f, 0.2f, 0f), TextAlignment.Right, Color.White, zwykly);
                        // For peds, draw_curved_how 1 means the one-row steal menu and 0 the
                        // two-row scan menu; Check_all uses it for the panel height and the wrap
                        // limit.
                        draw_curved_how = 1;
                    }
                    else
                    {
                        draw_curved_how = 0;
                        g.Graphics.DrawText("Scan", new RectangleF(0.75f, 0.405f, 0.2f, 0f), TextAlignment.Right, Color.White, zwykly);
                        g.Graphics.DrawText("Electroshock", new RectangleF(0.75f, 0.440f, 0.2f, 0f), TextAlignment.Right, Color.White, zwykly);
                    }
                }

                // Crosshair: dynamicWanted counts frames while wanted; at 50 the colour turns
                // reddish and past 100 it resets to 0 with a bluish tint, so the colour flips
                // about every 50 frames. Width is 2 while wanted and 1.3 otherwise.
                g.Graphics.Scaling = GTA.FontScaling.FontSize;
                if (Player.WantedLevel > 0)
                {
                    dynamicWanted++;
                    widthLineCenter = 2f;
                }
                else
                {
                    wantedcolor = Color.FromArgb(125, 125, 125, 255);
                    widthLineCenter = 1.3f;
                }
                if (dynamicWanted > 100)
                {
                    dynamicWanted = 0;
                    wantedcolor = Color.FromArgb(125, 100, 100, 255);
                }
                if (dynamicWanted == 50)
                {
                    wantedcolor = Color.FromArgb(125, 255, 100, 100);
                }

                // Four lines join points 50 pixels left, above, right and below the screen centre
                // into a diamond; e.g. at 1920×1080 the corners are (910,540), (960,490),
                // (1010,540) and (960,590).
                g.Graphics.DrawLine((GTA.Game.Resolution.Width / 2) - 50, GTA.Game.Resolution.Height / 2, GTA.Game.Resolution.Width / 2, (GTA.Game.Resolution.Height / 2) - 50, widthLineCenter, wantedcolor);
                g.Graphics.DrawLine(GTA.Game.Resolution.Width / 2, (GTA.Game.Resolution.Height / 2) - 50, (GTA.Game.Resolution.Width / 2) + 50, GTA.Game.Resolution.Height / 2, widthLineCenter, wantedcolor);
                g.Graphics.DrawLine((GTA.Game.Resolution.Width / 2) + 50, GTA.Game.Resolution.Height / 2, GTA.Game.Resolution.Width / 2, (GTA.Game.Resolution.Height / 2) + 50, widthLineCenter, wantedcolor);
                g.Graphics.DrawLine(GTA.Game.Resolution.Width / 2, (GTA.Game.Resolution.Height / 2) + 50, (GTA.Game.Resolution.Width / 2) - 50, GTA.Game.Resolution.Height / 2, widthLineCenter, wantedcolor);

                if (obiekty_okolo.Count > 0)
                {
                    for (int i = 0; i < obiekty_okolo.Count; i++)
                    {
                        if (visibleObject[i] == true)
                        {
                            Vector2 Position = CoordToScreen(obiekty_okolo[i].Position);
                            // Only targets whose projection falls within the screen's width get
                            // lines; the Y coordinate is not checked.
                            if (Position.X >= 0 && Position.X <= GTA.Game.Resolution.Width)
                            {
                                Function.Call("GET_OBJECT_HEALTH", new Parameter[] { obiekty_okolo[i], obiekt_health_linedraw });
                                if ((int)obiekt_health_linedraw >= 10)
                                {
                                    // draw_line is distance divided by RangeSensor / 2.2, thinning
                                    // lines with range: with RangeSensor 30 a target 15 away gives
                                    // 1.1, so widths 0.9, 1.2 and 1.6. Line2 is a third of the way
                                    // from target to phone, so the three collinear lines from the
                                    // phone end at the target, two thirds and one third of the
                                    // way, layering widths.
                                    draw_line = (((Player.Character.Position.DistanceTo(obiekty_okolo[i].Position)) / ((RangeSensor) / 2.2f)));
                                    Line2 = (phone_2D_position - Position) / 3.0f;
                                    if (select_object == i)
                                    {
                                        // A new pick, found by a hash change shared across all
                                        // three kinds, resets the menu to row 1 and the train
                                        // toggle label.
                                        if (hash_jump_menu != obiekty_okolo[i].GetHashCode())
                                        {
                                            hash_jump_menu = obiekty_okolo[i].GetHashCode();
                                            select_menu = 1;
                                            switchTrainStops =false;
                                        }
                                        g.Graphics.DrawLine(phone_2D_position.X, phone_2D_position.Y, Position.X, Position.Y, 2f - draw_line, System.Drawing.Color.Red);
                                        g.Graphics.DrawLine(phone_2D_position.X, phone_2D_position.Y, Position.X + Line2.X, Position.Y + Line2.Y, 1.3f - (draw_line - 1), System.Drawing.Color.Red);
                                        g.Graphics.DrawLine(phone_2D_position.X, phone_2D_position.Y, Position.X + Line2.X * 2, Position.Y + Line2.Y * 2, 2f - (draw_line - 0.7f), System.Drawing.Color.Red);
                                    }
                                    else
                                    {
                                        g.Graphics.DrawLine(phone_2D_position.X, phone_2D_position.Y, Position.X, Position.Y, 2f - draw_line, System.Drawing.Color.White);
                                        g.Graphics.DrawLine(phone_2D_position.X, phone_2D_position.Y, Position.X + Line2.X, Position.Y + Line2.Y, 1.3f - (draw_line - 1), System.Drawing.Color.White);
                                        g.Graphics.DrawLine(phone_2D_position.X, phone_2D_position.Y, Position.X + Line2.X * 2, Position.Y + Line2.Y * 2, 2f - (draw_line - 0.7f), System.Drawing.Color.White);
                                    }
                                }
                            }
                        }
                    }
                }

                if (piesi.Length > 0)
                {
                    for (int i = 0; i < piesi.Length; i++)
                    {
                        if (visiblePed[i] == true)
                        {
                            Vector2 Position = CoordToScreen(piesi[i].Position);
                            if (Position.X >= 0 && Position.X <= GTA.Game.Resolution.Width)
                            {
                                draw_line = (((Player.Character.Position.DistanceTo(piesi[i].Position)) / ((RangeSensor) / 2.2f)));
                                Line2 = (phone_2D_position - Position) / 3.0f;
                                if (select_ped == i)
                                {
                                    if (hash_jump_menu != piesi[i].GetHashCode())
                                    {
                                        hash_jump_menu = piesi[i].GetHashCode();
                                        select_menu = 1;
                                        switchTrainStops = false;
                                    }
                                    g.Graphics.DrawLine(phone_2D_position.X, phone_2D_position.Y, Position.X, Position.Y, 2f - draw_line, System.Drawing.Color.Red);
                                    g.Graphics.DrawLine(phone_2D_position.X, phone_2D_position.Y, Position.X + Line2.X, Position.Y + Line2.Y, 1.3f - (draw_line - 1), System.Drawing.Color.Red);
                                    g.Graphics.DrawLine(phone_2D_position.X, phone_2D_position.Y, Position.X + Line2.X * 2, Position.Y + Line2.Y * 2, 2f - (draw_line - 0.7f), System.Drawing.Color.Red);
                                    // Label box only above the ped last scanned: HACKER for the
                                    // hacker, otherwise its money from the scan. The box is offset
                                    // by RangeSensor and draw_line and sized a tenth of screen
                                    // width by a twenty-first of its height, 192×51 at 1920×1080.
                                    if (piesi[select_ped].GetHashCode() == hash_displayname)
                                    {
                                        if (piesi[select_ped] == sledzacy)
                                        {
                                            g.Graphics.DrawRectangle(new System.Drawing.Rectangle((int)(Position.X + RangeSensor - draw_line * 4), (int)(Position.Y - RangeSensor + draw_line), GTA.Game.Resolution.Width / 10, GTA.Game.Resolution.Height / 21), System.Drawing.Color.FromArgb(180, 255, 255, 255));
                                            g.Graphics.DrawText("HACKER", new RectangleF((int)(Position.X + 5 + RangeSensor - draw_line * 4), (int)(Position.Y + 5 - RangeSensor + draw_line), 0f, 0f), TextAlignment.Center, Color.Black, zwykly);
                                        }
                                        else
                                        {
                                            g.Graphics.DrawRectangle(new System.Drawing.Rectangle((int)(Position.X + RangeSensor - draw_line * 4), (int)(Position.Y - RangeSensor + draw_line), GTA.Game.Resolution.Width / 10, GTA.Game.Resolution.Height / 21), System.Drawing.Color.FromArgb(180, 255, 255, 255));
                                            g.Graphics.DrawText(money + "$", new RectangleF((int)(Position.X + 5 + RangeSensor - draw_line * 4), (int)(Position.Y + 5 - RangeSensor + draw_line), 0f, 0f), TextAlignment.Center, Color.Black, zwykly);
                                        }
                                    }
                                }
                                else
                                {
                                    g.Graphics.DrawLine(phone_2D_position.X, phone_2D_position.Y, Position.X, Position.Y, 2f - draw_line, System.Drawing.Color.White);
                                    g.Graphics.DrawLine(phone_2D_position.X, phone_2D_position.Y, Position.X + Line2.X, Position.Y + Line2.Y, 1.3f - (draw_line - 1), System.Drawing.Color.White);
                                    g.Graphics.DrawLine(phone_2D_position.X, phone_2D_position.Y, Position.X + Line2.X * 2, Position.Y + Line2.Y * 2, 2f - (draw_line - 0.7f), System.Drawing.Color.White);
                                }
                            }
                        }
                    }
                }

                if (pojazdy.Length > 0)
                {
                    for (int i = 0; i < pojazdy.Length; i++)
                    {
                        if (visible[i] == true)
                        {
                            Vector2 Position = CoordToScreen(pojazdy[i].Position);
                            if (Position.X >= 0 && Position.X <= GTA.Game.Resolution.Width)
                            {
                                draw_line = (((Player.Character.Position.DistanceTo(pojazdy[i].Position)) / ((RangeSensor) / 2.2f)));
                                Line2 = (phone_2D_position - Position) / 3.0f;
                                if (select_car == i)
                                {
                                    if (hash_jump_menu != pojazdy[i].GetHashCode())
                                    {
                                        hash_jump_menu = pojazdy[i].GetHashCode();
                                        select_menu = 1;
                                        switchTrainStops = false;
                                    }
                                    g.Graphics.DrawLine(phone_2D_position.X, phone_2D_position.Y, Position.X, Position.Y, 2f - draw_line, System.Drawing.Color.Red);
                                    g.Graphics.DrawLine(phone_2D_position.X, phone_2D_position.Y, Position.X + Line2.X, Position.Y + Line2.Y, 1.3f - (draw_line - 1), System.Drawing.Color.Red);
                                    g.Graphics.DrawLine(phone_2D_position.X, phone_2D_position.Y, Position.X + Line2.X * 2, Position.Y + Line2.Y * 2, 2f - (draw_line - 0.7f), System.Drawing.Color.Red);
                                }
                                else
                                {
                                    g.Graphics.DrawLine(phone_2D_position.X, phone_2D_position.Y, Position.X, Position.Y, 2f - draw_line, System.Drawing.Color.White);
                                    g.Graphics.DrawLine(phone_2D_position.X, phone_2D_position.Y, Position.X + Line2.X, Position.Y + Line2.Y, 1.3f - (draw_line - 1), System.Drawing.Color.White);
                                    g.Graphics.DrawLine(phone_2D_position.X, phone_2D_position.Y, Position.X + Line2.X * 2, Position.Y + Line2.Y * 2, 2f - (draw_line - 0.7f), System.Drawing.Color.White);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// One-based menu row; Check_all wraps it per target kind and Draw_lines highlights it and
        /// resets it to 1 on a new pick.
        /// </summary>
        private int select_menu = 1;
        /// <summary>
        /// Index into pojazdy, piesi or obiekty_okolo of the picked target, or 99 when the list has
        /// entries but none is picked and 999 when empty; a pick in one kind sets the other two to
        /// 999.
        /// </summary>
        private int select_car;
        private int select_ped;
        private int select_object;
        /// <summary>
        /// Debounce counter that runs up to 11 from 0 or from -10 before input is released.
        /// </summary>
        private int interval_buttons;
        /// <summary>
        /// Hash of the ped last scanned; Draw_lines shows the label only above the ped with this
        /// hash.
        /// </summary>
        private int hash_displayname;
        /// <summary>
        /// Frame counter for the wanted crosshair colour, running from 0 and reset past 100.
        /// </summary>
        private int dynamicWanted;
        /// <summary>
        /// Hash of the last picked target of any kind, used to spot a change of pick.
        /// </summary>
        private int hash_jump_menu;
        private int draw_curved_how;
        /// <summary>
        /// Hash of the last ped robbed at a cash clip, blocking a repeat payout from that same ped.
        /// </summary>
        private int hash_last_bank;
        private int downloading_enemy;
        /// <summary>
        /// Ticks since the hacker's last reset; above 400 the hacker flees.
        /// </summary>
        private int camping;
        private GTA.Timer check_player_doing;
        private GTA.Timer download_go_up;

        private float widthLineCenter=1.3f;
        private float RangeSensor;
        private float draw_line;
        /// <summary>
        /// Best angle score to beat, kept across ticks and eased upward by 0.005 per scored target
        /// while below 0.5.
        /// </summary>
        private float clostest;
        private float range_direction;

        private bool[] visible;
        private bool[] visiblePed;
        private bool[] visibleObject;
        /// <summary>
        /// True while phone mode is on; the menu, scan and overlay run only then.
        /// </summary>
        private bool turn_script;
        /// <summary>
        /// True while time is slowed and the menu is open; H is ignored while it is set.
        /// </summary>
        private bool pauseGameplay;
        private bool disable_buttons;
        /// <summary>
        /// Engine state of the picked car captured when the menu opened.
        /// </summary>
        private bool engine_running;
        private bool switchTrainStops;
        /// <summary>
        /// True from the hacker's spawn until its cleanup in Check_all.
        /// </summary>
        private bool wrog_istnieje;
        /// <summary>
        /// Set by scanning the hacker; it ends the idle routine and allows car flight when the
        /// player is far.
        /// </summary>
        private bool player_saw_enemy;
        /// <summary>
        /// Set when low health starts a fight; cleared on flight or a reset.
        /// </summary>
        private bool sledzacy_attack_pl;
        /// <summary>
        /// Set while the hacker flees; it blocks a repeat flee and the low-health fight.
        /// </summary>
        private bool run_away_sledzacy;
        /// <summary>
        /// Set while the hacker is entering a chosen car, so no second car is picked meanwhile.
        /// </summary>
        private bool go_to_car_sledzacy;

        private Color wantedcolor;

        private GTA.Blip sledzacy_blip;

        /// <summary>
        /// Object a ped holds, read during the ped scan to check it against the three listed
        /// models.
        /// </summary>
        private GTA.Object modelTel;
        private GTA.Object mp3_player;
        /// <summary>
        /// Scratch array for each phone-model query before its entries join obiekty_okolo.
        /// </summary>
        private GTA.Object[] skrzynki_okolo;

        private GTA.Ped[] piesi;
        private GTA.Ped sledzacy;

        private GTA.Vector3 phone_position;
        private GTA.Vector3 target_direction;

        private GTA.Vehicle[] pojazdy;

        private GTA.Vector2 phone_2D_position;
        private GTA.Vector2 Line2;

        /// <summary>
        /// Traffic lights followed by phone models, cleared and rebuilt every tick.
        /// </summary>
        private List<GTA.Object> obiekty_okolo = new List<GTA.Object>();

        private GTA.Native.Pointer status;
        private GTA.Native.Pointer doorstatus;
        private GTA.Native.Pointer obiekt_health_linedraw;

        private GTA.Font zwykly;
        /// <summary>
        /// Money text from the last scan, drawn with a dollar sign above the scanned ped.
        /// </summary>
        private string money;
        /// <summary>
        /// Music clip the idle hacker plays on its upper body while hidden.
        /// </summary>
        private string animname = "walk_hold_mp3";
        private AnimationSet animGroup = new GTA.AnimationSet("amb@music_hold");
        private AnimationSet atm_anim;

        private Pointer x, y, ViewportId;
    }
}
