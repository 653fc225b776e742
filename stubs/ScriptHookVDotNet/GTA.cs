// Stand-in for the game's .NET script host API (namespace GTA): the script base, the game clock and the player,
// the on-screen messages, the settings file and the world. Only the members that CarMechanic calls are here.
// What the game would show a player is written to standard output as plain lines, each behind the game time.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using GTA.Math;

[assembly: InternalsVisibleTo("iFruitAddon")]
[assembly: InternalsVisibleTo("Host")]

namespace GTA
{
    public abstract class Script
    {
        public event EventHandler Tick;
        public event KeyEventHandler KeyUp;

        /// <summary>Lets that many ms of game time pass while the script is blocked.</summary>
        public static void Wait(int ms) => Game.GameTime += ms;

        internal void RaiseTick() => Tick?.Invoke(this, EventArgs.Empty);
        internal void RaiseKeyUp(Keys key) => KeyUp?.Invoke(this, new KeyEventArgs(key));
    }

    public static class Game
    {
        /// <summary>Milliseconds of game time.</summary>
        public static int GameTime { get; internal set; }
        public static Player Player { get; } = new Player();
    }

    public sealed class Player
    {
        private int money;

        public Ped Character { get; } = new Ped("player");

        public int Money
        {
            get => money;
            set { Log.Show($"Money: {money} -> {value}"); money = value; }
        }

        public int WantedLevel { set => Log.Show($"Wanted level: {value}"); }
    }

    public static class UI
    {
        public static void Notify(string message, bool blinking = false) => Log.Show("Notification: " + message + (blinking ? " (blinking)" : ""));
        public static void ShowSubtitle(string message, int duration = 2500) => Log.Show($"Subtitle for {duration} ms: {message}");
    }

    public sealed class ScriptSettings
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Reads an INI file. A missing file throws.</summary>
        public static ScriptSettings Load(string path)
        {
            var settings = new ScriptSettings();
            string section = "";
            foreach (string text in File.ReadAllLines(path))
            {
                string line = text.Trim();
                int equals = line.IndexOf('=');
                if (line.StartsWith("[") && line.EndsWith("]"))
                    section = line.Substring(1, line.Length - 2);
                else if (equals > 0)
                    settings.values[section + "]" + line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
            }
            return settings;
        }

        /// <summary>The value of the key in the section, or the default where the key is missing.</summary>
        public T GetValue<T>(string section, string name, T defaultvalue)
        {
            if (!values.TryGetValue(section + "]" + name, out string value))
                return defaultvalue;
            return typeof(T).IsEnum ? (T)Enum.Parse(typeof(T), value, true) : (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }
    }

    /// <summary>There is no map here: every position counts as a street position.</summary>
    public static class World
    {
        public static Vector3 GetNextPositionOnStreet(Vector3 position) => position;
        public static Vehicle CreateVehicle(string model, Vector3 position) => Created(new Vehicle(model) { Position = position });
        public static Ped CreatePed(string model, Vector3 position) => Created(new Ped(model) { Position = position });
        public static Ped CreateRandomPed(Vector3 position) => CreatePed("random ped", position);

        public static float GetDistance(Vector3 origin, Vector3 destination)
        {
            float x = destination.X - origin.X, y = destination.Y - origin.Y, z = destination.Z - origin.Z;
            return (float)System.Math.Sqrt(x * x + y * y + z * z);
        }

        private static T Created<T>(T entity) where T : Entity
        {
            Log.Show($"Created {entity} at {entity.Position}");
            return entity;
        }
    }

    internal static class Log
    {
        internal static void Show(string line) => Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "[{0,9:0.000} s] {1}", Game.GameTime / 1000.0, line));
    }
}
