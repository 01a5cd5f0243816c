/*
 * Encrypts and decrypts save data with Rijndael, deriving the key and IV from a fixed password
 * through PasswordDeriveBytes, so each run derives the same key and IV. EncryptAndWrite lets a
 * WriteDelegate fill a memory buffer, encrypts it, decrypts it again to check the round trip, and
 * only then writes the file. DecryptFile decrypts a whole file into memory and returns an
 * SEBinaryReader that the caller must close. DecryptAndRead passes such a reader to a ReadDelegate
 * and disposes of it itself.
 */
using System;
using System.IO;
using System.Text;

using System.Security.Cryptography;
using CyleDor.Foundation.Network.NWI;
using System.CodeDom;
using System.CodeDom.Compiler;

using UnityEngine;

public class Cryptography : MonoBehaviour {

    /// <summary>
    /// Delegates return false to signal failure; EncryptAndWrite then aborts without writing the
    /// file.
    /// </summary>
    public delegate bool ReadDelegate( SEBinaryReader binaryReader );
    public delegate bool WriteDelegate( BinaryWriter binaryWriter );

	static string GetEncryptionPassword()
	{
		return "<ENCRYPTION_PASSWORD>";
	}

    public static byte[] Encrypt(byte[] bytes)
    {
        RijndaelManaged rm = new RijndaelManaged();
		
		string encryptionPassword = GetEncryptionPassword();
        // The salt is the ASCII text of the password's length, so it is fixed as long as the
        // password is.
        byte[] salt = Encoding.ASCII.GetBytes(encryptionPassword.Length.ToString());
        
        PasswordDeriveBytes pdb = new PasswordDeriveBytes(encryptionPassword, salt);
        // Successive GetBytes calls continue one byte stream, so the 16-byte IV follows the
        // 32-byte key; Decrypt must request them in the same order to match.
        ICryptoTransform ct = rm.CreateEncryptor(pdb.GetBytes(32), pdb.GetBytes(16));

        MemoryStream ms = new MemoryStream();
        CryptoStream cs = new CryptoStream(ms, ct, CryptoStreamMode.Write);

        cs.Write(bytes, 0, bytes.Length);
        // Writes the final padded block into the memory stream; without it the ciphertext would be
        // cut short.
        cs.FlushFinalBlock();

		byte[] encryptedBytes = new byte[ms.Length];
        ms.Seek( 0, SeekOrigin.Begin );
        int readLength = ms.Read( encryptedBytes, 0, encryptedBytes.Length );
		if( readLength != ms.Length )
		{
			Debug.LogError("Encryption Failed!");
			return null;
		}

        ms.Close();
        cs.Close();

        return encryptedBytes;
    }

    public static byte[] Decrypt(byte[] bytes)
    {
        RijndaelManaged rm = new RijndaelManaged();

		string encryptionPassword = GetEncryptionPassword();
        byte[] salt = Encoding.ASCII.GetBytes(encryptionPassword.Length.ToString());
        
        PasswordDeriveBytes pdb = new PasswordDeriveBytes(encryptionPassword, salt);
        ICryptoTransform ct = rm.CreateDecryptor(pdb.GetBytes(32), pdb.GetBytes(16));
        
        MemoryStream ms = new MemoryStream(bytes);
        CryptoStream cs = new CryptoStream(ms, ct, CryptoStreamMode.Read);
        
        // The buffer keeps the ciphertext length, which is at least the plaintext length, so any
        // bytes past the plaintext stay zero and readers stop at their own fields.
        byte[] decryptedBytes = new byte[bytes.Length];
        int readLength = cs.ReadAtLeast(decryptedBytes, decryptedBytes.Length, false);

        ms.Close();
        cs.Close();
        
        return decryptedBytes;
    }

