/*
 * Encrypts and decrypts byte arrays with AES, using the Key and IV fields held by each instance.
 * The public methods pass those fields to private overloads. The overloads validate their
 * arguments, configure an AesCryptoServiceProvider, and run the bytes through a CryptoStream over
 * MemoryStreams. Ciphertext from EncryptData can be reversed by DecryptData because both use the
 * same fields. A null or zero-length input array throws ArgumentNullException rather than
 * returning an empty result.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace CLSCLientLibrary.Crypto
{
    public class CryptUtil
    {
        /// <summary>
        /// A 32-byte key makes the provider use AES-256.
        /// </summary>
        private byte[] Key = new byte[32];
        /// <summary>
        /// The IV length must equal the 16-byte AES block size, or assigning it to the provider
        /// throws.
        /// </summary>
        private byte[] IV = new byte[16];

        /// <summary>
        /// The provider's defaults are CBC mode with PKCS7 padding, so the output is padded up to
        /// the next multiple of 16 bytes. For example, 20 bytes of input produce 32 bytes, and
        /// exactly 16 bytes produce 32 because a full padding block is added.
        /// </summary>
        public byte[] EncryptData(byte[] data)
        {
            return EncryptData(data, Key, IV);
        }

        /// <summary>
        /// Expects ciphertext produced with the same key and IV. A length that is not a multiple of
        /// 16, or padding that does not check out, makes the CryptoStream read throw
        /// CryptographicException.
        /// </summary>
        public byte[] DecryptData(byte[] cipherText)
        {
            return DecryptData(cipherText,Key,IV);
        }

        private byte[] DecryptData(byte[] cipherText, byte[] Key, byte[] IV)
        {
            // Check arguments. 
            if (cipherText == null || cipherText.Length <= 0)
                throw new ArgumentNullException("cipherText");
            if (Key == null || Key.Length <= 0)
                throw new ArgumentNullException("Key");
            if (IV == null || IV.Length <= 0)
                throw new ArgumentNullException("IV");

            // Declare the array used to hold 
            // the decrypted data. 
            byte[] plaintext = new byte[1];

            // Create an AesCryptoServiceProvider object 
            // with the specified key and IV. 
            using (var aesAlg = new AesCryptoServiceProvider())
            {
                aesAlg.Key = Key;
                aesAlg.IV = IV;
                var decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);
            

                // Create the streams used for decryption. 
                using (MemoryStream boundStream = new MemoryStream())
                {
                    using (MemoryStream msDecrypt = new MemoryStream(cipherText))
                    {
                        using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                        {
                            byte[] buffer = new byte[1024];
                            // Reads in 1024-byte chunks until Read returns 0. The CryptoStream
                            // strips the PKCS7 padding on its last read, so the collected bytes
                            // have the original plaintext length.
                            int read = csDecrypt.Read(buffer, 0, buffer.Length);

                            while (read > 0)
                            {
                                boundStream.Write(buffer, 0, read);
                                read = csDecrypt.Read(buffer, 0, buffer.Length);
                            }
                            plaintext = boundStream.ToArray(); // you will get the decrypted data as byte[] here                       

                        }
                    }
                }

            }

            return plaintext;
        }

        private  byte[] EncryptData(byte[] data, byte[] Key, byte[] IV)
        {
            // Check arguments. 
            if (data == null || data.Length <= 0)
                throw new ArgumentNullException("data is null or empty");
            if (Key == null || Key.Length <= 0)
                throw new ArgumentNullException("Key");
            if (IV == null || IV.Length <= 0)
                throw new ArgumentNullException("Key");
            byte[] encrypted;
            // Create an AesCryptoServiceProvider object 
            // with the specified key and IV. 
            using (var aesAlg = new AesCryptoServiceProvider())
            {
                aesAlg.Key = Key;
                aesAlg.IV = IV;
                // Create an encryptor to perform the stream transform. 
                ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);
                // Create the streams used for encryption. 
                using (MemoryStream boundStream = new MemoryStream())
                {
                    using (CryptoStream csEncrypt = new CryptoStream(boundStream, encryptor, CryptoStreamMode.Write))
                    {
                        // Disposing the BinaryWriter also closes csEncrypt, which flushes the
                        // final padded block into boundStream.
                        using (BinaryWriter swEncrypt = new BinaryWriter(csEncrypt))
                        {
                            swEncrypt.Write(data, 0, data.Length);
                        }
                        // ToArray has to come after the writer's using block, because reading the
                        // buffer earlier would miss the final block. It is still valid even though
                        // closing the CryptoStream also closed boundStream.
                        encrypted = boundStream.ToArray();
                    }
                }
            }
                // Return the encrypted bytes from the memory stream. 
            return encrypted;
        }
    }
}
