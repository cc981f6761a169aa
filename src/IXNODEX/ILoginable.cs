/*
 * Takes a user-name and password login and a calibration place.
 */
namespace IXNODEX
{
	public interface ILoginable
	{
		void Login(string username, string password);
		void SetCalPlace(ICalPlace calPlace);
	}
}
