/*
 * Converts an item class name to ItemClass by its position in enumString, after lowercasing the
 * input. Any unmatched name gives ItemClass.max.
 */
using System;

public class cItemClass
{
    /// <summary>
    /// The order here must match ItemClass, because a match at index i is cast to (ItemClass)i;
    /// "Potion" matches index 4, which gives potion.
    /// </summary>
    public static string[] enumString = new string[] { "none", "weapon", "armor", "accessory", "potion", "junk", "chest", "scroll", "wing" };

    public static ItemClass enumType(string s)
    {
        s = s.ToLower();
        for (int i = 0; i < enumString.Length; i++)
        {
            if (enumString[i].CompareTo(s) == 0)
                return (ItemClass)i;
        }
        return ItemClass.max;
    }

    public enum ItemClass
    {
        none,
        weapon,
        armor,
        accessory,
        potion,
        junk,
        chest,
        scroll,
        wing,
        max,
    }
}
