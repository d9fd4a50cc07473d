/*
 * Contracts for network connections and their settings: a connection reports its error and busy
 * state and is waited on through an enumerator, while settings supply host, auth, headers, JSON
 * handling, compression and encryption.
 */
using System.Collections;
using System.Collections.Generic;

namespace TalsaRa {
	public enum HashType {
		MD5 = 0,
		SHA256,
	}

	public interface INetworkConnection {
		ErrorDto error { get; }
		bool isConnecting { get; }
		IEnumerator WaitForCompletion();
		void Connect(NetworkManager manager);
	}

	public interface INetworkSettings {
		void PreProcessConnection();
		void PostProcessConnection();
		string GetAuthUser();
		string GetAutoPassword();
		string GetHostName();
		Dictionary<string, string> GetCommonHeader();
		string GetEncryptCode();
		string GenerateEncryptParameter();
		string JsonSerialize(Dictionary<string, object> obj);
		T JsonDeserialize<T>(string json);
		byte[] CompressBinary(byte[] src);
		byte[] DecompressBinary(byte[] src);
		bool IsCompress(byte[] src);
		byte[] EncryptBinary(byte[] src);
		/// <summary>
		/// Decryption takes the code and parameter as arguments, while EncryptBinary takes only the
		/// data.
		/// </summary>
		byte[] DecryptBinary(byte[] src, string decryptCode, string decryptParameter);
		float RequestTimeout { get; }
	}
}
