/*
 * An empty static class, LogConstants, that LoginManager imports with `using static`.
 */
public static class LogConstants
{
}
