/*
 * Serializable chat user record. Its default uid of 10000 is also ChatRoomUI's own player id.
 */
using System;

[Serializable]
public class UserData
{
    public string countryUnicode;
    public int uid = 10000;
    public string useName = "John";
    public string chatContent = "John";
}
