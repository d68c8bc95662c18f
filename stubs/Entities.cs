// Stand-in for the game and its .NET script hook (namespace GTA), not the hook itself: the peds,
// vehicles and objects of the stand-in's world, their models, and the vectors that place them.
// Nothing here runs AI or physics; an action that the game would carry out is written to the log.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GTA
{
    public struct Vector3
    {
        private static readonly Random random = new Random();

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }

        public static Vector3 Zero => new Vector3(0f, 0f, 0f);

        public float Length() => (float)Math.Sqrt(X * X + Y * Y + Z * Z);

        public float DistanceTo(Vector3 other) => Subtract(this, other).Length();

        public float DistanceTo2D(Vector3 other) => new Vector3(X - other.X, Y - other.Y, 0f).Length();

        /// <summary>A random point this far away in the horizontal plane.</summary>
        public Vector3 Around(float distance)
        {
            double angle = random.NextDouble() * 2 * Math.PI;
            return new Vector3(X + distance * (float)Math.Cos(angle), Y + distance * (float)Math.Sin(angle), Z);
        }

        public static Vector3 Subtract(Vector3 a, Vector3 b) => new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);

        public static Vector3 Normalize(Vector3 v)
        {
            float length = v.Length();
            return length == 0f ? v : new Vector3(v.X / length, v.Y / length, v.Z / length);
        }

        internal static float Dot(Vector3 a, Vector3 b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;

        public override string ToString() => "(" + Host.Show(X) + ", " + Host.Show(Y) + ", " + Host.Show(Z) + ")";
    }

    public struct Vector2
    {
        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }

        public float X { get; set; }
        public float Y { get; set; }

        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.X - b.X, a.Y - b.Y);

        public static Vector2 operator /(Vector2 a, float b) => new Vector2(a.X / b, a.Y / b);
    }

    /// <summary>
    /// A model, made from its name in any case or from its number. The game numbers a model by the
    /// one-at-a-time hash of its lower-case name, so both ways of making it give the same model.
    /// </summary>
    public struct Model
    {
        private static readonly uint[] trains = { HashOf("subway_lo"), HashOf("subway_hi") };
        private readonly string name;

        public Model(string name)
        {
            this.name = name.ToLowerInvariant();
            Hash = HashOf(this.name);
        }

        public Model(uint hash)
        {
            name = null;
            Hash = hash;
        }

        public Model(int hash) : this(unchecked((uint)hash))
        {
        }

        public uint Hash { get; }

        public bool isTrain => trains.Contains(Hash);

        public static Model FromString(string name) => new Model(name);

        public static bool operator ==(Model a, Model b) => a.Hash == b.Hash;

        public static bool operator !=(Model a, Model b) => a.Hash != b.Hash;

        public override bool Equals(object other) => other is Model model && model == this;

        public override int GetHashCode() => (int)Hash;

        public override string ToString() => name ?? "0x" + Hash.ToString("X8");

        private static uint HashOf(string text)
        {
            uint hash = 0;
            foreach (char c in text)
            {
                hash += c;
                hash += hash << 10;
                hash ^= hash >> 6;
            }
            hash += hash << 3;
            hash ^= hash >> 11;
            hash += hash << 15;
            return hash;
        }
    }

    public class AnimationSet
    {
        public AnimationSet(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public override string ToString() => Name;
    }

    /// <summary>What the peds, vehicles and objects of the world share.</summary>
    public abstract class Entity
    {
        private static int lastHandle;

        protected Entity(Vector3 position)
        {
            Handle = ++lastHandle;
            Position = position;
        }

        public int Handle { get; }
        public Vector3 Position { get; set; }
        /// <summary>Rotation in degrees; the heading is its Z.</summary>
        public Vector3 Rotation { get; set; }

        /// <summary>True while the game camera shows the entity's position.</summary>
        public bool isOnScreen => Game.CurrentCamera.Shows(Position);

        /// <summary>A point given in the entity's own axes, turned by its heading.</summary>
        public Vector3 GetOffsetPosition(Vector3 offset)
        {
            // Only the heading turns the offset; pitch and roll are ignored, whereas the game
            // turns it by the entity's full rotation. With heading 90, offset (1, 0, 0) gives
            // Position plus about (0, 1, 0).
            double heading = Rotation.Z * Math.PI / 180;
            float cos = (float)Math.Cos(heading), sin = (float)Math.Sin(heading);
            return new Vector3(Position.X + offset.X * cos - offset.Y * sin, Position.Y + offset.X * sin + offset.Y * cos, Position.Z + offset.Z);
        }

        public void NoLongerNeeded() => Host.Record(this + ".NoLongerNeeded");

        /// <summary>Takes the entity out of the world.</summary>
        public void Delete()
        {
            Host.Record(this + ".Delete");
            World.entities.Remove(this);
        }

        public override string ToString() => GetType().Name + "#" + Handle;
    }

    public class Ped : Entity
    {
        /// <summary>How far a ped sees another.</summary>
        internal const float SightRange = 30f;

        public Ped(Vector3 position) : base(position)
        {
            Health = 200;
            Task = new PedTasks(this);
            Animation = new PedAnimation();
        }

        public int Health { get; set; }
        public int Money { get; set; }
        public bool isAlive => Health > 0;
        /// <summary>
        /// Here this is simply isAlive. In the hook it is also false while the ped is injured, so a
        /// hurt but living ped counts as well in this stub.
        /// </summary>
        public bool isAliveAndWell => isAlive;
        public bool isDead => !isAlive;

        // State that a run sets.
        public bool isInWater { get; set; }
        public bool isRagdoll { get; set; }
        public bool isGettingUp { get; set; }
        public bool isGettingIntoAVehicle { get; set; }
        public bool isInCombat { get; set; }
        public bool isInMeleeCombat { get; set; }
        public bool isOnFire { get; set; }
        public bool isShooting { get; set; }
        public bool isSwimming { get; set; }
        /// <summary>Marks a police ped, for IS_COP_PED_IN_AREA_3D_NO_SAVE.</summary>
        public bool isPolice { get; set; }

        // What the script sets for the game's AI.
        public bool BlockGestures { get; set; }
        public bool CanBeDraggedOutOfVehicle { get; set; }
        public bool BlockPermanentEvents { get; set; }
        public bool CanBeKnockedOffBike { get; set; }
        public bool CowerInsteadOfFleeing { get; set; }
        public bool WillUseCarsInCombat { get; set; }
        public bool DuckWhenAimedAtByGroupMember { get; set; }
        public bool isRequiredForMission { get; set; }
        public bool Enemy { get; set; }
        public bool WantedByPolice { get; set; }

        public PedTasks Task { get; }
        public PedAnimation Animation { get; }

        public Vehicle CurrentVehicle => World.entities.OfType<Vehicle>().FirstOrDefault(vehicle => vehicle.seats.ContainsValue(this));

        public bool isInVehicle() => CurrentVehicle != null;

        public bool isInVehicle(Vehicle vehicle) => vehicle != null && CurrentVehicle == vehicle;

        /// <summary>
        /// The bone is ignored and the ped's own position returned, whereas the hook gives the
        /// world position of that bone, so every bone lands on one point here.
        /// </summary>
        public Vector3 GetBonePosition(Bone bone) => Position;

        public void SetPathfinding(bool allowClimbing, bool allowLadders, bool allowDropping) => Host.Record(this + ".SetPathfinding", allowClimbing, allowLadders, allowDropping);

        internal bool Sees(Ped other) => isAlive && Position.DistanceTo(other.Position) <= SightRange;
    }

    /// <summary>The tasks given to a ped. The stand-in runs none of them on: each is logged.</summary>
    public class PedTasks
    {
        private readonly Ped ped;

        internal PedTasks(Ped ped)
        {
            this.ped = ped;
        }

        public bool AlwaysKeepTask { get; set; }

        /// <summary>Seats the ped at once.</summary>
        public void EnterVehicle(Vehicle vehicle, VehicleSeat seat)
        {
            Record("EnterVehicle", vehicle, seat);
            // In the game the ped first goes to the car and gets in over time. Here CurrentVehicle
            // names the car as soon as this call returns.
            vehicle.seats[seat] = ped;
        }

        public void CruiseWithVehicle(Vehicle vehicle, float speed, bool obeyTrafficLaws) => Record("CruiseWithVehicle", vehicle, speed, obeyTrafficLaws);

        /// <summary>The ped plays the animation from now on.</summary>
        public void PlayAnimation(AnimationSet set, string name, float speed, AnimationFlags flags)
        {
            Record("PlayAnimation", set, name, speed, flags);
            ped.Animation.set = set.Name;
            ped.Animation.name = name;
        }

        public void WanderAround() => Record("WanderAround");

        public void GoTo(Vector3 position, bool ignorePaths) => Record("GoTo", position, ignorePaths);

        public void ClearSecondary() => Record("ClearSecondary");

        public void FightAgainst(Ped target) => Record("FightAgainst", target);

        public void FleeFromChar(Ped target, bool onPavements, int duration) => Record("FleeFromChar", target, onPavements, duration);

        private void Record(string task, params object[] arguments) => Host.Record(ped + ".Task." + task, arguments);
    }

    public class PedAnimation
    {
        internal string set, name;

        public bool isPlaying(AnimationSet set, string name) => set.Name == this.set && name == this.name;
    }

    public class Vehicle : Entity
    {
        internal readonly Dictionary<VehicleSeat, Ped> seats = new Dictionary<VehicleSeat, Ped>();
        private bool engineRunning;
        private float engineHealth = 1000f;

        public Vehicle(Model model, Vector3 position) : base(position)
        {
            Model = model;
        }

        public Model Model { get; }
        /// <summary>What GET_CAR_DOOR_LOCK_STATUS reads and LOCK_CAR_DOORS sets; 1 is unlocked.</summary>
        public int DoorLock { get; set; } = 1;
        public bool AllowSirenWithoutDriver { get; set; }
        public bool SirenActive { get; set; }

        public bool EngineRunning
        {
            get => engineRunning;
            set
            {
                engineRunning = value;
                Host.Log.Add(this + ".EngineRunning = " + Host.Show(value));
            }
        }

        public float EngineHealth
        {
            get => engineHealth;
            set
            {
                engineHealth = value;
                Host.Log.Add(this + ".EngineHealth = " + Host.Show(value));
            }
        }

        public Ped GetPedOnSeat(VehicleSeat seat) => seats.TryGetValue(seat, out Ped ped) ? ped : null;

        public bool isSeatFree(VehicleSeat seat) => GetPedOnSeat(seat) == null;

        /// <summary>Host side: puts a new ped of the world on the seat.</summary>
        public Ped CreatePedOnSeat(VehicleSeat seat)
        {
            Ped ped = World.CreatePed(Position);
            seats[seat] = ped;
            return ped;
        }

        public void EveryoneLeaveVehicle()
        {
            Host.Record(this + ".EveryoneLeaveVehicle");
            // Every seat is emptied at once, whereas in the game the peds climb out over time.
            seats.Clear();
        }

        public void SoundHorn(int duration) => Host.Record(this + ".SoundHorn", duration);
    }

    public class Object : Entity
    {
        public Object(Model model, Vector3 position) : base(position)
        {
            Model = model;
        }

        public Model Model { get; }
        /// <summary>What GET_OBJECT_HEALTH reads and SET_OBJECT_HEALTH sets.</summary>
        public int Health { get; set; } = 1000;
        public bool FreezePosition { get; set; }
        /// <summary>The ped that holds the object, for GET_OBJECT_PED_IS_HOLDING.</summary>
        public Ped AttachedTo { get; private set; }

        public void AttachToPed(Ped ped, Bone bone, Vector3 offset, Vector3 rotation)
        {
            Host.Record(this + ".AttachToPed", ped, bone, offset, rotation);
            AttachedTo = ped;
        }

        public void Detach()
        {
            Host.Record(this + ".Detach");
            AttachedTo = null;
        }

        public void ApplyForce(Vector3 force) => Host.Record(this + ".ApplyForce", force);
    }

    public class Blip
    {
        private Blip(Ped ped)
        {
            Ped = ped;
        }

        public Ped Ped { get; }
        public BlipColor Color { get; set; }
        public BlipDisplay Display { get; set; }
        public bool Friendly { get; set; }
        public BlipIcon Icon { get; set; }

        public static Blip AddBlip(Ped ped)
        {
            Host.Record("Blip.AddBlip", ped);
            Blip blip = new Blip(ped);
            World.blips.Add(blip);
            return blip;
        }

        public void Delete()
        {
            Host.Record("Blip.Delete", Ped);
            World.blips.Remove(this);
        }
    }
}
