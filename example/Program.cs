// Plays scene 3, a target level, as the Unity player would on the stand-in engine, and prints what
// a player would see.
using System;
using UnityEngine;

var level = new Level(3);
// The first frame runs each enabled behaviour's Start, after which the mission dialog is shown.
Player.Frame();
Console.WriteLine($"Scene {Application.loadedLevel}: mission dialog shown: {level.start.MD.activeInHierarchy}");

// Screen point (0,0,0) casts from the camera onto the start button.
Player.Click(new Vector3(0, 0, 0));
Player.Frame();
Console.WriteLine($"Start pressed: mission dialog shown: {level.start.MD.activeInHierarchy}, loading shown: {level.start.Loading.activeInHierarchy}");
// The tests see the loading end between about 1.94 and 2.06 seconds after the click.
Player.Run(2);
Console.WriteLine($"Loaded: loading shown: {level.start.Loading.activeInHierarchy}, controls shown: {level.controls.activeInHierarchy}");

for (int hit = 1; hit <= 3; hit++)
{
    Console.WriteLine($"The car drives into target {hit}");
    level.Trigger(level.Target("cars"));
    Player.Frame();
    Console.WriteLine($"Counter shows {level.detection.targetCounter.text}");
    // The tests find a hit target hidden about three seconds after the hit.
    Player.Run(4);
}

Console.WriteLine($"Success dialog shown: {level.dialogs.success.activeInHierarchy}, cash {level.dialogs.tmcash.text}, LevelOpen {PlayerPrefs.GetInt("LevelOpen")}");
level.dialogs.Btn_Next();
// LoadLevel takes effect only at the next frame.
Player.Frame();
Console.WriteLine($"Next pressed: scene {Application.loadedLevel} loads");
