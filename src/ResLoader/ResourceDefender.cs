/*
 * Declares an empty ResourceDefender class with no members or behaviour.
 */
namespace UnityCommon.ResLoader
{
    public class ResourceDefender
    {
    }
}
