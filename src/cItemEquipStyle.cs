/*
 * Converts an equip slot name to ItemEquipStyle by its position in enumString, after lowercasing
 * the input. Any unmatched name gives ItemEquipStyle.max.
 */
using System;

public class cItemEquipStyle
{
    /// <summary>
    /// The order here must match ItemEquipStyle; "Wing" matches index 5, which gives wing.
    /// </summary>
    public static string[] enumString = new string[] { "none", "arm", "body", "others", "quickslot", "wing" };

    public static ItemEquipStyle enumType(string s)
    {
        s = s.ToLower();
        for (int i = 0; i < enumString.Length; i++)
        {
            if (enumString[i].CompareTo(s) == 0)
                return (ItemEquipStyle)i;
        }
        return ItemEquipStyle.max;
    }

    public enum ItemEquipStyle
    {
        none,
        arm,
        body,
        others,
        quickslot,
        wing,
        max,
    }
}
