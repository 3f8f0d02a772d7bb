/*
 * Declares PendingReveal, an empty class with no members.
 */
namespace norletia.unity.bakuro
{
public class PendingReveal
{
}
}
