// Stand-in for the game and its .NET script hook (namespace GTA), not the hook itself: the script
// base class, its timers, settings and drawing surface, and the host side that loads a script,
// holds keys, runs its ticks and frames, and keeps the log of every call the script makes.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace GTA
{
    public abstract class Script
    {
        protected Script()
        {
            Settings = new SettingsFile(Path.Combine(Path.GetDirectoryName(GetType().Assembly.Location), GetType().Name + ".ini"));
        }

        public event EventHandler Tick;
        public event GraphicsEventHandler PerFrameDrawing;

        public Player Player => Game.Player;
        public SettingsFile Settings { get; }

        /// <summary>True while the host holds the key.</summary>
        public bool isKeyPressed(Keys key) => Host.heldKeys.Contains(key);

        internal void RaiseTick() => Tick?.Invoke(this, EventArgs.Empty);

        internal void RaiseFrame(Graphics graphics) => PerFrameDrawing?.Invoke(this, new GraphicsEventArgs(graphics));
    }

    /// <summary>The script's settings: KEY=value lines of an ini file named after the script class.</summary>
    public class SettingsFile
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        internal SettingsFile(string path)
        {
            if (!File.Exists(path))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(path))
            {
                int equals = line.IndexOf('=');
                if (equals > 0)
                {
                    values[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
                }
            }
        }

        public float GetValueFloat(string key, float defaultValue)
        {
            return values.TryGetValue(key, out string text) && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float value) ? value : defaultValue;
        }
    }

    /// <summary>Raises Tick on the host's tick once the game clock has passed its interval.</summary>
    public class Timer
    {
        internal static readonly List<Timer> all = new List<Timer>();
        private long due;

        public Timer(int interval, bool start)
        {
            Interval = interval;
            all.Add(this);
            if (start)
            {
                Start();
            }
        }

        public event EventHandler Tick;

        public int Interval { get; }
        public bool isRunning { get; private set; }

        public void Start()
        {
            isRunning = true;
            due = Game.Time + Interval;
        }

        public void Stop() => isRunning = false;

        internal void Check()
        {
            if (isRunning && Game.Time >= due)
            {
                due = Game.Time + Interval;
                Tick?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public class Font
    {
        public Font(string name, float height, FontScaling scaling, bool bold, bool italic)
        {
        }

        public FontEffect Effect { get; set; }
    }

    public delegate void GraphicsEventHandler(object sender, GraphicsEventArgs e);

    public class GraphicsEventArgs : EventArgs
    {
        public GraphicsEventArgs(Graphics graphics)
        {
            Graphics = graphics;
        }

        public Graphics Graphics { get; }
    }

    /// <summary>One line, rectangle or text drawn in a frame.</summary>
    public class Drawn
    {
        public PointF From, To;
        public RectangleF Area;
        public float Width;
        public Color Color;
        public string Text;
    }

    /// <summary>A frame's drawing surface. It renders nothing and keeps what was drawn.</summary>
    public class Graphics
    {
        public FontScaling Scaling { get; set; }
        public List<Drawn> Lines { get; } = new List<Drawn>();
        public List<Drawn> Rectangles { get; } = new List<Drawn>();
        public List<Drawn> Texts { get; } = new List<Drawn>();

        public void DrawLine(float x1, float y1, float x2, float y2, float width, Color color)
        {
            Lines.Add(new Drawn { From = new PointF(x1, y1), To = new PointF(x2, y2), Width = width, Color = color });
        }

        public void DrawRectangle(RectangleF area, Color color) => Rectangles.Add(new Drawn { Area = area, Color = color });

        public void DrawRectangle(Rectangle area, Color color) => DrawRectangle((RectangleF)area, color);

        public void DrawText(string text, RectangleF area, TextAlignment alignment, Color color, Font font)
        {
            Texts.Add(new Drawn { Text = text, Area = area, Color = color });
        }
    }

    /// <summary>The host's part: what the game and its script hook do around a script.</summary>
    public static class Host
    {
        internal static readonly HashSet<Keys> heldKeys = new HashSet<Keys>();
        internal static readonly HashSet<GameKey> heldGameKeys = new HashSet<GameKey>();
        private static readonly List<Script> scripts = new List<Script>();

        static Host()
        {
            Reset();
        }

        /// <summary>Every native call and entity action, in order.</summary>
        public static List<string> Log { get; } = new List<string>();

        /// <summary>Empties the world, the log, the keys and the clock, and unloads every script.</summary>
        public static void Reset()
        {
            World.entities.Clear();
            World.blips.Clear();
            World.loadedModels.Clear();
            Timer.all.Clear();
            scripts.Clear();
            heldKeys.Clear();
            heldGameKeys.Clear();
            Log.Clear();
            Game.Time = 0;
            Game.TimeScale = 1f;
            Game.Resolution = new Size(1280, 720);
            Game.CurrentCamera = new Camera { Position = new Vector3(0f, -3f, 1f), Direction = new Vector3(0f, 1f, 0f) };
            Game.Player = new Player(World.CreatePed(Vector3.Zero));
        }

        /// <summary>Constructs the script class, as the hook does when it loads it.</summary>
        public static T Load<T>() where T : Script, new()
        {
            T script = new T();
            scripts.Add(script);
            return script;
        }

        public static void Hold(Keys key) => heldKeys.Add(key);
        public static void Release(Keys key) => heldKeys.Remove(key);
        public static void Hold(GameKey key) => heldGameKeys.Add(key);
        public static void Release(GameKey key) => heldGameKeys.Remove(key);

        /// <summary>One script tick: the due timers fire, then each script's Tick.</summary>
        public static void RunTick()
        {
            foreach (Timer timer in Timer.all.ToArray())
            {
                timer.Check();
            }
            foreach (Script script in scripts.ToArray())
            {
                script.RaiseTick();
            }
        }

        /// <summary>One frame: each script's PerFrameDrawing; returns what they drew.</summary>
        public static Graphics DrawFrame()
        {
            Graphics graphics = new Graphics();
            foreach (Script script in scripts.ToArray())
            {
                script.RaiseFrame(graphics);
            }
            return graphics;
        }

        internal static void Record(string call, params object[] arguments)
        {
            Log.Add(call + "(" + string.Join(", ", arguments.Select(Show)) + ")");
        }

        internal static string Show(object value) => value is IFormattable formattable ? formattable.ToString(null, CultureInfo.InvariantCulture) : Convert.ToString(value);
    }
}
