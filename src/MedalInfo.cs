/*
 * Holds a medal's index, its name and up to three description parts; the last two parts default to
 * empty.
 */
using System;

public class MedalInfo
{

    public   MedalInfo(int medalIndex,
                    string medalName,
                    string medalDescription1,
                    string medalDescription2 = "",
                    string medalDescription3 = "")
    {
        MedalIndex = medalIndex;
        MedalName = medalName;
        MedalDescription1 = medalDescription1;
        MedalDescription2 = medalDescription2;
        MedalDescription3 = medalDescription3;
    }

    public int MedalIndex { get; set; }
    public string MedalName { get; set; }
    public string MedalDescription1 { get; set; }
    public string MedalDescription2 { get; set; }
    public string MedalDescription3 { get; set; }

    public string MedalDescriptionFull
    {
        get
        {
            // The trim removes the trailing spaces left by empty parts, so "Win", "", "" gives
            // "Win". An empty middle part still leaves a double space inside.
            return (MedalDescription1 + " "
                      + MedalDescription2 + " "
                      + MedalDescription3).Trim();
        }
    }
    
}
