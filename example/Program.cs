// The start: loads the game's scene, then turns typed commands into a player's taps and button presses.
using System;

GameScene scene = GameScene.load();
Console.WriteLine(scene.state());
for (string line = Console.ReadLine(); line != null; line = Console.ReadLine()) {
	scene.command(line);
}
