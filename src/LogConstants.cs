/*
 * Names for log lines; LoginManager imports it with `using static` and reads nothing from it yet.
 */
public static class LogConstants
{
}
