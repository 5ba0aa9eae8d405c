/*
 * The passport's answer to a login or register request: an error code and the profile as JSON text.
 */
using System;

[Serializable]
public class LoginResponseEntity
{
    public int errorCode;
    public string data;
}
