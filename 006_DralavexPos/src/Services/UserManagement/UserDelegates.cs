using System;
using Dralavex.Pos.Services.UserManagement.Interface;

namespace Dralavex.Pos.Services.UserManagement
{
    /// <summary>
    /// Delegate for getcurrentuser service.
    /// </summary>
    public delegate User GetCurrentUserDelegate();

    /// <summary>
    /// Delegate for setcurrentuser service.
    /// </summary>
    public delegate void SetCurrentUserDelegate(User user);

    /// <summary>
    /// Delegate for getuserlist service.
    /// </summary>
    public delegate User[] GetUserListDelegate();
}
