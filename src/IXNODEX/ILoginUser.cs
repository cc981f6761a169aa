/*
 * A login user that answers HasDeputy for another user and a work task ID.
 */
using System;

namespace IXNODEX
{
	public interface ILoginUser : IUserBase
	{
		bool HasDeputy(ILoginUser userWantingTo, Guid workTaskID);
	}
}
