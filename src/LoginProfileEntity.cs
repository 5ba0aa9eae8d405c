/*
 * The passport profile inside a successful login answer.
 */
using System;

[Serializable]
public class LoginProfileEntity
{
    public string userId;
    public string name;
    public string session;
    public string device_id;
}
