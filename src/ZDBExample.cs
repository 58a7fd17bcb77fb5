/*
 * Stores one plain and one encrypted value of each of four types in the shared ZDatabase instance
 * when the component wakes, then lets the user read each pair back with four IMGUI buttons. Awake
 * runs before any OnGUI call, so every key exists before a button can be pressed. A pressed button
 * replaces DisplayMsg, which persists between GUI passes and is drawn as a label under the buttons
 * until another button is pressed.
 */
using System;
using UnityEngine;

//////////////////////////////////////////////////
// ZDBExample
//////////////////////////////////////////////////
public class ZDBExample : MonoBehaviour
{		
    /// <summary>
    /// Buttons are 40 high and 60 apart, leaving 20 between them; the fourth ends at 230 and the
    /// label starts at 250.
    /// </summary>
    private readonly Rect Button1Rect = new Rect(10f, 10f, 200f, 40f);
    private readonly Rect Button2Rect = new Rect(10f, 70f, 200f, 40f);
    private readonly Rect Button3Rect = new Rect(10f, 130f, 200f, 40f);
    private readonly Rect Button4Rect = new Rect(10f, 190f, 200f, 40f);

    private string DisplayMsg = string.Empty;
    private readonly Rect DisplayRect = new Rect(10f, 250f, 350f, 120f);

    //////////////////////////////////////////////////
    // Awake
    //////////////////////////////////////////////////
    private void Awake()
    {
        // write data to ZDatabase
        MonoSingleton<ZDatabase>.instance.Write("String1", "This is string 1");
        // Encrypted values go under their own keys, so the plain and encrypted copies of each type
        // are stored separately.
        MonoSingleton<ZDatabase>.instance.WriteEnc("String1Enc", "This is string 1, encrypted");

        // write int
        MonoSingleton<ZDatabase>.instance.Write("Int1", 12345);
        MonoSingleton<ZDatabase>.instance.WriteEnc("Int1Enc", 54321);

        // Write float
        MonoSingleton<ZDatabase>.instance.Write("Float1", 12345.67f);
        MonoSingleton<ZDatabase>.instance.WriteEnc("Float1Enc", 76543.21f);

        // Write vector3
        Vector3 vector3Data = new Vector3(10f, 20f, 30f);
        MonoSingleton<ZDatabase>.instance.Write("Vector3", vector3Data);
        MonoSingleton<ZDatabase>.instance.WriteEnc("Vector3Enc", vector3Data);
    }

    //////////////////////////////////////////////////
    // OnGUI
    //////////////////////////////////////////////////
    private void OnGUI()
    {
        // string read option
        if (GUI.Button(Button1Rect, "Read String"))
        {
            // Each key is read with the reader that matches how it was written: ReadString for
            // Write and ReadEncString for WriteEnc.
            DisplayMsg = string.Format("String1: '{0}'\r\nString1Enc: '{1}'",
                MonoSingleton<ZDatabase>.instance.ReadString("String1"),
                MonoSingleton<ZDatabase>.instance.ReadEncString("String1Enc"));
        }

        // int read option
        if (GUI.Button(Button2Rect, "Read Int"))
        {
            DisplayMsg = string.Format("Int1: '{0}'\r\nInt1Enc: '{1}'",
                MonoSingleton<ZDatabase>.instance.ReadInt("Int1"),
                MonoSingleton<ZDatabase>.instance.ReadEncInt("Int1Enc"));
        }

        // read float
        if (GUI.Button(Button3Rect, "Read Float"))
        {
            DisplayMsg = string.Format("Float1: '{0}'\r\nFloat1Enc: '{1}'",
                MonoSingleton<ZDatabase>.instance.ReadFloat("Float1"),
                MonoSingleton<ZDatabase>.instance.ReadEncFloat("Float1Enc"));
        }

        // read vector3
        if (GUI.Button(Button4Rect, "Read Vector3"))
        {
            // The vectors are formatted by Vector3's own ToString, so their text follows Unity's
            // formatting rather than a format set here.
            DisplayMsg = string.Format("Vector3: '{0}'\r\nVector3Enc: '{1}'",
                MonoSingleton<ZDatabase>.instance.ReadVector3("Vector3"),
                MonoSingleton<ZDatabase>.instance.ReadEncVector3("Vector3Enc"));
        }

        // display data
        if (!string.IsNullOrEmpty(DisplayMsg))
            GUI.Label(DisplayRect, DisplayMsg);
    }
}
