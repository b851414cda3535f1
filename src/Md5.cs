/*
 * Hashes a string's UTF-8 bytes with MD5 and returns 32 lowercase hex digits.
 */
using System.Security.Cryptography;
using System.Text;

[System.Serializable]
public class Md5
{
	public static string Md5Sum(string strToEncrypt)
	{
		return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(strToEncrypt)));
	}
}
