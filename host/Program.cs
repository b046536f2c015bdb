// The start: `dotnet run --project host`, then one command a line on standard input.
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        Game_Host.Start();
        Console.WriteLine("Berry match-three: tap NAME, drag R C R2 C2, key Escape, wait S, show, quit");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string output = Game_Host.Execute(line);
            if (output == null)
                break;
            Console.Write(output);
        }
        Game_Host.Stop();
    }
}
