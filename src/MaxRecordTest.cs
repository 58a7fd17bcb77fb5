/*
 * Fills the shared ZDatabase instance with numbered string records in batches of fifty per frame,
 * then times three single reads and shows the results as an on-screen label. Start starts one
 * stopwatch, Update calls AddRecords every frame, and OnGUI draws whatever text AddRecords last
 * left in GuiMsg. The stopwatch is shared: it first spans the whole write phase, then is reset and
 * reused around each read.
 */
using System;
using System.Text;
using System.Diagnostics;
using UnityEngine;

//////////////////////////////////////////////////
// MaxRecordTest
//////////////////////////////////////////////////
public class MaxRecordTest : MonoBehaviour
{
    /// <summary>
    /// Key format; the counter is formatted as plain digits with no padding, so keys run Record_1,
    /// Record_2 and so on.
    /// </summary>
    private const string FieldNamePrefix = "Record_{0}";
    private const string RecordText = "This is record {0}";

    private const string GuiAddMsg = "Record Count: {0}";
    private string GuiMsg = string.Empty;

    private readonly Rect GuiMsgRect = new Rect(0f, 0f, 400f, 500f);
	
    private const int MaxRecords = 100000;
    private const int NumRecordsToAdd = 50;
    private int RecordCounter = 0;

    private bool IsFinished = false;
    private readonly Stopwatch watch = new Stopwatch();

    //////////////////////////////////////////////////
    // Start
    //////////////////////////////////////////////////
    private void Start()
    {
        watch.Start();
    }

    //////////////////////////////////////////////////
    // Update
    //////////////////////////////////////////////////
    private void Update()
    {
        AddRecords();
    }

    //////////////////////////////////////////////////
    // AddRecords
    //////////////////////////////////////////////////
    private void AddRecords()
    {
        if (IsFinished)
            return;

        // Checked once per batch, before the loop, so the last batch starts at 100000 and ends at
        // 100050; the frame after that batch takes the else branch.
        if (RecordCounter <= MaxRecords)
        {
            for (int i = 0; i < NumRecordsToAdd; i++)
            {
                RecordCounter++;
                MonoSingleton<ZDatabase>.instance.Write(string.Format(FieldNamePrefix, RecordCounter.ToString().Trim()), string.Format(RecordText, RecordCounter));
            }
            GuiMsg = string.Format(GuiAddMsg, RecordCounter);
        }
        else
        {
            // Set first so that later frames return at once, and the read timings are taken and
            // reported only once.
            IsFinished = true;
            watch.Stop();
            StringBuilder builder = new StringBuilder();
            // Covers wall-clock time from Start to here, across every frame in between, not only
            // the Write calls.
            builder.AppendFormat("Adding Record Time: {0} ms\r\n", watch.ElapsedMilliseconds);
            watch.Reset();
			
            watch.Start();
            string value = MonoSingleton<ZDatabase>.instance.ReadString(string.Format(FieldNamePrefix, "1"));
            watch.Stop();
            builder.AppendFormat("Reading First Record: {0}ms\r\n", watch.ElapsedMilliseconds);
            watch.Reset();

            watch.Start();
            // With the counter at 100050, this reads Record_50025.
            value = MonoSingleton<ZDatabase>.instance.ReadString(string.Format(FieldNamePrefix, (RecordCounter / 2).ToString().Trim()));
            watch.Stop();
            builder.AppendFormat("Reading Middle Record: {0}ms\r\n", watch.ElapsedMilliseconds);
            watch.Reset();

            watch.Start();
            value = MonoSingleton<ZDatabase>.instance.ReadString(string.Format(FieldNamePrefix, RecordCounter.ToString().Trim()));
            watch.Stop();
            builder.AppendFormat("Reading Final Record '{0}':  {1}ms", RecordCounter, watch.ElapsedMilliseconds);
            GuiMsg = builder.ToString();
        }
    }

    //////////////////////////////////////////////////
    // OnGUI
    //////////////////////////////////////////////////
    private void OnGUI()
    {
        if (!string.IsNullOrEmpty(GuiMsg))
        {
            GUI.Label(GuiMsgRect, GuiMsg);
        }
    }
}
