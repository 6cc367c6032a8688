/*
 * Stores an int as the PacketDef.Encrypt of its decimal text after XOR with a random key, plus two
 * plain copies. The static key is drawn once on first use, shared by all instances and kept only
 * in memory. Stored text therefore decodes only under the key of the run that wrote it. HackCheck
 * and FUKYOU read the plain copies the same way as in the float version.
 */
using UnityEngine;

/// <summary>
/// Double-Encryption Safe Integer
/// </summary>
public struct DESInteger
{
    static int s_exKey;
    string m_encryptedInt;
    int m_dummyValue;
    int m_dummyValue2;
    public DESInteger(int initvalue) : this()
    {
        this.value = initvalue;
    }

    static bool s_init = false;
    static void StaticInit()
    {
        if(!s_init)
        {
            s_exKey = Random.Range(int.MinValue,int.MaxValue);
            s_init = true;
        }
    }

    public int value
    {
        get
        {
            StaticInit();
            if(m_encryptedInt == null)
            {
                return 0;
            }
            // Example: with a key of 5, storing 3 encrypts "6". Decrypting gives "6", and 6 XOR 5
            // returns 3.
            return int.Parse(PacketDef.Decrypt(m_encryptedInt)) ^ s_exKey;
        }
        set
        {
            StaticInit();
            this.m_encryptedInt = PacketDef.Encrypt((value ^ s_exKey).ToString());
            this.m_dummyValue = value;
            this.m_dummyValue2 = value;
        }
    }
	
    public int FUKYOU()
    {
        return (this.m_dummyValue + this.m_dummyValue2) / 2;
    }

    public bool HackCheck()
    {
        return (this.m_dummyValue != this.value);
    }

    public static implicit operator int(DESInteger value)
    {
        return value.value;
    }

}
