/*
 * Declares a delegate type that takes one response string and returns nothing.
 */
namespace RemoteManagement
{
   public  delegate void delReturnResponse(string response);
}
