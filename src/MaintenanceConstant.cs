/*
 * Server status read at boot: whether the game is in maintenance and the seconds until it ends.
 */
public class MaintenanceConstant
{
    public static bool IsMaintenance;
    public static long TimeCountDown;
}
