using System;

namespace Dralavex.Pos.Services.UserManagement.Interface
{
	/// <summary>
	/// User list and current user exposed to plug-ins as "XO_CARE_USER_MANAGEMENT_SERVICE".
	/// </summary>
	public interface IUserManagementService
	{
		User[] Users { get; }

		User CurrentUser { get; set; }
	}
}
