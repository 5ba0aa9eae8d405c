/*
 * Formats amounts and names for labels: chips with thousands separators, prices with two decimals,
 * money abbreviated to K/M/B, and names cut to a length with "...".
 */
using System.Globalization;

public class TextUtils
{
    public static string FormatChips(double chips)
    {
        return chips.ToString("#,##0", CultureInfo.InvariantCulture);
    }

    public static string FormatMoney(double money)
    {
        return FormatChips(money);
    }

    public static string FormatPrice(double price)
    {
        return price.ToString("#,##0.00", CultureInfo.InvariantCulture);
    }

    public static string FormatMoneyWithAbbreviateNumber(double money)
    {
        string[] units = { "", "K", "M", "B" };
        int unit = 0;
        while (System.Math.Abs(money) >= 1000 && unit < units.Length - 1)
        {
            money /= 1000;
            unit++;
        }
        return money.ToString("0.##", CultureInfo.InvariantCulture) + units[unit];
    }

    public static string FormatName(string name, int maxLength)
    {
        if (string.IsNullOrEmpty(name) || name.Length <= maxLength)
        {
            return name;
        }
        return name.Substring(0, maxLength) + "...";
    }
}
