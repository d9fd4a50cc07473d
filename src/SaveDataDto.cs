/*
 * Save payload pairing app version and user status with an update time string.
 */
using System;

public class SaveDataDto
{
    public String   appVer       { get; set; }
    public UserStatus userStatus { get; set; }
    public String     updateDateTime { get; set; }
}
