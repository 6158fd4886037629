/*
 * An exception type that only passes its message to System.Exception.
 */
namespace UnityCommon
{
    public class ExceptionBase : System.Exception
    {
        public ExceptionBase(string message) : base(message)
        {
        }
    }
}
