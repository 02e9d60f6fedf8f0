/*
 * Encrypts and decrypts byte arrays with Rijndael, deriving key and IV from a password. Encrypt
 * and Decrypt make the same GenerateKey call, so the same password rebuilds the same key and IV on
 * both sides; the offset overloads work on the bytes from offset to the end.
 */
using System.Text;
using System.Security.Cryptography;

namespace Alvanix.rLib
{
	public static class rEncryption
	{
		public static byte[] Encrypt(byte[] src,string password)
		{
			return Encrypt(src,0,password);
		}

		public static byte[] Encrypt(byte[] src,int offset,string password)
		{
			// RijndaelManagedオブジェクトを作成
			using RijndaelManaged	rijndael	= new RijndaelManaged();
			byte[]			key;
			byte[]			iv;
			
			// Sizes come in bits from the algorithm, so GenerateKey divides by 8: a 256-bit key
			// takes 32 bytes.
			GenerateKey(password, rijndael.KeySize, rijndael.BlockSize, out key, out iv);
			
			rijndael.Key	= key;
			rijndael.IV		= iv;
			
			// 暗号化オブジェクトを作成
			using ICryptoTransform	encryptor	= rijndael.CreateEncryptor();
			return encryptor.TransformFinalBlock(src, offset, src.Length - offset);
		}
		
		public static byte[] Decrypt(byte[] src,string password)
		{
			return Decrypt(src,0,password);
		}
		
		public static byte[] Decrypt(byte[] src,int offset,string password)
		{
			// RijndaelManagedオブジェクトを作成
			using RijndaelManaged	rijndael	= new RijndaelManaged();
			byte[]			key;
			byte[]			iv;
			
			GenerateKey(password, rijndael.KeySize, rijndael.BlockSize, out key, out iv);
			
			rijndael.Key	= key;
			rijndael.IV		= iv;
			
			// 復号化オブジェクトを作成
			using ICryptoTransform	decryptor	= rijndael.CreateDecryptor();
			return decryptor.TransformFinalBlock(src, offset, src.Length - offset);
		}
		
		private static void GenerateKey(string password, int keySize, int blockSize, out byte[] key, out byte[] iv)
		{
			// saltのサイズは必ず8バイト以上にすること
			byte[]				salt		= Encoding.UTF8.GetBytes("saltは必ず8バイト以上");
			using Rfc2898DeriveBytes	deriveBytes = new Rfc2898DeriveBytes(password, salt);
			deriveBytes.IterationCount		= 1000;
			// Key and IV come from one derived stream in this order, so swapping these calls
			// changes both and data encrypted before would no longer decrypt.
			key								= deriveBytes.GetBytes(keySize / 8);
			iv								= deriveBytes.GetBytes(blockSize / 8);
		}
	}
}
