/*
 * Declares an empty internal class with no members or behavior.
 */
namespace Dorveren.LN.WebClient
{
    internal class NamespaceDoc
    {
    }

}
