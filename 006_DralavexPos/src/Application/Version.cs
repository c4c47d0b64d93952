/*
 * Holds static version numbers, a display version string and a credits string for the application.
 */
namespace Dralavex.Pos.Application
{
    public class Version
    {
        public static byte Major = 4;
        public static byte Minor = 4;

        public static string VersionString = @"Ver. 4.4";

        public static string DeveloperNames 
           = @"Alex Example, Jamie Sample, Chris Placeholder, Robin Demo &&& Taylor Fictional"; 
    }
}
