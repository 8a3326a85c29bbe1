/*
 * Maps each character by XOR: the low byte with the length minus the index, the high byte with the
 * index; the result is interned.
 */
using System;

public class StringDecoder
{
    public static String Decode(String input)
    {
        var keyXOR = input.Length;
        char[] chars = new char[keyXOR];
        for (int i = 0; i < input.Length; i++)
        {
            char c = input[i];
            // Subtraction binds before XOR, so this computes c ^ (length - i).
            byte b = (byte)(c ^ keyXOR - i);
            byte b1 = (byte)((((uint)c >> 8) & 0xFF) ^ i);
            chars[i] = (char)((b1 << 8) | (b & 0xFF));
        }
        String s = new String(chars);
        return string.Intern(s);
    }
}
