/*
 * Keeps a static table of linked external accounts rebuilt from a server message. Each entry
 * arrives as a '#'-separated string. Only strings with exactly three parts are kept: the
 * upper-cased first part is the key and the whole split array is the value. Callers query the
 * table for the FACEBOOK key.
 */
using UnityEngine;
using Framework;
using System;
using System.Collections.Generic;

public class ExternalAccount{
	public const string FACEBOOK = "FACEBOOK";
	public const string GOOGLE_PLAY = "GOOGLE_PLAY";

    public static Dictionary<string,string[]> externalAccounts = new Dictionary<string, string[]>();

    public static void Clear() {
        externalAccounts.Clear();
    }

    [Net(NetProtoGroup.GameC2S, (int)ENetworkMessage8000.READ_EXTERNAL_ARRCOUNTS)]
    public static void ReadExternalAccounts(NetStream reader) {
        // The incoming list replaces the previous table rather than merging into it.
        Clear();
        int count = reader.ReadInt32();
        for (int i = 0; i < count; i++) {
            string str = reader.ReadString16();
            string[] splited = str.Split('#');
            bool IS_VALIDATE = Validate(splited);
            if (IS_VALIDATE) {
                // Upper-casing lets a lower-case first part match the FACEBOOK constant; a
                // repeated key overwrites the earlier entry.
                externalAccounts[splited[0].ToUpper()] = splited;
            }
        }
    }

    static bool Validate(string[] splited) {
        if (splited.Length == 3) {
            return true;
        } else return false;
    }



    
    public static bool IsFaceBookBinded() {
        return externalAccounts.ContainsKey(FACEBOOK);
    }

    /// <summary>
    /// Returns null when no FACEBOOK entry exists.
    /// </summary>
    public static string[] GetFaceBookAccount() {
        string[] account = null;
        externalAccounts.TryGetValue(ExternalAccount.FACEBOOK,out account);
        return account;
    }
}
