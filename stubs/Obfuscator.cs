// Stand-in for Unity IAP's receipt-validation Obfuscator (billing): it decodes nothing.
using System;

namespace UnityEngine.Purchasing.Security
{
    public static class Obfuscator
    {
        public static byte[] DeObfuscate(byte[] data, int[] order, int key)
        {
            throw new NotSupportedException("Receipt data is not decoded by this stand-in.");
        }
    }
}
