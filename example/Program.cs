// The start: loads Title and reads commands, one a line, until the input ends or the game quits.
using System;
using System.Globalization;
using UnityEngine;

Scenes.Register();
Engine.Load("Title");
Rewired.Player player = Rewired.ReInput.players.GetPlayer(0);
string line;
while (!Engine.QuitCalled && (line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
    switch (words.Length > 0 ? words[0] : "")
    {
        case "attack":
        case "drop":
            player.Press(words[0] == "attack" ? "Attack" : "Drop");
            Engine.Run(Engine.Step);
            break;
        case "move":
            player.SetAxis("MoveX", Math.Clamp(Number(1), -1f, 1f));
            player.SetAxis("MoveY", Math.Clamp(Number(2), -1f, 1f));
            Engine.Run(Number(3));
            player.SetAxis("MoveX", 0);
            player.SetAxis("MoveY", 0);
            break;
        case "wait":
            Engine.Run(Number(1));
            break;
        case "look":
            foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
                Console.WriteLine($"{t.gameObject.name} {t.position}");
            foreach (TMPro.TMP_Text t in UnityEngine.Object.FindObjectsOfType<TMPro.TMP_Text>())
                Console.WriteLine($"Text {t.gameObject.name}: {t.text}");
            break;
        default:
            Console.WriteLine("Commands: attack, drop, move X Y SECONDS, wait SECONDS, look");
            break;
    }
}
