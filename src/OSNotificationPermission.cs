/// <summary>
/// Lists the states a notification permission can be in.
/// </summary>
public enum OSNotificationPermission {
    NotDetermined,
    Denied,
    Authorized
}
