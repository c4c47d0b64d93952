/*
 * Forwards user-list, current-user and delayed current-user requests to four public delegate
 * fields that the host assigns directly. Each member checks only its own delegate. When that
 * delegate is missing, it throws NullReferenceException naming it instead of returning a default.
 */
using System;
namespace Dralavex.Pos.Services.UserManagement
{
public class UserManagementService : MarshalByRefObject, Dralavex.Pos.Services.UserManagement.Interface.IUserManagementService
{
public GetCurrentUserDelegate getCurrentUserDelegate;
public SetCurrentUserDelegate setCurrentUserDelegate;
public GetUserListDelegate getUserListDelegate;
/// <summary>
/// Same delegate type as setCurrentUserDelegate, but only DelayedSetCurrentUser invokes it, so the
/// two can be bound to different handlers.
/// </summary>
public SetCurrentUserDelegate delayedSetCurrentUserDelegate;
	public void DelayedSetCurrentUser(Dralavex.Pos.Services.UserManagement.Interface.User user) 
	{ 
		if (delayedSetCurrentUserDelegate != null)
		{
			delayedSetCurrentUserDelegate(user);
		}
		else
		{
			throw new System.NullReferenceException("User management service: 'delayedSetCurrentUserDelegate(User)' not set");
		}
	} 

	#region IUserManagementService Members
	public Dralavex.Pos.Services.UserManagement.Interface.User[] Users
	{
		get 
		{
			if (getUserListDelegate != null)
			{
				return getUserListDelegate();
			}
			else
			{
				throw new System.NullReferenceException("User management service: 'getUserListDelegate' not set");
			}
		}
	}
	
	public Dralavex.Pos.Services.UserManagement.Interface.User CurrentUser
	{
		get 
		{
			if (getCurrentUserDelegate != null)
			{
                return getCurrentUserDelegate();
            }
			else
			{
				throw new System.NullReferenceException("User management service: 'getCurrentUserDelegate' not set");
			}
		}
		set
		{
			if (setCurrentUserDelegate != null)
			{
				setCurrentUserDelegate(value);
			}
			else
			{
				throw new System.NullReferenceException("User management service: 'setCurrentUserDelegate' not set");
			}
		}
	}
	#endregion

	public override object InitializeLifetimeService() 
	{
		// returning null indicates that objects of this type shall 
		// live forever
		return null;
	}

}
}
