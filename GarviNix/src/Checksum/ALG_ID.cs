/*
 * Names the Windows CryptoAPI algorithm identifier for MD5 as a number.
 */
using System.Security.Cryptography;

namespace GarviNix.Checksum
{
   internal enum ALG_ID
    {
        CALG_MD5=0x00008003
    }
}
