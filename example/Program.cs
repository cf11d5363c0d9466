using System;

/// <summary>
/// The console example: loads the main menu, runs a frame, then reads commands from standard input,
/// one a line, until the input ends or "quit". The README lists the commands.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Host.Start();
        var host = new Host(Console.Out);
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            host.Execute(line);
        }
    }
}
