/*
 * Reports an unavailable database plugin; the message joins ExceptionMessages.MissingPlugin and
 * the plugin name with a single space between them.
 */
namespace FB2LibDB.Exceptions;

public class MissingPluginException : Exception
{
	public MissingPluginException() { }
	public MissingPluginException(string pluginName) : base(ExceptionMessages.MissingPlugin + " " + pluginName) { }
	public MissingPluginException(string pluginName, Exception inner) : base(ExceptionMessages.MissingPlugin + " " + pluginName, inner) { }
}
