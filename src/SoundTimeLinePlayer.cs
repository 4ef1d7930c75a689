/*
 * Parses dialogue CSV text into timed voice entries through one shared instance.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

public class SoundTimeLinePlayer
{
    public static readonly SoundTimeLinePlayer Instance = new SoundTimeLinePlayer();

    public class TimeLineData
    {
        public float timeLine;
        public string filePath;
        public string text;
    }

    // Rows of timeLine,filePath,text after a header row; the text keeps its own commas.
    public List<TimeLineData> ReadVoiceData(string csv)
    {
        // Example: the row 2.5,Vo/a,Hi, you. with a trailing \r gives 2.5, Vo/a and "Hi, you.".
        // Blank lines are dropped, and the invariant culture keeps the dot as the decimal point. A
        // row with fewer than three cells throws.
        return csv.Split('\n').Skip(1).Where(line => line.Trim().Length > 0)
            .Select(line => line.TrimEnd('\r').Split(',', 3))
            .Select(cells => new TimeLineData { timeLine = float.Parse(cells[0], CultureInfo.InvariantCulture), filePath = cells[1], text = cells[2] })
            .ToList();
    }
}
