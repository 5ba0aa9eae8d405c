/*
 * Serializable data holder carrying a single integer item identifier.
 */
using System;

[Serializable]
public class BMConfigItem
{
    public BMConfigItem()
    {
    }

    public int ItemId { get; set; }
}
