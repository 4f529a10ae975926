/*
 * Parses the stage text format. Towers are separated by "$"; each tower is a set of lines whose
 * first line names the background and whose other lines are dials. Each dial splits into "#"
 * steps, and each step into object codes. Towers and dials are ordered by the integer before their
 * first colon.
 */
using System.Linq;
using UnityEngine;

public class StageDataSplitter
{
    //=============================================
    // コントロール系メソッド.
    //=============================================
    public static string[] splitToTowers(string iStageData)
    {
        // An entry without a colon makes IndexOf return -1 and Substring throw. Example: "2:a$1:b"
        // returns ["1:b", "2:a"].
        var     tmpData = iStageData.Split(new string[]{"$"}, System.StringSplitOptions.RemoveEmptyEntries);
        System.Array.Sort(tmpData, (x, y) =>
        {
            var     compX = int.Parse(x.Substring(0, x.IndexOf(":", System.StringComparison.Ordinal)));
            var     compY = int.Parse(y.Substring(0, y.IndexOf(":", System.StringComparison.Ordinal)));

            return compX - compY;
        });

        return tmpData;
    }

    public static string[] splitToDials(string iStageData, out string oBGName)
    {
        var     allData = iStageData.Split(new string[]{"\n", "\r\n"}, System.StringSplitOptions.RemoveEmptyEntries);
        // The background name is the second colon-separated field of the first line, and that line
        // is left out of the result.
        oBGName = allData[0].Split(new string[]{":"}, System.StringSplitOptions.RemoveEmptyEntries)[1];

        var     tmpData =  allData.Skip(1).ToArray();
        System.Array.Sort(tmpData, (x, y) =>
        {
            var     compX = int.Parse(x.Substring(0, x.IndexOf(":", System.StringComparison.Ordinal)));
            var     compY = int.Parse(y.Substring(0, y.IndexOf(":", System.StringComparison.Ordinal)));

            return compX - compY;
        });

        return tmpData;
    }

    public static DialInfo convertToDialInfo(string iDialData)
    {
        var     messages = iDialData.Split(':');
        // Field 1 equal to "random" in any letter case shuffles the remaining fields.
        var     isRandom = messages[1].ToLower().Equals("random");
        messages = messages.Skip(2).ToArray();

        if (isRandom)   messages = randomizeArray(messages);

        messages = string.Join(":", messages).Split(new char[]{'#'}, System.StringSplitOptions.RemoveEmptyEntries);
        // Sorts by the first character alone: "0:x:#2a:#1b" gives ["1b", "2a:"], "12x" ranks as 1,
        // and a non-digit first character throws.
        System.Array.Sort(messages, ((x, y) => int.Parse(x[0].ToString()) - int.Parse(y[0].ToString())));

        var     dialInfo = new DialInfo(isRandom, messages);

        return dialInfo;
    }

    public static string[] splitToObjectCodes(string iStepData)
    {
        // Example: "3:a,b" gives ["a", "b"].
        var     tmpData = iStepData.Split(new char[]{':', ','}, System.StringSplitOptions.RemoveEmptyEntries);
        tmpData = tmpData.Skip(1).ToArray();

        return tmpData;
    }

    /// <summary>
    /// Fisher-Yates shuffle of a copy, seeded from UnityEngine.Random, so the input array is left
    /// unchanged.
    /// </summary>
    private static T[] randomizeArray<T>(T[] iData)
    {

        var     workData = new T[iData.Length];
        System.Array.Copy(iData, workData, iData.Length);

        var     random = new System.Random(Random.Range(0, int.MaxValue));
        int     n = iData.Length;

        while (n > 1)
        {
            n--;
            int k = random.Next(n + 1);
            var value = workData[k];
            workData[k] = workData[n];
            workData[n] = value;
        }

        return workData;
    }
}
