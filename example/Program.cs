// Plays Unity's part: loads the conveyor room and runs it on typed input, one command a line,
// until the input ends or the game loads another scene.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

Room.Build();
string line;
while (SceneManager.loadedScene < 0 && (line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    float seconds = Room.Step, mouseX = 0f, mouseY = 0f;
    KeyCode[] keys = { };
    try
    {
        switch (words[0])
        {
            case "wait":
                seconds = Number(words[1]);
                break;
            case "hold":
                keys = new[] { Enum.Parse<KeyCode>(words[1]) };
                seconds = Number(words[2]);
                break;
            case "press":
                keys = new[] { Enum.Parse<KeyCode>(words[1]) };
                break;
            case "mouse":
                mouseX = Number(words[1]);
                mouseY = Number(words[2]);
                break;
            default:
                throw new FormatException();
        }
    }
    catch (Exception error) when (error is FormatException || error is ArgumentException || error is IndexOutOfRangeException)
    {
        Console.WriteLine("can't read: " + line);
        continue;
    }
    Room.Run(seconds, mouseX, mouseY, keys);
}

static float Number(string word)
{
    return float.Parse(word, CultureInfo.InvariantCulture);
}
