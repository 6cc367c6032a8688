/*
 * Holds a float as the Base64 text of its four bytes, plus two plain copies that every set writes.
 * Reading value decodes the Base64 into the byte buffer and copies the bytes into a one-element
 * float array. HackCheck compares the first plain copy with that decoded value, and FUKYOU
 * averages the two copies. An instance that was never set reads as 0.
 */
using UnityEngine;
using System;

/// <summary>
/// Double-Encryption Safe Float
/// </summary>
public struct DESFloat
{
    string  m_encryptedValue;
    float   m_dummyValue;
    float   m_dummyValue2;

    private float[] m_buffer;
    private byte[] m_byteBuffer;
    /// <summary>
    /// Allocates the scratch arrays on first use, because a struct's default state leaves them
    /// null.
    /// </summary>
    private void Init()
    {
        if (m_buffer == null || m_byteBuffer == null)
        {
            m_buffer = new float[1];
            m_byteBuffer = new byte[4];
        }
    }

    public float value
    {
        get
        {
            if (m_buffer == null)
            {
                Init();
            }

            if (m_encryptedValue == null)
            {
                return 0f;
            }

            string encrypted = this.m_encryptedValue;
            // Convert.FromBase64String returns a new four-byte array, which replaces the buffer.
            m_byteBuffer = Convert.FromBase64String(encrypted);
            Buffer.BlockCopy(m_byteBuffer, 0, m_buffer, 0, sizeof(float));
            return m_buffer[0];
        }
        set
        {
            if (m_buffer == null)
            {
                Init();
            }

            m_buffer[0] = value;
            Buffer.BlockCopy(m_buffer, 0, m_byteBuffer, 0, sizeof(float));
            string toEncrypt = System.Convert.ToBase64String(m_byteBuffer);
            
                        this.m_encryptedValue = toEncrypt;
            // Both copies are written together with the encoded text, so HackCheck reports false
            // right after any set.
            this.m_dummyValue = value;
            this.m_dummyValue2 = value;
        }
    }

    public float FUKYOU()
    {
        return (this.m_dummyValue + this.m_dummyValue2) / 2f;
    }

    public bool HackCheck()
    {
        return (this.m_dummyValue != this.value);
    }

    public static implicit operator float(DESFloat value)
    {
        return value.value;
    }
}
