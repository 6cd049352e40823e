using System;

// Starts as the built game does, then plays the commands typed on standard input.
Game.Start();
Game.Play(Console.In);
