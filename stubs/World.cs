// Stand-in for the game and its .NET script hook (namespace GTA), not the hook itself: the world
// that a run sets up, the player, the game camera and the game clock.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace GTA
{
    public static class World
    {
        internal static readonly List<Entity> entities = new List<Entity>();
        internal static readonly List<Blip> blips = new List<Blip>();
        internal static readonly HashSet<Model> loadedModels = new HashSet<Model>();

        /// <summary>Host side: every ped, vehicle and object of the world.</summary>
        public static IEnumerable<Entity> Entities => entities;
        /// <summary>Host side: the blips on the map.</summary>
        public static IEnumerable<Blip> Blips => blips;

        public static Ped CreatePed(Vector3 position) => Add(new Ped(position));

        /// <summary>Host side: puts a vehicle into the world.</summary>
        public static Vehicle CreateVehicle(Model model, Vector3 position) => Add(new Vehicle(model, position));

        public static Object CreateObject(Model model, Vector3 position) => Add(new Object(model, position));

        public static Ped[] GetPeds(Vector3 position, float radius) => Near<Ped>(position, radius).ToArray();

        public static Vehicle[] GetVehicles(Vector3 position, float radius) => Near<Vehicle>(position, radius).ToArray();

        public static Vehicle GetClosestVehicle(Vector3 position, float radius) => Near<Vehicle>(position, radius).OrderBy(vehicle => vehicle.Position.DistanceTo(position)).FirstOrDefault();

        public static Object[] GetAllObjects(Model model) => entities.OfType<Object>().Where(o => o.Model == model).ToArray();

        public static Vector3 GetNextPositionOnPavement(Vector3 position) => position;

        private static T Add<T>(T entity) where T : Entity
        {
            entities.Add(entity);
            return entity;
        }

        private static IEnumerable<T> Near<T>(Vector3 position, float radius) where T : Entity => entities.OfType<T>().Where(e => e.Position.DistanceTo(position) <= radius);
    }

    public class Player
    {
        internal Player(Ped character)
        {
            Character = character;
        }

        public Ped Character { get; }
        public int WantedLevel { get; set; }
        public int Money { get; set; }
        public bool isOnMission { get; set; }
        public bool CanControlCharacter { get; set; } = true;
    }

    /// <summary>The game camera: where it stands and where the player aims it.</summary>
    public class Camera
    {
        private const float FieldOfView = 70f;

        public Vector3 Position { get; set; }
        /// <summary>A unit vector.</summary>
        public Vector3 Direction { get; set; }

        /// <summary>Where a world point lands on the screen, in pixels; off the screen when behind.</summary>
        internal PointF Project(Vector3 point)
        {
            Vector3 forward = Vector3.Normalize(Direction);
            Vector3 right = Vector3.Normalize(new Vector3(forward.Y, -forward.X, 0f));
            Vector3 up = new Vector3(right.Y * forward.Z - right.Z * forward.Y, right.Z * forward.X - right.X * forward.Z, right.X * forward.Y - right.Y * forward.X);
            Vector3 relative = Vector3.Subtract(point, Position);
            float depth = Vector3.Dot(relative, forward);
            if (depth <= 0f)
            {
                return new PointF(-1f, -1f);
            }
            Size screen = Game.Resolution;
            float focal = screen.Width / 2f / (float)Math.Tan(FieldOfView * Math.PI / 360);
            return new PointF(screen.Width / 2f + focal * Vector3.Dot(relative, right) / depth, screen.Height / 2f - focal * Vector3.Dot(relative, up) / depth);
        }

        internal bool Shows(Vector3 point)
        {
            PointF spot = Project(point);
            return spot.X >= 0 && spot.X <= Game.Resolution.Width && spot.Y >= 0 && spot.Y <= Game.Resolution.Height;
        }
    }

    public static class Game
    {
        /// <summary>The one game viewport.</summary>
        internal const int ViewportId = 1;

        public static Player Player { get; internal set; }
        public static Camera CurrentCamera { get; internal set; }
        /// <summary>Screen size in pixels.</summary>
        public static Size Resolution { get; set; }
        public static float TimeScale { get; set; }
        /// <summary>The game clock in milliseconds.</summary>
        internal static long Time { get; set; }

        /// <summary>Not null and still in the world.</summary>
        public static bool Exists(Entity entity) => entity != null && World.entities.Contains(entity);

        public static bool isGameKeyPressed(GameKey key) => Host.heldGameKeys.Contains(key);

        /// <summary>Moves the game clock on.</summary>
        public static void WaitInCurrentScript(int milliseconds) => Time += milliseconds;

        public static void Unpause() => Host.Record("Game.Unpause");
    }
}
