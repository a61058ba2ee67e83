/*
 * Contract for encrypting and decrypting strings with a settable EncryptionKey.
 */
namespace Core.Services
{
	public interface ICrypto
    {
        string EncryptionKey { get; set; }
		string Encrypt(string clearText);
	    string Decrypt(string cipherText);
    }
}
