using System;

namespace Host
{
    /// <summary>
    /// The start: registers the scenes, loads the first one (Logo, or the scene named as the only
    /// option) and turns each typed line into frames, taps, keys and waits until quit or the end
    /// of the input.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Scenes.Register();
            var player = new Player(Console.Out);
            player.Start(args.Length > 0 ? args[0] : Scenes.Logo);
            string line;
            while (!player.HasQuit && (line = Console.ReadLine()) != null)
            {
                player.Run(line);
            }
            return 0;
        }
    }
}
