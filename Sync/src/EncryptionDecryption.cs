/*
 * Reversibly encrypts and decrypts strings with TripleDES in ECB mode and PKCS7 padding, passing
 * ciphertext around as Base64 text. Both methods derive the same key from the fixed SecurityKey
 * constant. By default that key is the constant's MD5 hash, and when strEncType is "TDS_NOHASH" it
 * is the constant's raw UTF-8 bytes. A value therefore only round-trips when Decrypt gets the same
 * strEncType that Encrypt used. Empty input gives an empty string in both directions.
 */
using System;
using System.Windows.Forms;
using System.Text;
using System.Security.Cryptography;

namespace Sync
{
    /// <summary>
    /// Holds only the two static methods, and each call builds and clears its own hash and cipher
    /// providers, so calls share nothing but the key constant.
    /// </summary>
    class EncryptionDecryption
    {

        //This key should not be changed at any point of time, cos, this is the primary key that we use 
        //for all our encryption internally
        private const String SecurityKey = "SECURITY_KEY_016";

        /// <summary>
        /// Reverses Encrypt by Base64-decoding the text, decrypting it with the key chosen by
        /// strEncType and returning the UTF-8 string.
        /// </summary>
        public static String Decrypt(String cipherstring, String strEncType)
        {
            
            if (cipherstring.Length > 0)
           
                
            {
                 bool bwithHashing = true;
                byte[] keyArray;
                byte[] Array_To_Decrypt;

                //get array of bytes from the cipher 
                //If the orginal cipher has some Special characters, then orginal cipher will be retained
                //and reurned back if cipher text is not in Base64Format
                try
                {
                    Array_To_Decrypt = Convert.FromBase64String(cipherstring);

                }
                catch (System.FormatException)
                {
                    return cipherstring;
                }
            
                String pKey = SecurityKey;
              

                //if hashing was used get the hash code with regards to your key
                if (bwithHashing && strEncType != "TDS_NOHASH")
                {
                    try
                    {
                    MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
                    // MD5 always yields 16 bytes, a key size TripleDES accepts, so the hashed
                    // key's size does not depend on the length of the constant.
                    keyArray = hashmd5.ComputeHash(UTF8Encoding.UTF8.GetBytes(pKey));
                    //Always release the resources and flush data
                    //of the Cryptographic service provide. Best Practice
                    hashmd5.Clear();
                     }
                    catch (Exception e)
                    {
                        TraceWriter.Write(TraceWriter.TraceType.FAILURE, "Caught Decrypt() \n" + e.Message + "\n" + e.StackTrace);
                        // Falls back to the same raw bytes the "TDS_NOHASH" branch uses, so a
                        // value encrypted after a hashing failure only decrypts with the unhashed
                        // key.
                        keyArray = UTF8Encoding.UTF8.GetBytes(pKey);
                    }
                }
                else
                    keyArray = UTF8Encoding.UTF8.GetBytes(pKey);

                
                //set the secret key for the tripleDES algorithm
                //set the mode, padding and feedback size
                //padding mode(if any extra byte added)
                TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
                tdes.Key = keyArray;
                // Mode and padding must match Encrypt exactly, and because ECB uses no IV, none is
                // stored in or read from the ciphertext.
                tdes.Mode = CipherMode.ECB;
                tdes.Padding = PaddingMode.PKCS7;

                byte[] resultArray;
                //finally decrypt the array of bytes
                resultArray = tdes.CreateDecryptor().TransformFinalBlock(Array_To_Decrypt, 0, Array_To_Decrypt.Length);
                //Always release the resources and flush data of the 
                //Cryptographic service providere.This is a best practice.
                tdes.Clear();

                // Example: Encrypt("abc") pads 3 bytes to one 8-byte block, which becomes 12
                // Base64 characters; decrypting those 8 bytes strips the padding and yields "abc"
                // again.
                return UTF8Encoding.UTF8.GetString(resultArray);
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Produces the Base64 form of the UTF-8 text encrypted with TripleDES under the key
        /// selected by strEncType, and Decrypt reverses it only with the same strEncType.
        /// </summary>
        public static String Encrypt(String Toencrypt, String strEncType)
        {
            if (Toencrypt.Length > 0)
            {

                byte[] keyArray;
                bool bWithHashing = true;
                // UTF-8 is used on both sides, so non-ASCII characters survive the round trip.
                byte[] fromEncrypt = UTF8Encoding.UTF8.GetBytes(Toencrypt);
                 String pKey = SecurityKey;


                //if hashing was used get the hash code with regards to your key
                if (bWithHashing && strEncType != "TDS_NOHASH")
                {
                    try
                    {
                    MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
                    keyArray = hashmd5.ComputeHash(UTF8Encoding.UTF8.GetBytes(pKey));
                    //Always release the resources and flush data
                    //of the Cryptographic service provide. Best Practice
                    hashmd5.Clear();
                    }
                    catch (Exception e)
                    {
                        TraceWriter.Write(TraceWriter.TraceType.FAILURE, "Caught Encrypt() \n" + e.Message + "\n" + e.StackTrace);
                        keyArray = UTF8Encoding.UTF8.GetBytes(pKey);
                    }
                }
                else
                    keyArray = UTF8Encoding.UTF8.GetBytes(pKey);


                //set the secret key for the tripleDES algorithm
                //set the mode, padding and feedback size
                //padding mode(if any extra byte added)
                TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
                tdes.Key = keyArray;
                 tdes.Mode = CipherMode.ECB;		
				// PKCS7 always adds 1 to 8 bytes, so even an 8-byte input grows to 16 bytes of
				// ciphertext.
				tdes.Padding = PaddingMode.PKCS7;

                byte[] resultArray;
                //finally encrypt the array of bytes
                resultArray = tdes.CreateEncryptor().TransformFinalBlock(fromEncrypt, 0, fromEncrypt.Length);
                //Always release the resources and flush data of the 
                //Cryptographic service providere.This is a best practice.
                tdes.Clear();

                //Convert the encrypted byte to string
                return Convert.ToBase64String(resultArray, 0, resultArray.Length).ToString();
            }
            else
            {
                return "";
            }

        }
    }
}
