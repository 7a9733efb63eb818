using System;
using UnityEngine;

// The start: loads the GamePlay scene, then plays one typed command a line until the input ends or
// the game quits.
CommandRunner runner = new CommandRunner();
runner.Start();
string line;
while (!Application.isQuitRequested && (line = Console.ReadLine()) != null)
{
    if (Console.IsInputRedirected)
    {
        Console.WriteLine("> " + line);
    }
    runner.Run(line);
}
if (Application.isQuitRequested)
{
    Console.WriteLine("Quit");
}
