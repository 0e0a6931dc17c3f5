using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

// The start: hosts the game on the engine stand-in. Each line of standard input names the keys
// held and how many frames of 0.02 s to run ("right 50"; a bare number waits), then the player's
// state is printed.
var keys = new Dictionary<string, KeyCode>
{
    ["left"] = KeyCode.LeftArrow, ["right"] = KeyCode.RightArrow, ["up"] = KeyCode.UpArrow, ["down"] = KeyCode.DownArrow,
    ["space"] = KeyCode.Space, ["e"] = KeyCode.E, ["j"] = KeyCode.J, ["k"] = KeyCode.K, ["l"] = KeyCode.L,
    ["r"] = KeyCode.R, ["escape"] = KeyCode.Escape,
};

Scenes.Register();
SceneManager.LoadScene(0);
Engine.Step();
Print();
string line;
while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    foreach (string unknown in words.Where(w => !keys.ContainsKey(w) && !int.TryParse(w, out _)))
        Console.WriteLine("unknown key: " + unknown);
    Engine.Hold(words.Where(keys.ContainsKey).Select(w => keys[w]).ToArray());
    Engine.Step(words.Select(w => int.TryParse(w, out int n) ? n : 0).DefaultIfEmpty(0).Max() is int frames && frames > 0 ? frames : 1);
    Print();
}
if (Engine.QuitRequested) Console.WriteLine("The game quit.");

static void Print()
{
    GameObject player = GameObject.Find("Player");
    if (player == null)
    {
        Console.WriteLine(SceneManager.GetActiveScene().name + ": no player");
        return;
    }
    PlayerHealth health = player.GetComponent<PlayerHealth>();
    Console.WriteLine($"{SceneManager.GetActiveScene().name}: position {player.transform.position}, health {health.currentHealth}, "
        + $"shield {health.currentShield}, coins {Inventory.instance.coinsCount}");
}
