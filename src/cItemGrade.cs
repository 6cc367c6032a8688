/*
 * Converts a grade name to ItemGrade by its position in enumString, after lowercasing the input.
 * Any unmatched name gives ItemGrade.max.
 */
using System;

public class cItemGrade
{
    /// <summary>
    /// The order here must match ItemGrade; "Rare" matches index 3, which gives rare.
    /// </summary>
    public static string[] enumString = new string[] { "none", "normal", "special", "rare", "legend", "epic", "champion" };

    public static ItemGrade enumType(string s)
    {
        s = s.ToLower();
        for (int i = 0; i < enumString.Length; i++)
        {
            if (enumString[i].CompareTo(s) == 0)
                return (ItemGrade)i;
        }
        return ItemGrade.max;
    }

    public enum ItemGrade
    {
        none,
        normal,
        special,
        rare,
        legend,
        epic,
        champion,
        max,
    }
}
