/*
 * Defines the string prefix that internal code can put in front of log messages.
 */
namespace CodeStage.AntiCheat.Common
{
	internal class Constants
	{
		internal const string LOG_PREFIX = "[ACTk] ";
	}
}
