using System;

/// <summary>
/// Reads commands, one a line, and prints the screen after each: tap left|right, press left|right, release, wait SECONDS,
/// click NAME, quit. "--seed N" seeds the game's Random.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        int seedAt = Array.IndexOf(args, "--seed");
        Host.Start(seedAt >= 0 ? int.Parse(args[seedAt + 1]) : (int?)null);
        Console.Write(Host.Screen());

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 2);
            string argument = words.Length > 1 ? words[1].Trim() : "";
            bool left = !argument.StartsWith("r", StringComparison.OrdinalIgnoreCase);
            string answer = null;
            Console.WriteLine("> " + line.Trim());
            switch (words[0].ToLowerInvariant())
            {
                case "tap": Host.Tap(left); break;
                case "press": Host.Press(left); break;
                case "release": Host.Release(); break;
                case "wait": Host.Wait(float.Parse(argument, System.Globalization.CultureInfo.InvariantCulture)); break;
                case "click": answer = Host.Click(argument); break;
                case "quit": return;
                default: answer = "commands: tap left|right, press left|right, release, wait SECONDS, click NAME, quit"; break;
            }
            if (answer != null) Console.WriteLine(answer);
            Console.Write(Host.Screen());
        }
    }
}
