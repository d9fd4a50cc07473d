/*
 * Request states, numbered in order from waiting through reading to done.
 */
namespace HTTP {
	public enum RequestState {
		Waiting = 0,
		Reading,
		Done,
	}
}
