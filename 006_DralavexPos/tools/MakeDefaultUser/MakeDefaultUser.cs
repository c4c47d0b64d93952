using System;
using System.IO;
using System.Runtime.Serialization;
using Dralavex.Pos.Application.Configurations;
using Dralavex.Pos.Application.Persistence;
using Dralavex.Pos.Interfaces.Unit;
using Dralavex.Pos.Unit.Interfaces;
using Dralavex.Pos.Xo4Unit;

namespace Dralavex.Pos.Tools
{
    /// <summary>
    /// Writes the default user that User.Create loads for every new user: the unit's default context
    /// graph from Specification and the settings a user starts with.
    /// </summary>
    static class MakeDefaultUser
    {
        static void Main(string[] args)
        {
            // User has only its deserialization constructor: start from an empty object, as deserialization does.
            User user = (User)FormatterServices.GetUninitializedObject(typeof(User));
            user.Name = "Default";
            user.XoBarTimer = 3000;
            user.ScreenGuidesTimer = 3000;
            user.NavigationPreference = NavigationPreference.List;
            user.DefaultActivationDeactiationInput = Xo4UnitInputSet.Down;
            user.ContextGraph = Specification.GetDefaultUserContextGraph();
            user.SingleInstancePlugInDataCollection = new SingleInstancePlugInDataCollection();

            File.Delete(args[0]);
            new PersistenceManager(Path.GetDirectoryName(args[0])).Store(args[0], user);
            Console.WriteLine("Default user written to " + args[0]);
        }
    }
}
