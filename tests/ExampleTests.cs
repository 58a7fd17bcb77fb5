/*
 * Drives two sample scenes without loading Main. The ZDBExample buttons must each print a plain
 * value next to its encrypted twin as one label. MaxRecordTest must report its record count early,
 * then its timing lines once all records are in.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ExampleTests
{
    [Fact]
    public void ZDBExampleButtonsShowPlainAndEncryptedValues()
    {
        Play.Boot(main: false);
        // Before any scene is loaded there is no button to press, so the press reports false.
        Assert.False(GUI.Press("Read String"));
        Engine.LoadScene("ZDBExample");
        Engine.Frame();
        Assert.Empty(GUI.Labels);
        // A raw read of the encrypted key does not return the text that the Read String button
        // later shows for it.
        Assert.NotEqual("This is string 1, encrypted", MonoSingleton<ZDatabase>.instance.ReadString("String1Enc"));
        string[][] buttons =
        {
            new[] { "Read String", "String1: 'This is string 1'\r\nString1Enc: 'This is string 1, encrypted'" },
            new[] { "Read Int", "Int1: '12345'\r\nInt1Enc: '54321'" },
            new[] { "Read Float", "Float1: '12345.67'\r\nFloat1Enc: '76543.21'" },
            new[] { "Read Vector3", "Vector3: '(10.0, 20.0, 30.0)'\r\nVector3Enc: '(10.0, 20.0, 30.0)'" },
        };
        foreach (string[] button in buttons)
        {
            Assert.True(GUI.Press(button[0]));
            Assert.Equal(new[] { button[1] }, GUI.Labels);
        }
    }

    [Fact]
    public void MaxRecordTestWritesFiftyAFrameThenShowsThreeReads()
    {
        Play.Boot(main: false);
        Engine.LoadScene("MaxRecordTest");
        Engine.Frames(3);
        // Three frames at fifty records each give 150.
        Assert.Equal(new[] { "Record Count: 150" }, GUI.Labels);
        Engine.Frames(2000);
        string[] lines = GUI.Labels.Single().Split("\r\n");
        Assert.StartsWith("Adding Record Time: ", lines[0]);
        Assert.StartsWith("Reading First Record: ", lines[1]);
        Assert.StartsWith("Reading Middle Record: ", lines[2]);
        Assert.StartsWith("Reading Final Record '100050': ", lines[3]);
        // After the long run, the first record still reads back its own text.
        Assert.Equal("This is record 1", MonoSingleton<ZDatabase>.instance.ReadString("Record_1"));
    }
}
