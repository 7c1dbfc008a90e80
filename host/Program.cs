using System;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Starts the game on the stand-in engine: sets the device from the options, loads Main and runs
    /// the commands read from standard input, one a line.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var device = new Device();
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--data": device.DataPath = args[++i]; break;
                    case "--seed": device.Seed = int.Parse(args[++i], CultureInfo.InvariantCulture); break;
                    case "--debug-build": device.DebugBuild = true; break;
                    case "--region": device.Region = args[++i]; break;
                    case "--screen":
                        var size = args[++i].Split('x');
                        device.Width = int.Parse(size[0], CultureInfo.InvariantCulture);
                        device.Height = int.Parse(size[1], CultureInfo.InvariantCulture);
                        break;
                    default:
                        Console.Error.WriteLine($"unknown option {args[i]}; options: --data DIR --seed N --debug-build --region CC --screen WxH");
                        return 2;
                }
            }

            var commands = new Commands(Console.Out);
            commands.Start(device);
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                if (!commands.Execute(line)) break;
            }
            commands.Quit();
            return 0;
        }
    }

    /// <summary>
    /// The device the game runs on.
    /// </summary>
    public class Device
    {
        public string DataPath = Path.Combine(Environment.CurrentDirectory, "data");
        public int? Seed;
        public bool DebugBuild;
        public string Region = "CN";
        public int Width = 1080;
        public int Height = 1920;
    }
}
