/*
 * Turns a stored password back into plain text. JeSifrovano checks only the prefix. Decrypt skips
 * the first four characters without checking them, takes the first 16 decoded bytes as the IV and
 * decrypts the rest with the key that Klic reads from appSettings on each call.
 */
using System;
using System.Configuration;
using System.Security.Cryptography;
using System.Text;

namespace Belvanor.TISNet.AppLibrary.Obecne
{
    /// <summary>
    /// Šifrovaná hesla: "ENC:" + base64(IV 16 bajtů + AES-256-CBC/PKCS7 hesla v UTF-8), klíč 64 hex znaků v appSettings "SifrovaniKlic".
    /// </summary>
    public static class Sifrovani
    {
        private const string Predpona = "ENC:";

        public static bool JeSifrovano(string text)
        {
            return text != null && text.StartsWith(Predpona, StringComparison.Ordinal);
        }

        /// <exception cref="CryptographicException">Text nelze rozšifrovat.</exception>
        public static string Decrypt(string text)
        {
            try
            {
                byte[] data = Convert.FromBase64String(text.Substring(Predpona.Length));
                // The data must hold at least the 16-byte IV plus one 16-byte block, in whole
                // blocks: 48 bytes pass (the IV and two blocks), while 40 bytes fail.
                if (data.Length < 32 || data.Length % 16 != 0)
                    throw new CryptographicException("Neplatná délka šifrovaných dat.");
                using (Aes aes = Aes.Create())
                {
                    aes.Mode = CipherMode.CBC;
                    aes.Padding = PaddingMode.PKCS7;
                    aes.Key = Klic();
                    byte[] iv = new byte[16];
                    Array.Copy(data, iv, 16);
                    aes.IV = iv;
                    using (ICryptoTransform t = aes.CreateDecryptor())
                        return new UTF8Encoding(false, true).GetString(t.TransformFinalBlock(data, 16, data.Length - 16));
                }
            }
            catch (CryptographicException)
            {
                throw;
            }
            catch (Exception chyba)
            {
                // Null or too short text, bad base64, bad hex in the key and invalid UTF-8 all end
                // up as a CryptographicException, so callers catch a single type.
                throw new CryptographicException(chyba.Message, chyba);
            }
        }

        private static byte[] Klic()
        {
            string hex = ConfigurationManager.AppSettings["SifrovaniKlic"];
            if (hex == null || hex.Length != 64)
                throw new CryptographicException("V appSettings chybí klíč SifrovaniKlic (64 hex znaků).");
            byte[] klic = new byte[32];
            for (int i = 0; i < 32; i++)
                klic[i] = Convert.ToByte(hex.Substring(2 * i, 2), 16);
            return klic;
        }
    }
}
