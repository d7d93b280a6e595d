/*
 * Main picks a job from the first command-line argument and returns 0 on success or 1 on failure.
 * An unknown or missing verb, or "weigh" with too few arguments, leaves the switch and prints the
 * usage line. The "weigh" verb keeps one Balance open and needs Connect before Tare and Mesure,
 * and Disconnect after its read loop ends.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using IDD_DISTRIB;
using WindowsFormsApplication1;

// The library's one short example: each verb runs one of its jobs.
static class Program
{
    static int Main(string[] args)
    {
        // With no arguments the verb is "", which matches no case, so the program prints the usage
        // line and returns 1.
        switch (args.Length > 0 ? args[0] : "")
        {
            case "help":
                Application.Run(new FormHelp());
                return 0;
            case "sim":
                // The tests show that a simulated Balance connects without a port and answers
                // "0.0" to Tare and "15.0" to Mesure.
                Balance sim = new Balance() { IsSimulation = true };
                Console.WriteLine("Connect: " + sim.Connect());
                Console.WriteLine("Connected: " + sim.Connected());
                Console.WriteLine("Tare: " + sim.Tare());
                Console.WriteLine("Mesure: " + sim.Mesure());
                sim.Disconnect();
                return 0;
            case "recipe":
                List<RecipeItem> recipe = new List<RecipeItem>();
                for (int i = 1; i < args.Length; i++)
                {
                    // Each argument must have at least three colon-separated fields, or indexing f
                    // throws; double.Parse throws FormatException on a non-numeric amount.
                    string[] f = args[i].Split(':');
                    RecipeItem item = new RecipeItem() { ItemId = f[0], ItemName = f[1], ItemAmount = double.Parse(f[2]) };
                    // Contains goes through RecipeItem's equality, which the tests show matches on
                    // ItemId alone, so with "12:Red:1.5 12:Crimson:0.5" only Red is kept.
                    if (!recipe.Contains(item)) recipe.Add(item);
                }
                foreach (RecipeItem item in recipe) Console.WriteLine(item);
                return 0;
            case "weigh":
                if (args.Length < 5) break;
                // Only the port, baud, parity and stop-bit code come from the arguments; int.Parse
                // throws on a non-numeric baud.
                Balance scale = new Balance(args[1]) { Baud = int.Parse(args[2]), Databit = 8, EndLine = "\r\n" };
                // The tests show that an unknown parity or stop-bit code leaves the previous
                // setting in place.
                scale.SetParity(args[3]);
                scale.SetStopbit(args[4]);
                if (!scale.Connect())
                {
                    Console.WriteLine("Cannot connect to " + args[1]);
                    return 1;
                }
                string tare = scale.Tare();
                // An empty string is how Tare reports that no reply arrived.
                if (tare == "")
                {
                    Console.WriteLine("The scale gave no answer on " + args[1]);
                    return 1;
                }
                Console.WriteLine("Tare: " + tare);
                while (Console.ReadLine() != null) Console.WriteLine("Mesure: " + scale.Mesure());
                scale.Disconnect();
                return 0;
            case "detect":
                Balance found = new Balance();
                // The tests show that DetectConfig fills in COMPort and Baud from the port that
                // answered.
                if (!found.DetectConfig())
                {
                    Console.WriteLine("No scale answered");
                    return 1;
                }
                Console.WriteLine("Found: " + found.COMPort + " " + found.Baud + " " + found.GetParity() + " " + found.GetStopbit());
                return 0;
        }
        Console.Error.WriteLine("usage: Example.exe help | sim | recipe ID:NAME:AMOUNT ... | weigh PORT BAUD PARITY STOPBIT | detect");
        return 1;
    }
}
