// Stand-in for the game and its script host: it builds each Script subclass found in CarMechanic.dll, as the host
// does with the scripts that it loads, then plays the game's part from the player's actions, typed one a line on
// standard input until quit or the end of input. What the game shows comes out on standard output.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GTA;
using iFruitAddon;

namespace Host
{
    internal static class Program
    {
        /// <summary>Game time between two ticks.</summary>
        private const int FrameTime = 1000;
        private const string Usage = "Commands: car <health> [speed] | walk | money <amount> | wait <ms> | key <Keys name> | dial <contact> | quit";

        private static void Main()
        {
            var scripts = Assembly.Load("CarMechanic").GetTypes()
                .Where(type => type.IsSubclassOf(typeof(Script)) && !type.IsAbstract)
                .Select(type => (Script)Activator.CreateInstance(type)).ToList();
            Ped player = Game.Player.Character;
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                string[] words = line.Trim().Split(new[] { ' ' }, 2);
                string argument = words.Length > 1 ? words[1].Trim() : "";
                string[] numbers = argument.Split(' ');
                if (words[0] == "car" && int.TryParse(numbers[0], out int health))
                {
                    float speed = 0;
                    if (numbers.Length > 1 && !float.TryParse(numbers[1], NumberStyles.Float, CultureInfo.InvariantCulture, out speed))
                    {
                        Console.WriteLine(Usage);
                        continue;
                    }
                    Vehicle car = World.CreateVehicle("Blista", player.Position);
                    car.Health = health;
                    car.Speed = speed;
                    player.CurrentVehicle = car;
                    Log.Show($"Player: gets into {car}, health {health}, speed {speed.ToString(CultureInfo.InvariantCulture)}");
                }
                else if (words[0] == "walk")
                {
                    player.CurrentVehicle = null;
                    Log.Show("Player: on foot");
                }
                else if (words[0] == "money" && int.TryParse(argument, out int money))
                    Game.Player.Money = money;
                else if (words[0] == "wait" && int.TryParse(argument, out int time) && time >= 0)
                {
                    // Game time here moves in steps of at most one second, with one tick per step,
                    // so "wait 2500" gives three ticks, at 1000, 2000 and 2500 ms later; the game
                    // instead raises Tick once every frame, many times a second.
                    for (int end = Game.GameTime + time; Game.GameTime < end;)
                    {
                        Game.GameTime = System.Math.Min(Game.GameTime + FrameTime, end);
                        scripts.ForEach(script => script.RaiseTick());
                    }
                }
                else if (words[0] == "key" && Enum.TryParse(argument, true, out Keys key))
                {
                    Log.Show($"Player: releases {key}");
                    scripts.ForEach(script => script.RaiseKeyUp(key));
                }
                else if (words[0] == "dial" && argument != "")
                {
                    if (!CustomiFruit.Dial(argument))
                        Log.Show($"Phone: no contact named {argument}");
                }
                else if (words[0] != "")
                    Console.WriteLine(Usage);
            }
        }
    }
}
