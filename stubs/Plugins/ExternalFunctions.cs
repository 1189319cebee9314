// Stand-in for the native app's ExternalFunctions: the folder results are written to (here the current one).
using System.IO;

public class ExternalFunctions {
	public static string _getPathResult() {
		return Directory.GetCurrentDirectory().TrimEnd('/') + "/";
	}
}
