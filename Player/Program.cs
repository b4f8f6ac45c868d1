using System;

// Starts the game, then reads one command per line until `quit` or the end of input.
public static class Program
{
    public static void Main()
    {
        Host.Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            if (!Host.Run(line)) return;
        }
        Host.Run("quit");
    }
}
