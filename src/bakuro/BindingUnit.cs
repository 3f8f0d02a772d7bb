/*
 * Declares a unit that exposes an ID, a version number, a label and a URL.
 */
namespace norletia.unity.bakuro
{
	public interface BindingUnit
	{
		string getID();
		int getVersion();
		string getLabel();
		string getURL();
	}
}
