using System;
using UnityEngine;

// Loads the first scene as Unity would, then takes one command a line from standard input.
Scenes.Register();
Engine.Launch("Splash");
string line;
while ((line = Console.ReadLine()) != null)
{
    Commands.Run(line);
}
