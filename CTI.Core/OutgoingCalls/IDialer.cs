/*
 * Dials a phone number; plugins expose dialers through GetDialers.
 */
namespace CTI.Core.OutgoingCalls
{
    public interface IDialer
    {
        void DialNumber(string phoneNumber);
    }
}
