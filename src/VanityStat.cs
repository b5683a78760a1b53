/*
 * Serializable data types: the stats for each vanity part, a shop entry with rank and price, and a
 * reference to a part by ID.
 */
using UnityEngine;

[System.Serializable]
public class VanityStat
{
    public string VanityName;
    public string VanityDescription;
    public int VanityHealth;
    public int VanitySpeed;
    public VanityEnum Type;
}

[System.Serializable]
public class BuyableVanity
{
    public VanityPart Vanity;
    public int Rank;
    public int Price;
}

[System.Serializable]
public class VanityPart
{
    /// <summary>
    /// The default of -99 means no part; the setup code skips any negative ID.
    /// </summary>
    public int ID = -99;
}
