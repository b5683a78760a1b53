// Starts the game as Unity's player would: loads the title scene and runs frames until the application
// asks to quit (or a few seconds of game time pass), then prints what is on screen.
using System;
using System.Linq;
using TMPro;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        GameHost.Setup();
        EngineHost.Run(0, 5);
        Console.WriteLine("Texts on screen:");
        foreach (TMP_Text text in UnityEngine.Object.FindObjectsOfType<TMP_Text>().Where(t => t.text != ""))
            Console.WriteLine("  " + text.name + ": " + text.text);
        Console.WriteLine("Popups:");
        foreach (Popup popup in UnityEngine.Object.FindObjectsOfType<Popup>())
            Console.WriteLine("  " + GameHost.Field<TMP_Text>(popup, "MessageText").text);
        Console.WriteLine("Log:");
        foreach (string line in EngineHost.Log) Console.WriteLine("  " + line);
        Console.WriteLine(EngineHost.QuitRequested ? "The application asked to quit after " + Time.frameCount + " frame(s)." : "Stopped after " + Time.time + " s.");
    }
}
