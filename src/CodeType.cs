/*
 * Enumerates four verification code request kinds, from SendCode through CheckCode.
 */
using System.Runtime.CompilerServices;
using System.Resources;

public enum CodeType
{
    SendCode,
    SendForgetCode,
    SendBindPhone,
    CheckCode
}
