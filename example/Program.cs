// Starts the game in MainMenu and plays it from commands typed one a line (see README.md).
using System;
using UnityEngine;

var host = new Host();
Console.Write(host.Show());
for (string line; !Engine.quit && (line = Console.ReadLine()) != null;)
	Console.Write(host.Do(line));
