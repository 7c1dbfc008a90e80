/*
 * Reads the command-line options into a Device and reports any bad option on standard error with
 * exit code 2. Otherwise it starts a Commands session on standard output. The session then
 * executes standard input line by line until the input ends or a command returns false. Either way
 * it sends the quit message and returns 0.
 */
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
                var option = args[i];
                // Only these four options take a value; the ++i below moves onto that value.
                var hasValue = option == "--data" || option == "--seed" || option == "--region" || option == "--screen";
                // A value option given last, such as a trailing "--seed", has nothing after it and
                // is rejected.
                if (hasValue && ++i == args.Length) return Usage("no value for " + option);
                switch (option)
                {
                    case "--data": device.DataPath = args[i]; break;
                    case "--seed":
                        if (!int.TryParse(args[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out var seed)) return Usage("bad seed " + args[i]);
                        device.Seed = seed;
                        break;
                    // This flag takes no value, so i is not advanced.
                    case "--debug-build": device.DebugBuild = true; break;
                    case "--region": device.Region = args[i]; break;
                    case "--screen":
                        // "720x1280" splits into 720 and 1280. NumberStyles.None rejects signs and
                        // spaces, so "-720x1280" or "720 x 1280" is a bad screen.
                        var size = args[i].Split('x');
                        if (size.Length != 2 || !int.TryParse(size[0], NumberStyles.None, CultureInfo.InvariantCulture, out device.Width)
                            || !int.TryParse(size[1], NumberStyles.None, CultureInfo.InvariantCulture, out device.Height)) return Usage("bad screen " + args[i]);
                        break;
                    default: return Usage("unknown option " + option);
                }
            }

            var commands = new Commands(Console.Out);
            commands.Start(device);
            string line;
            // ReadLine returns null at the end of input, which ends the session the same way quit
            // does.
            while ((line = Console.In.ReadLine()) != null)
            {
                if (!commands.Execute(line)) break;
            }
            // Runs after both end of input and quit, so the game always gets its quit message.
            commands.Quit();
            return 0;
        }

        static int Usage(string what)
        {
            Console.Error.WriteLine($"{what}; options: --data DIR --seed N --debug-build --region CC --screen WxH");
            // Errors go to standard error, so standard output carries only the session's output.
            return 2;
        }
    }

    /// <summary>
    /// The device the game runs on.
    /// </summary>
    public class Device
    {
        /// <summary>
        /// Evaluated when the Device is built, so it is relative to the working directory at that
        /// moment.
        /// </summary>
        public string DataPath = Path.Combine(Environment.CurrentDirectory, "data");
        /// <summary>
        /// When null, Start leaves the random state unseeded.
        /// </summary>
        public int? Seed;
        public bool DebugBuild;
        public string Region = "CN";
        public int Width = 1080;
        public int Height = 1920;
    }
}
