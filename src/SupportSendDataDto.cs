/*
 * Support payload bundling the master version, account data, local user data, the last API error
 * and two payment records.
 */
using System;

public class SupportSendDataDto
{
    public UInt64           masterVer { get; set; }
    public AccountDataDto   accountData { get; set; }
    public LocalUserData    localData { get; set; }
    public SgApiErrorInfo   errorInfo { get; set; }
    public PayDataDto       pay { get; set; }
    public PayDataDto       payLog { get; set; }
}
