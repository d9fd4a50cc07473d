/*
 * Requests give a method name and body; responses take the JSON string on success.
 */
using System.Collections.Generic;

namespace TalsaRa {
	public interface IRequestProteusMethod {
		string method { get; }
		Dictionary<string, object> body { get; }
	}

	public interface IResponseProteusMethod {
		void OnSuccess(string json);
		string DebugResponse();
	}
}