    public static bool EncryptAndWrite( WriteDelegate writeDelegate, string filePath )
    {
		try
		{
			using( MemoryStream ms = new MemoryStream() )
			{
				using (BinaryWriter bw = new BinaryWriter(ms))
				{
					// 기록, 
					if (writeDelegate(bw) == false)
					{
						Debug.LogError("WriteDelegate Failed!");
						return false;
					}
					ms.Seek(0, SeekOrigin.Begin);
					byte[] bytes = new byte[ms.Length];
					int readLength = ms.Read(bytes, 0, bytes.Length);
					if (readLength != ms.Length)
					{
						Debug.LogError("MemoryStream Read Failed!");
						return false;
					}

					// 암호화
					byte[] encryptedBytes = Cryptography.Encrypt(bytes);

					// 복호화
					byte[] decryptedBytes = Cryptography.Decrypt(encryptedBytes);
					// Compares only the original length, since the decrypted buffer can carry zero
					// bytes past it.
					for (int i = 0; i < bytes.Length; ++i)
					{
						if (bytes[i] != decryptedBytes[i])
						{
							Debug.LogError("decryption Failed!");
							return false;
						}
					}

					// 파일 출력
					using (BinaryWriter binaryWriter = new BinaryWriter(File.Create(filePath)))
					{
						// File.Create replaces any existing file, so the old contents are lost
						// only after the round-trip check has passed.
						binaryWriter.Write(encryptedBytes);
						binaryWriter.Close();
					}
					return true;
				}
			}
		}
		catch( System.NullReferenceException e )
		{
			Debug.LogError("EncryptAndWrite Failed :  reason = " + e.ToString());
		}
		// Reached only when a NullReferenceException was caught and logged.
		return false;
    }

    public static bool DecryptFile( out SEBinaryReader memoryReader, string filePath )
    {
        if (File.Exists(filePath))
        {
			try 
			{
				// Records the file's write time in a static field before reading, so it reflects
				// the file most recently opened.
				SEBinaryReader.lastWriteTimeUTC = File.GetLastWriteTimeUtc(filePath);
				
				using( FileStream fs = File.Open( filePath, FileMode.Open ) )
				{
					using (SEBinaryReader sw = new SEBinaryReader(fs))
					{
						byte[] bytes = new byte[fs.Length];
						sw.Read( bytes, 0, bytes.Length );
                		
						byte[] decryptedBytes = Cryptography.Decrypt(bytes);
                		
						MemoryStream ms = new MemoryStream(decryptedBytes);
						// The returned reader wraps its own memory stream, so disposing the file
						// stream and file reader here does not affect it.
						memoryReader = new SEBinaryReader( ms );

						return true;
					}
				}             			
			}
			catch
			{
				Debug.LogError("DecryptAndLoad Failed!");
			}
        }
        else
        {
			Debug.Log("There is not " + filePath);
        }
		
		// On a missing file or any exception, the out reader is null and the result is false.
		memoryReader = null;
        return false;
    }

	public static bool DecryptAndRead( ReadDelegate readDelegate, string filePath )
    {
        if (File.Exists(filePath))
        {
			try 
			{
				using( FileStream fs = File.Open( filePath, FileMode.Open ) )
				{
					using (BinaryReader sw = new BinaryReader(fs))
					{
						byte[] bytes = new byte[fs.Length];
						sw.Read( bytes, 0, bytes.Length );
                		
						byte[] decryptedBytes = Cryptography.Decrypt(bytes);
                		
						using( MemoryStream ms = new MemoryStream( decryptedBytes ) )
                		{
							using( SEBinaryReader binaryReader = new SEBinaryReader( ms ) )
							{
                				// Both result paths leave the using blocks, which dispose the
                				// reader and the memory stream before returning.
                				if (readDelegate(binaryReader) == true)
                				{
									Debug.Log("ReadDelegate Success!");
                					return true;
                				}
								Debug.Log("ReadDelegate Failed!");
							}

						}
					}
				}             			
			}
			catch
			{
				Debug.LogError("DecryptAndLoad Failed!");
			}
        }
        else
        {
			Debug.Log("There is not " + filePath);
        }
        return false;
    }
};
