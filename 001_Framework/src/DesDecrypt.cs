/*
 * Decrypts a whole buffer in one TransformFinalBlock call with the key bytes the caller passes in.
 */
using System.Security.Cryptography;

/// <summary>
/// 聊天消息附件的解密：3DES（ECB，PKCS7 填充），密钥为 key（Base64，24 字节）
/// </summary>
public static class DesDecrypt
{
    //  与服务器约定的密钥（服务器用它加密邮件附件）
    public static string key = "UmVkQWxlcnRDaGF0QXR0YWNobWVudEt5";

    /// <summary>
    /// 解密（ECB 不用 iv，参数保留以与调用方一致）
    /// </summary>
    public static byte[] Des3DecodeECB(byte[] desKey, byte[] iv, byte[] data)
    {
        using (TripleDES des = TripleDES.Create())
        {
            // The TripleDES key setter throws if the key is not 16 or 24 bytes long.
            des.Key = desKey;
            des.Mode = CipherMode.ECB;
            des.Padding = PaddingMode.PKCS7;
            using (ICryptoTransform decryptor = des.CreateDecryptor())
            {
                // data must be a multiple of the 8-byte block size. Bad padding throws a
                // CryptographicException instead of returning bytes.
                return decryptor.TransformFinalBlock(data, 0, data.Length);
            }
        }
    }
}
